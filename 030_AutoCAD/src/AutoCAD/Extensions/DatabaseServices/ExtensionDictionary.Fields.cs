/*
 * Holds the DBDictionary wrapped by an ExtensionDictionary, fixed after construction.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public partial class ExtensionDictionary
    {
        private readonly DBDictionary _dbDictionary;
    }
}

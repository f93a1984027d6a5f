/*
 * Defines a private constant naming the extension entry and an empty parameterless constructor
 * that does no setup.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ViewPortLabeling.Model;

namespace ViewPortLabeling.Linking
{
    public partial class ExtensionDictionaryHelper
    {
        private const string ExtensionName = "ViewportGrid";

        public ExtensionDictionaryHelper()
        {

        }
    }
}

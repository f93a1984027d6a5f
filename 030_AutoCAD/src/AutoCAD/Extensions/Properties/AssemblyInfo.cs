using System.Runtime.CompilerServices;

// AutoCADAddin (in the UI library) shows NoHelpFound from this library's resources.
[assembly: InternalsVisibleTo("AutoCAD.Extensions.UI")]

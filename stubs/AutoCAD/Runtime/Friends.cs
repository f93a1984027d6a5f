// Stand-in for the AutoCAD .NET API: lets the Civil 3D stand-in (AeccDbMgd), whose objects live in the same drawing,
// reach the drawing's internals (object table, handles, curve pieces).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AeccDbMgd")]

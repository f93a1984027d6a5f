// Namespaces BlockExtension imports whose contents are not part of the library (nothing from them is used).
namespace C3D.AutoCAD.EditorInput { }
namespace C3D.AutoCAD.EditorInput.Selection { }

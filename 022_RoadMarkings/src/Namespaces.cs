// Namespaces the part's files import whose contents are not part of it (nothing from them is used).
namespace WPF1 { }
namespace C3DHelper { }
namespace AutoCAD.Extensions.Civil.EditorServices { }
namespace AutoCAD.Extensions.Civil.AecBaseMgdWrapper { }
namespace AutoCAD.Extensions.UI.Extensions { }
// Host namespaces imported but not used, which the stand-ins do not have.
namespace Autodesk.Civil.Land.DatabaseServices { }
namespace Autodesk.AutoCAD.Windows.PropertyEditor { }

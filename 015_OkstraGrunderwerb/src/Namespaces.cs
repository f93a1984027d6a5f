// Namespaces the part's files import whose contents are not part of it (nothing from them is used).
namespace Grunderwerb.Datatypes { }
namespace Grunderwerb.Enums { }
namespace SharedCode.AutoCAD.RuleChecker { }
namespace C3D.AutoCAD.EditorInput { }
namespace C3D.AutoCAD.EditorInput.Selection { }

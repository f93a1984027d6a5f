// Namespaces the part's files import whose contents are not part of it (nothing from them is used).
namespace ConstructionSite.FilterExtention { }
namespace ConstructionSite.Constants { }


// Target of the GAEB exporter's alias AWU.
namespace ZENRETIA.ForAutoCAD.AutoCADApi.Windows.UX
{
}

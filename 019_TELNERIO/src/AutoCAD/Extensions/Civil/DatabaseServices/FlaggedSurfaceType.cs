/*
 * Surface kinds as distinct bits (1, 2, 4, 8), so they can be OR-combined for filtering; All sets
 * all four bits, 0x0F.
 */
namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public enum FlaggedSurfaceType
    {
        GridSurface = 0x01,
        GridVolumeSurface = 0x02,
        TinSurface = 0x04,
        TinVolumeSurface = 0x08,
        All = GridSurface | GridVolumeSurface | TinSurface | TinVolumeSurface
    }
}

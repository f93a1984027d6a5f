/*
 * Chooses whether a pick on an alignment yields its station or its offset.
 */
namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public enum PickOnAlignment
    {
        Station,
        Offset
    }
}

/*
 * Pairs an end value with the ProfilData it belongs to; the constructor sets both, and both stay
 * writable.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    public class HaltungRegion
    {
        public double End { get; set; }
        public ProfilData ProfilData { get; set; }
        public HaltungRegion(double end, ProfilData data)
        {
            End = end;
            ProfilData = data;
        }
    }
}

namespace Intersections.Model.Common
{
    public partial class Widening
    {
        /// <summary>
        /// Widens both offsets of the main road for the left-turn lane: from the right stopping distance on the side
        /// of the curb return to the left stopping distance plus the queuing (lA) and deceleration (lV) lengths on
        /// the other side.
        /// </summary>
        public void AddWidening()
        {
            CreateWidening(_Settings.StopingDistanceRight, _Settings.StopingDistanceLeft + _Settings.IA + _Settings.IV);
        }
    }
}

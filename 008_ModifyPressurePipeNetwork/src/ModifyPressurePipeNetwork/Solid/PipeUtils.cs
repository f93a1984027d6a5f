/*
 * Picks the pipe whose station range covers a given station, falling back to the nearest pipe by
 * station gap. It returns null for a null or empty list.
 */
using System.Collections.Generic;

namespace ModifyPressurePipeNetwork.Solid
{
    public class PipeUtils
    {
        public static PipeInfo FindPipeAtStation(List<PipeInfo> pipes, double station)
        {
            if (pipes == null || pipes.Count == 0)
                return null;

            foreach (var pipe in pipes)
            {
                // The range is inclusive and orientation-independent, so a station shared by two
                // pipes goes to the one earlier in the list.
                if (station >= System.Math.Min(pipe.StartStation, pipe.EndStation) && station <= System.Math.Max(pipe.StartStation, pipe.EndStation))
                {
                    return pipe;
                }
            }

            PipeInfo closestPipe = null;
            double closest = double.MaxValue;

            foreach (var pipe in pipes)
            {
                double distance = 0;
                double low = System.Math.Min(pipe.StartStation, pipe.EndStation);
                double high = System.Math.Max(pipe.StartStation, pipe.EndStation);

                // The gap is measured to the nearer end: station 25 with pipes 0–10 and 30–40
                // gives 15 and 5, so the second pipe is picked.
                if (station < low)
                    distance = low - station;
                else if (station > high)
                    distance = station - high;
                else
                    distance = 0;

                // The strict comparison keeps the earlier pipe when two gaps are equal.
                if (distance < closest)
                {
                    closest = distance;
                    closestPipe = pipe;
                }
            }

            return closestPipe;
        }
    }
}

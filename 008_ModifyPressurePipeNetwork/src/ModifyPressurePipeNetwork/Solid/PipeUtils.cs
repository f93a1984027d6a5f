using System.Collections.Generic;

namespace ModifyPressurePipeNetwork.Solid
{
    public class PipeUtils
    {
        public static PipeInfo FindPipeAtStation(List<PipeInfo> pipes, double station)
        {
            // An empty or null list gives null, which callers that read pipe properties directly
            // cannot handle.
            if (pipes == null || pipes.Count == 0)
                return null;

            foreach (var pipe in pipes)
            {
                // Bounds are inclusive, so at a joint station the pipe listed first wins.
                if (station >= pipe.StartStation && station <= pipe.EndStation)
                {
                    return pipe;
                }
            }

            // When no pipe spans the station, the pipe with the nearest end is used; on a tie the
            // one listed first is kept.
            PipeInfo closestPipe = null;
            double closest = double.MaxValue;

            foreach (var pipe in pipes)
            {
                double distance = 0;

                if (station < pipe.StartStation)
                    distance = pipe.StartStation - station;
                else if (station > pipe.EndStation)
                    distance = station - pipe.EndStation;
                else
                    distance = 0;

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

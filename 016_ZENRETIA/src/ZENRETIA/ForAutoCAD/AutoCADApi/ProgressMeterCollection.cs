/*
 * Progress collection that also drives an AutoCAD ProgressMeter. The meter starts on construction,
 * advances one step per Add, takes its limit from SetMaximum and stops on Dispose, so it belongs
 * in a using block.
 */
using Autodesk.AutoCAD.Runtime;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class ProgressMeterCollection<T> : ProgressCollection<T>, IDisposable
    {
        private readonly ProgressMeter _progressMeter;

        public ProgressMeterCollection(string displayString, Action<T> add) : base(null, add)
        {
            _progressMeter = new ProgressMeter();
            _progressMeter.Start(displayString);
        }

        public override void Add(T item)
        {
            base.Add(item);
            _progressMeter.MeterProgress();
        }

        public override void SetMaximum(int maximum)
        {
            _progressMeter.SetLimit(maximum);
        }

        public void Dispose()
        {
            _progressMeter.Stop();
            _progressMeter.Dispose();
        }
    }
}

// Stand-in for AutoCAD's status-bar progress meter (Autodesk.AutoCAD.Runtime.ProgressMeter): counts the steps towards
// its limit; nothing is shown.
namespace Autodesk.AutoCAD.Runtime
{
    public class ProgressMeter : DisposableWrapper
    {
        public string DisplayString { get; private set; }
        public int Limit { get; private set; }
        public int Position { get; private set; }

        public void Start() => Start(string.Empty);
        public void Start(string displayString) { DisplayString = displayString; Position = 0; }
        public void SetLimit(int max) => Limit = max;
        public void MeterProgress() => Position++;
        public void Stop() { }
    }
}

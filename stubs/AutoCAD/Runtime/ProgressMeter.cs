// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Runtime.ProgressMeter): the status-bar progress meter; the
// stand-in writes the title when started and counts the steps.
namespace Autodesk.AutoCAD.Runtime
{
    public class ProgressMeter : DisposableWrapper
    {
        public int Limit { get; private set; }
        public int Position { get; private set; }

        public void Start() => Start(string.Empty);
        public void Start(string displayString) => Autodesk.AutoCAD.EditorInput.Editor.Output.WriteLine(displayString);
        public void SetLimit(int max) => Limit = max;
        public void MeterProgress() => Position++;
        public void Stop() { }
    }
}

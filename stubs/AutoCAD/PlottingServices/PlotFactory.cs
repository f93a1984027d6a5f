// Stand-in for AutoCAD's plotting API (Autodesk.AutoCAD.PlottingServices): whether a plot is running; no plotting here.
namespace Autodesk.AutoCAD.PlottingServices
{
    public enum ProcessPlotState { NotPlotting = 0, BackgroundPlotting = 1, ForegroundPlotting = 2 }

    public static class PlotFactory
    {
        public static ProcessPlotState ProcessPlotState => ProcessPlotState.NotPlotting;
    }
}

/*
 * Keeps a transient graphic following the cursor. The constructor shows the graphic and subscribes
 * to the editor's point monitor. Each cursor move passes the raw point to the update callback and
 * redraws the graphic. Dispose unsubscribes and erases the graphic.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using ACG = Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.EditorInput
{
	public class TransientPointMonitor : IDisposable
	{
		private readonly Editor _editor;
		private readonly Drawable _transientGraphic;
		private readonly Action<ACG.Point3d> _update;
		public TransientPointMonitor(Editor editor, Drawable transientGraphic, Action<ACG.Point3d> update)
		{
			_transientGraphic = transientGraphic;
			TransientManager.CurrentTransientManager.AddTransient(_transientGraphic, TransientDrawingMode.DirectShortTerm, 128, new ACG.IntegerCollection());

			_editor = editor;
			_update = update;
			_editor.PointMonitor += Editor_PointMonitor;
		}

		private void Editor_PointMonitor(object sender, PointMonitorEventArgs e)
		{
			ACG.Point3d curPoint = e.Context.RawPoint;
			_update(curPoint);
			TransientManager.CurrentTransientManager.UpdateTransient(_transientGraphic, new ACG.IntegerCollection());
		}

		public void Dispose()
		{
			_editor.PointMonitor -= Editor_PointMonitor;
			// Erases every DirectShortTerm transient at sub-mode 128, not only this graphic.
			TransientManager.CurrentTransientManager.EraseTransients(TransientDrawingMode.DirectShortTerm, 128, new ACG.IntegerCollection());
		}
	}
}

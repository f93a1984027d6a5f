using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.UI.Controls {

	/// <summary>
	/// Use this class to show/update additional tooltips that are opened for longer than <see cref="Application"/> tooltips
	/// </summary>
	public class ToolTip : System.Windows.Controls.ToolTip, IDisposable {

		/// <summary>
		/// Holds the TOOLTIPS value from construction so Dispose can put it back.
		/// </summary>
		readonly object tooltipsValue;

		/// <summary>
		/// Initializes a new ToolTip instance
		///<para/>Disables normal <see cref="Application"/> tooltips until <see cref="Dispose"/> is called
		/// </summary>
		public ToolTip() {
			// Read before the value is overwritten; reversing these two lines would store 0 and
			// leave tooltips off after Dispose.
			this.tooltipsValue = AcAp.GetSystemVariable("TOOLTIPS");
			AcAp.SetSystemVariable("TOOLTIPS", 0);
		}

		/// <summary>
		/// Hide this ToolTip, updates the content and displays it again
		/// </summary>
		/// <param name="content"></param>
		public void UpdateContent(object content) {
			IsOpen = false;
			Content = content;
			// Closing and reopening forces the popup to re-measure and show the new content.
			IsOpen = true;
		}

		/// <summary>
		/// Hides this tooltip ans re-enables the default <see cref="Application"/> ToolTips
		/// </summary>
		public void Dispose() {
			IsOpen = false;
			// Without Dispose the application's tooltips stay off.
			AcAp.SetSystemVariable("TOOLTIPS", tooltipsValue);
		}
	}
}

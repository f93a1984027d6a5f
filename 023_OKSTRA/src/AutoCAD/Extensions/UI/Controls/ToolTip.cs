using System;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    ///     A <see cref="System.Windows.Controls.ToolTip"/> with AutoCAD-specific features.
    ///     The TOOLTIPS system variable is used to adjust whether AutoCAD shows its own tooltip.
    /// </summary>
    public class ToolTip : System.Windows.Controls.ToolTip, IDisposable
    {
        /// <summary>
        /// Captured before the constructor body runs, so it holds the value from before this
        /// tooltip switched TOOLTIPS off.
        /// </summary>
        private readonly object tooltipsValue = Application.GetSystemVariable("TOOLTIPS");

        /// <summary>
        ///     Initializes a new instance of the ToolTip class.
        /// </summary>
        public ToolTip()
        {
            // Turns off AutoCAD's own tooltips while this one exists; Dispose restores the
            // captured value, so every instance must be disposed.
            Application.SetSystemVariable("TOOLTIPS", 0);
        }

        /// <summary>
        ///     Updates the ToolTip content on the screen even while a modal dialog is active.
        /// </summary>
        /// <param name="content">The new ToolTip content.</param>
        public void UpdateContent(object content)
        {
            // Closing and reopening forces the popup to redraw with the new content, even while a
            // modal dialog is active.
            IsOpen = false;
            Content = content;
            IsOpen = true;
        }

        /// <summary>
        ///     Resets the ToolTip content and restores the TOOLTIPS system variable.
        ///     <see cref="System.Windows.Controls.ToolTip"/> is not disposable, but this AutoCAD-specific derivation is.
        ///     Use this to turn the tool tip back off again.
        /// </summary>
        public void Dispose()
        {
            // Close first, then restore TOOLTIPS to its value at construction, so AutoCAD's
            // tooltips come back in their prior state.
            IsOpen = false;
            Application.SetSystemVariable("TOOLTIPS", tooltipsValue);
        }
    }
}

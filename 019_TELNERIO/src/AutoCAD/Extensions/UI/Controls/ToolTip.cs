/*
 * WPF tooltip that sets AutoCAD's TOOLTIPS system variable to 0 while it lives. It saves the
 * previous value when constructed and writes it back in Dispose, so the setting stays off until
 * the tooltip is disposed.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using System;

namespace AutoCAD.Extensions.UI.Controls
{
    public class ToolTip : System.Windows.Controls.ToolTip, IDisposable
    {
        /// <summary>
        /// Value of TOOLTIPS captured before it is changed, kept so Dispose can restore it.
        /// </summary>
        private readonly object tooltipsValue;

        public ToolTip()
        {
            tooltipsValue = Application.GetSystemVariable("TOOLTIPS");
            Application.SetSystemVariable("TOOLTIPS", 0);
        }

        public void UpdateContent(object content)
        {
            // Closing first and reopening after the content swap makes the popup show again with
            // the new content.
            IsOpen = false;
            Content = content;
            IsOpen = true;
        }

        public void Dispose()
        {
            IsOpen = false;
            Application.SetSystemVariable("TOOLTIPS", tooltipsValue);
        }
    }
}

// Stand-in for AutoCAD's palette set (Autodesk.AutoCAD.Windows.PaletteSet, AcMgd): a plain Windows Forms window that
// hosts the palettes' controls (one tab each). The window is made when it is first needed, so a palette set can be
// declared where no display is open yet.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides { None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000 }

    [Flags]
    public enum PaletteSetStyles
    {
        NameEditable = 0x1, ShowPropertiesMenu = 0x2, ShowAutoHideButton = 0x4, ShowCloseButton = 0x8, Snappable = 0x10,
        ShowTabForSingle = 0x40, UsePaletteNameAsTitleForSingle = 0x80, NotifyOnCloseButton = 0x100,
    }

    public enum StateEventIndex { Show = 0, Hide = 1, ThemeChange = 2, FocusChange = 3 }

    public class PaletteSetStateEventArgs : EventArgs
    {
        public PaletteSetStateEventArgs(StateEventIndex newState) { NewState = newState; }
        public StateEventIndex NewState { get; }
    }

    public class PaletteActivatedEventArgs : EventArgs
    {
        public PaletteActivatedEventArgs(Palette activated, Palette deactivated) { Activated = activated; Deactivated = deactivated; }
        public Palette Activated { get; }
        public Palette Deactivated { get; }
    }

    public delegate void PaletteActivatedEventHandler(object sender, PaletteActivatedEventArgs e);

    public class Palette
    {
        internal Palette(string name, Control control) { Name = name; Control = control; }
        public string Name { get; }
        internal Control Control { get; }
    }

    public class PaletteSet : IDisposable
    {
        private Form _form;
        private TabControl _tabs;
        private Size _size = new Size(300, 400);
        private Point _location;

        public PaletteSet(string name) { Name = name; }
        public PaletteSet(string name, Guid toolId) : this(name) { }

        public string Name { get; set; }
        public int Count => _tabs == null ? 0 : _tabs.TabCount;
        public Icon Icon { get; set; }
        public DockSides Dock { get; set; }
        public DockSides DockEnabled { get; set; }
        public PaletteSetStyles Style { get; set; }
        public int Opacity { get; set; } = 100;
        public Size MinimumSize { get; set; }
        public Size Size { get => _form?.Size ?? _size; set { _size = value; if (_form != null) _form.Size = value; } }
        public Point Location { get => _form?.Location ?? _location; set { _location = value; if (_form != null) _form.Location = value; } }
        public bool Visible
        {
            get => _form != null && _form.Visible;
            set
            {
                if (value == Visible) return;
                if (value) Window.Show(); else _form?.Hide();
                StateChanged?.Invoke(this, new PaletteSetStateEventArgs(value ? StateEventIndex.Show : StateEventIndex.Hide));
            }
        }

        public bool IsDisposed { get; private set; }

        public event EventHandler<PaletteSetStateEventArgs> StateChanged;
        public event PaletteActivatedEventHandler PaletteActivated;

        /// <summary>The window that shows the palettes (made on first use).</summary>
        public Form Window
        {
            get
            {
                if (_form != null) return _form;
                _tabs = new TabControl { Dock = DockStyle.Fill };
                _form = new Form { Text = Name, Size = _size, MinimumSize = MinimumSize, StartPosition = FormStartPosition.Manual, Location = _location, ShowInTaskbar = false };
                if (Icon != null) _form.Icon = Icon;
                _form.Controls.Add(_tabs);
                // Closing hides the palette set, as AutoCAD's close button does; the window stays for the next Visible = true.
                _form.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; _form.Hide(); } };
                return _form;
            }
        }

        public Palette Add(string name, Control control)
        {
            var tab = new TabPage(name);
            control.Dock = DockStyle.Fill;
            tab.Controls.Add(control);
            _ = Window;
            _tabs.TabPages.Add(tab);
            return new Palette(name, control);
        }

        /// <summary>A WPF control as a palette: WPF does not run here, so its tab stays empty.</summary>
        public Palette AddVisual(string name, System.Windows.Media.Visual control) => Add(name, new Control());

        public void Dispose() { _form?.Dispose(); IsDisposed = true; }

        public void Close() => Visible = false;
    }
}

// Stand-in for the DevExpress tree list, written for this project: appearance, painting, drag, look-and-feel and skin helpers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    /// <summary>Font and colours of a painted element; a change raises Changed.</summary>
    public class AppearanceObject
    {
        private Font font;
        private Color backColor, foreColor, borderColor;

        internal event EventHandler Changed;

        public Font Font { get => font; set { font = value; OnChanged(); } }
        public Color BackColor { get => backColor; set { backColor = value; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; OnChanged(); } }
        public Color BorderColor { get => borderColor; set { borderColor = value; OnChanged(); } }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }
}

namespace DevExpress.Utils.Paint
{
    /// <summary>Painting helper; it holds nothing to dispose.</summary>
    public class XPaint : IDisposable
    {
        public void DrawFocusRectangle(Graphics g, Rectangle r, Color foreColor, Color backColor) =>
            ControlPaint.DrawFocusRectangle(g, r, foreColor, backColor);

        public void Dispose() { }
    }
}

namespace DevExpress.Utils.Win
{
    /// <summary>Tells when a pressed mouse has left the system drag rectangle (SystemInformation.DragSize, centred on the press).</summary>
    public class DragStartTracker
    {
        private Point start;
        private bool active;

        public void Start(Point p)
        {
            start = p;
            active = true;
        }

        public void Stop() => active = false;

        public bool IsExceeded(Point p)
        {
            Size s = SystemInformation.DragSize;
            return active && (Math.Abs(p.X - start.X) > s.Width / 2 || Math.Abs(p.Y - start.Y) > s.Height / 2);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>Look-and-feel settings, kept as values: the stand-in always paints in system colours.</summary>
    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
    }
}

namespace DevExpress.Skins
{
    using DevExpress.LookAndFeel;

    /// <summary>A skin of system colours: colours pass unchanged.</summary>
    public class Skin
    {
        public Color TranslateColor(Color color) => color;
    }

    public static class CommonSkins
    {
        private static readonly Skin skin = new Skin();

        public static Skin GetSkin(UserLookAndFeel lookAndFeel) => skin;
    }
}

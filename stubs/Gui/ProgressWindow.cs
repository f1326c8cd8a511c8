// Stand-in for the host application's GUI services, written for this project: the progress window
// with a bouncing bar, shown modally on its own thread and ended from another one by SaveEnd.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SystemDesk.Libraries.Forms
{
    public class ProgressWindow : Form
    {
        private readonly Label label = new Label { Dock = DockStyle.Top, Height = 22, Visible = false };
        private readonly Panel bar = new Panel { Dock = DockStyle.Top, Height = 23, BorderStyle = BorderStyle.FixedSingle, Visible = false };
        private readonly Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        private readonly Timer timer = new Timer { Interval = 50 };
        private volatile bool ended;
        private int minimum, maximum = 100, value, blockSize = 20, step = 1, direction = 1;
        private Color color = Color.Blue;

        /// <summary>The parent is not touched: the window may be made on another thread than the parent's.</summary>
        public ProgressWindow(Control parent, object context)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 100);
            Padding = new Padding(10);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            Controls.AddRange(new Control[] { buttons, bar, label });
            CancelButton = cancel;
            bar.Paint += PaintBar;
            timer.Tick += (s, e) => Tick();
        }

        /// <summary>A block of blockSize (in units of the range) that moves by step every interval ms between minimum and maximum.</summary>
        public void AddBouncingBar(int minimum, int maximum, bool visible, string caption, int height, int value, int blockSize, int step, int interval, string text, Color color)
        {
            this.minimum = minimum;
            this.maximum = Math.Max(maximum, minimum + 1);
            this.value = value;
            this.blockSize = blockSize;
            this.step = Math.Max(step, 1);
            this.color = color;
            timer.Interval = Math.Max(interval, 10);
            bar.Height = height;
            bar.Visible = visible;
            label.Text = string.IsNullOrEmpty(text) ? caption : caption + " " + text;
            label.Visible = !string.IsNullOrEmpty(label.Text);
        }

        public void DisableCancel() => cancel.Visible = false;

        /// <summary>Ends the window from any thread, whether it is shown yet or not.</summary>
        public void SaveEnd() => ended = true;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            timer.Start();
            if (ended) Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Stop();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }

        private void Tick()
        {
            if (ended) { Close(); return; }
            value += direction * step;
            if (value + blockSize >= maximum || value <= minimum) direction = -direction;
            value = Math.Max(minimum, Math.Min(value, maximum - blockSize));
            bar.Invalidate();
        }

        private void PaintBar(object sender, PaintEventArgs e)
        {
            float unit = (float)bar.ClientSize.Width / (maximum - minimum);
            using (Brush brush = new SolidBrush(color))
                e.Graphics.FillRectangle(brush, (value - minimum) * unit, 0, blockSize * unit, bar.ClientSize.Height);
        }
    }
}

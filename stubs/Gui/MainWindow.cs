// Stand-in for the host application's GUI services, written for this project: the main window
// with its menu bar, tool strip panel, dock areas (left, right, bottom) and floating tool windows.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SystemDesk.Core
{
    /// <summary>The application's main window; BarKeeper fills it.</summary>
    public class MainWindow : Form
    {
        internal readonly MenuStrip MenuBar = new MenuStrip { Name = "MenuBar" };
        internal readonly ToolStripPanel ToolbarPanel = new ToolStripPanel { Dock = DockStyle.Top };
        internal readonly DockArea LeftArea, RightArea, BottomArea;
        /// <summary>Runs the command bound to a key; true when one ran.</summary>
        internal Func<Keys, bool> ShortcutHandler;

        public MainWindow()
        {
            Text = "Host";
            Size = new Size(1024, 768);
            StartPosition = FormStartPosition.Manual;
            Location = Point.Empty;
            Controls.Add(new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.AppWorkspace });
            BottomArea = new DockArea(this, DockStyle.Bottom, 200);
            RightArea = new DockArea(this, DockStyle.Right, 300);
            LeftArea = new DockArea(this, DockStyle.Left, 260);
            Controls.Add(ToolbarPanel);
            Controls.Add(MenuBar);
            MainMenuStrip = MenuBar;
        }

        /// <summary>Set by an automation client that closes the application; the host has none.</summary>
        public bool ClosedByAutomation { get; set; }

        internal event EventHandler FirstShown;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            FirstShown?.Invoke(this, e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) =>
            (ShortcutHandler != null && ShortcutHandler(keyData)) || base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>A dock area of the main window: tool windows as tabs, a header with caption and close button.</summary>
    internal class DockArea
    {
        private readonly Panel panel;
        private readonly Splitter splitter;
        private readonly Label header = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Button closeButton = new Button { Dock = DockStyle.Right, Width = 22, Text = "×", FlatStyle = FlatStyle.Flat };
        internal readonly TabControl Tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom, ImageList = new ImageList() };

        internal DockArea(Form form, DockStyle dock, int size)
        {
            panel = new Panel { Dock = dock, Width = size, Height = size, Visible = false };
            splitter = new Splitter { Dock = dock, Visible = false };
            Panel top = new Panel { Dock = DockStyle.Top, Height = 22, BackColor = SystemColors.ActiveCaption };
            header.ForeColor = SystemColors.ActiveCaptionText;
            top.Controls.Add(header);
            top.Controls.Add(closeButton);
            panel.Controls.Add(Tabs);
            panel.Controls.Add(top);
            form.Controls.Add(splitter);
            form.Controls.Add(panel);
            Tabs.SelectedIndexChanged += (s, e) => Update();
            closeButton.Click += (s, e) => (Tabs.SelectedTab?.Tag as ToolWindow)?.Close();
        }

        internal void Show(TabPage page, bool visible)
        {
            if (visible && !Tabs.TabPages.Contains(page)) Tabs.TabPages.Add(page);
            if (!visible) Tabs.TabPages.Remove(page);
            Update();
        }

        internal void Select(TabPage page)
        {
            Show(page, true);
            Tabs.SelectedTab = page;
            Update();
        }

        internal void Update()
        {
            panel.Visible = splitter.Visible = Tabs.TabPages.Count > 0;
            ToolWindow window = Tabs.SelectedTab?.Tag as ToolWindow;
            header.Text = window?.Caption ?? "";
            closeButton.Visible = window != null && !window.Permanent;
        }
    }

    /// <summary>A tool window: a tab page in a dock area or an owned floating form.</summary>
    internal class ToolWindow : IWindow
    {
        private readonly MainWindow main;
        private readonly DockArea area;
        private readonly TabPage page;
        private readonly Form form;
        private readonly Panel content = new Panel { Dock = DockStyle.Fill };
        private bool visible = true;
        private Icon icon;

        internal ToolWindow(MainWindow main, string name, string caption, DockingState state, bool permanent, int index)
        {
            this.main = main;
            Name = name;
            Permanent = permanent;
            content.ControlAdded += (s, e) => { if (e.Control.Dock == DockStyle.None) e.Control.Dock = DockStyle.Fill; };
            if (state == DockingState.Floating)
            {
                form = new FloatingForm(main) { Text = caption, Owner = main, FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual, Size = new Size(360, 420), Location = new Point(main.Left + 560 + 30 * (index % 5), main.Top + 120 + 30 * (index % 5)) };
                form.Controls.Add(content);
                form.Activated += (s, e) => Activate?.Invoke(this, e);
                form.Deactivate += (s, e) => Deactivate?.Invoke(this, e);
                form.FormClosing += (s, e) => { if (Permanent && e.CloseReason == CloseReason.UserClosing) e.Cancel = true; };
                form.FormClosed += (s, e) => Closed?.Invoke(this, e);
                form.Disposed += (s, e) => Closed?.Invoke(this, e);
                main.FirstShown += (s, e) => Apply();
            }
            else
            {
                area = state == DockingState.Left ? main.LeftArea : state == DockingState.Right ? main.RightArea : main.BottomArea;
                page = new TabPage(caption) { Tag = this, ImageKey = name };
                page.Controls.Add(content);
                content.Enter += (s, e) => Activate?.Invoke(this, e);
                content.Leave += (s, e) => Deactivate?.Invoke(this, e);
                page.Disposed += (s, e) => Closed?.Invoke(this, e);
            }
            Apply();
        }

        internal bool Permanent { get; }
        internal event EventHandler Closed;
        public event EventHandler Activate;
        public event EventHandler Deactivate;
        public string Name { get; }
        public Control Content => content;

        public string Caption
        {
            get => form != null ? form.Text : page.Text;
            set
            {
                if (form != null) form.Text = value;
                else { page.Text = value; area.Update(); }
            }
        }

        public Icon WindowIcon
        {
            get => icon;
            set
            {
                icon = value;
                if (form != null) form.Icon = value;
                else if (value != null) { area.Tabs.ImageList.Images.RemoveByKey(Name); area.Tabs.ImageList.Images.Add(Name, value); page.ImageKey = Name; }
            }
        }

        public bool Visible
        {
            get => visible;
            set { visible = value; Apply(); }
        }

        public void BringToFront()
        {
            visible = true;
            if (form == null) area.Select(page);
            else if (Apply() && form.Visible) form.Activate();
        }

        /// <summary>Shows or hides the window; a floating one only once the main window shows. True when it is on screen.</summary>
        private bool Apply()
        {
            if (form == null) { area.Show(page, visible); return visible; }
            if (form.IsDisposed || !main.Visible) return false;
            if (visible && !form.Visible) form.Show();
            else if (!visible) form.Hide();
            return visible;
        }

        /// <summary>Closes the window for good: it is disposed and leaves IWindows.Values (Closed).</summary>
        internal void Close()
        {
            if (form != null) form.Dispose();
            else { area.Show(page, false); page.Dispose(); }
        }

        /// <summary>A floating window that passes the main window's shortcuts on.</summary>
        private class FloatingForm : Form
        {
            private readonly MainWindow main;

            internal FloatingForm(MainWindow main) => this.main = main;

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData) =>
                (main.ShortcutHandler != null && main.ShortcutHandler(keyData)) || base.ProcessCmdKey(ref msg, keyData);
        }
    }
}

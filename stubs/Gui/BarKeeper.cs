// Stand-in for the host application's GUI services, written for this project: IBarKeeper over a
// MainWindow (menu bar with File and its recent projects, tool bars, tool windows, commands).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;

namespace torneTec.SystemDesk.Core
{
    public class BarKeeper : IBarKeeper
    {
        public BarKeeper(MainWindow window)
        {
            ApplicationWindow = new AppWindow(window);
            MenuItemSet menu = new MenuItemSet(window.MenuBar);
            Menu = menu;
            Toolbars = new ToolbarSet(window.ToolbarPanel);
            Windows = new WindowSet(window);
            GuiCommandSet commands = new GuiCommandSet();
            GuiCommands = commands;
            window.ShortcutHandler = commands.RunShortcut;
            ContextMenuHelper = new ContextMenuHelper();
            ToolStripMenuItem file = menu.CreateOrGetMainMenuItem("FileMenuItem", "&File", 10000);
            MenuItemSet.Insert(file.DropDownItems, ((RecentProjects)menu.RecentProjectsItems).Item, 19000);
            MenuItemSet.Insert(file.DropDownItems, new ToolStripSeparator(), 19800);
            ToolStripMenuItem exit = new ToolStripMenuItem("E&xit") { Name = "ExitMenuItem" };
            exit.Click += (s, e) => window.Close();
            MenuItemSet.Insert(file.DropDownItems, exit, 19900);
        }

        public IApplicationWindow ApplicationWindow { get; }
        public IMenu Menu { get; }
        public IToolbars Toolbars { get; }
        public IWindows Windows { get; }
        public IGuiCommands GuiCommands { get; }
        public IContextMenuHelper ContextMenuHelper { get; }

        private class AppWindow : IApplicationWindow
        {
            private readonly MainWindow window;

            internal AppWindow(MainWindow window) => this.window = window;

            public Form ApplicationMainWindow => window;
            public Cursor Cursor { get => window.Cursor; set => window.Cursor = value; }
            public string Caption { get => window.Text; set => window.Text = value; }
            public bool ClosedByAutomation => window.ClosedByAutomation;
        }

        /// <summary>Menu items keep their order in Tag and are inserted by it.</summary>
        private class MenuItemSet : IMenu, IMenuItems
        {
            private readonly MenuStrip bar;

            internal MenuItemSet(MenuStrip bar) => this.bar = bar;

            public IMenuItems MenuItems => this;
            public IRecentProjectsItems RecentProjectsItems { get; } = new RecentProjects();

            public ToolStripMenuItem CreateOrGetMainMenuItem(string name, string caption, int order)
            {
                ToolStripMenuItem item = bar.Items[name] as ToolStripMenuItem;
                if (item == null) Insert(bar.Items, item = new ToolStripMenuItem { Name = name }, order);
                item.Text = caption;
                return item;
            }

            public ToolStripMenuItem CreateOrGetStandardMenuItem(string name, int order, IGuiCommand guiCommand)
            {
                ToolStripMenuItem parent = bar.Items.OfType<ToolStripMenuItem>().Where(i => (int)i.Tag <= order).LastOrDefault()
                    ?? bar.Items.OfType<ToolStripMenuItem>().First();
                ToolStripMenuItem item = parent.DropDownItems[name] as ToolStripMenuItem;
                if (item == null) Insert(parent.DropDownItems, item = ((GuiCommand)guiCommand).CreateMenuItem(name), order);
                return item;
            }

            internal static void Insert(ToolStripItemCollection items, ToolStripItem item, int order)
            {
                item.Tag = order;
                int index = 0;
                while (index < items.Count && items[index].Tag is int other && other <= order) index++;
                items.Insert(index, item);
            }
        }

        private class RecentProjects : IRecentProjectsItems
        {
            private readonly List<string> paths = new List<string>();
            private int maximum = 10;
            internal readonly ToolStripMenuItem Item = new ToolStripMenuItem("Recent &Projects") { Name = "RecentProjectsMenuItem", Enabled = false };

            public event EventHandler RecentProjectClick;

            public void Initialize(StringCollection list, int maximum)
            {
                this.maximum = maximum;
                paths.Clear();
                foreach (string path in list ?? new StringCollection())
                    if (!string.IsNullOrEmpty(path) && IndexOf(path) < 0 && paths.Count < maximum) paths.Add(path);
                Refresh();
            }

            public void Add(string path)
            {
                if (string.IsNullOrEmpty(path)) return;
                if (IndexOf(path) >= 0) paths.RemoveAt(IndexOf(path));
                paths.Insert(0, path);
                if (paths.Count > maximum) paths.RemoveRange(maximum, paths.Count - maximum);
                Refresh();
            }

            public void Remove(string path)
            {
                if (IndexOf(path) >= 0) paths.RemoveAt(IndexOf(path));
                Refresh();
            }

            public StringCollection GetItems()
            {
                StringCollection items = new StringCollection();
                items.AddRange(paths.ToArray());
                return items;
            }

            /// <summary>Paths are compared ignoring case, as on the host's file system.</summary>
            private int IndexOf(string path) => paths.FindIndex(p => string.Equals(p, path, StringComparison.OrdinalIgnoreCase));

            private void Refresh()
            {
                Item.DropDownItems.Clear();
                for (int i = 0; i < paths.Count; i++)
                {
                    string path = paths[i];
                    ToolStripMenuItem item = new ToolStripMenuItem((i + 1) + " " + path);
                    item.Click += (s, e) => RecentProjectClick?.Invoke(path, EventArgs.Empty);
                    Item.DropDownItems.Add(item);
                }
                Item.Enabled = paths.Count > 0;
            }
        }

        private class ToolbarSet : IToolbars
        {
            private readonly ToolStripPanel panel;
            private readonly Dictionary<string, Toolbar> toolbars = new Dictionary<string, Toolbar>();

            internal ToolbarSet(ToolStripPanel panel) => this.panel = panel;

            public IToolbar CreateOrGet(string name, string caption, bool visible, bool locked)
            {
                if (!toolbars.TryGetValue(name, out Toolbar toolbar))
                {
                    toolbars[name] = toolbar = new Toolbar(new ToolStrip { Name = name, Text = caption, Visible = false, Stretch = false,
                        GripStyle = locked ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible }, visible);
                    panel.Join(toolbar.Strip, panel.Rows.Length);
                }
                return toolbar;
            }
        }

        /// <summary>A tool strip, shown when asked visible and once it has a button.</summary>
        private class Toolbar : IToolbar, IToolbarButtons
        {
            internal readonly ToolStrip Strip;
            private readonly bool visible;

            internal Toolbar(ToolStrip strip, bool visible)
            {
                Strip = strip;
                this.visible = visible;
            }

            public IToolbarButtons Buttons => this;

            public ToolStripButton CreateOrGetStandardButton(string name, IGuiCommand guiCommand, bool beginGroup)
            {
                if (Strip.Items[name] is ToolStripButton existing) return existing;
                if (beginGroup && Strip.Items.Count > 0) Strip.Items.Add(new ToolStripSeparator());
                ToolStripButton button = ((GuiCommand)guiCommand).CreateButton(name);
                Strip.Items.Add(button);
                Strip.Visible = visible;
                return button;
            }
        }

        private class WindowSet : IWindows
        {
            private readonly MainWindow window;
            private readonly Dictionary<string, IWindow> windows = new Dictionary<string, IWindow>();
            private int count;

            internal WindowSet(MainWindow window) => this.window = window;

            public ICollection<IWindow> Values => windows.Values;

            /// <summary>A window of an existing name is that window, with the new caption.</summary>
            public IWindow Create(string name, string caption, DockingState dockingState, bool permanent)
            {
                if (windows.TryGetValue(name, out IWindow existing))
                {
                    existing.Caption = caption;
                    return existing;
                }
                ToolWindow created = new ToolWindow(window, name, caption, dockingState, permanent, count++);
                created.Closed += (s, e) => { if (windows.TryGetValue(name, out IWindow w) && w == created) windows.Remove(name); };
                windows[name] = created;
                return created;
            }

            /// <summary>Closes every window that was not created permanent.</summary>
            public void CloseAll()
            {
                foreach (ToolWindow w in windows.Values.Cast<ToolWindow>().Where(w => !w.Permanent).ToList()) w.Close();
            }
        }
    }
}

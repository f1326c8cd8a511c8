// Stand-in for the host application's GUI services, written for this project: the property
// inspector, the properties dialog, the Preferences dialog with its pages, and the help manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace torneTec.SystemDesk.Core
{
    /// <summary>A PropertyGrid in the permanent "Property Inspector" window docked on the right.</summary>
    public class PropertyInspector : IPropertyInspector
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };

        public PropertyInspector(IBarKeeper barKeeper) =>
            barKeeper.Windows.Create("Property Inspector", "Properties", DockingState.Right, true).Content.Controls.Add(grid);

        public bool Enabled { get => grid.Enabled; set => grid.Enabled = value; }

        public void SetSelectedObject(object selectedObject) => grid.SelectedObject = selectedObject;

        public void SetSelectedObjects(object[] selectedObjects) =>
            grid.SelectedObjects = (selectedObjects ?? new object[0]).Where(o => o != null).ToArray();
    }

    /// <summary>Shows a modal properties dialog (a PropertyGrid) for any non-empty list of objects.</summary>
    public class DialogManager : IDialogManager
    {
        public bool ExistsDialog(IList objects) => objects != null && objects.Count > 0 && objects.Cast<object>().All(o => o != null);

        public void ShowDialog(IList objects)
        {
            using (Form form = new Form { Text = "Properties - " + (objects.Count == 1 ? objects[0].ToString() : objects.Count + " objects"),
                Size = new Size(420, 520), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, MinimizeBox = false })
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObjects = objects.Cast<object>().ToArray() });
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.ShowDialog();
            }
        }
    }

    /// <summary>A page of the Preferences dialog.</summary>
    public class ConfigurationBaseControl : UserControl
    {
        public ConfigurationBaseControl(string pageName) => PageName = pageName;

        /// <summary>The group the page belongs to, shown above it.</summary>
        public string PageName { get; }
        public bool HelpButtonEnabled { get; set; }

        /// <summary>Called each time the dialog opens.</summary>
        public virtual void Initialize() { }
        public virtual void Apply() { }
        public virtual void Ok() { }
        public virtual void Help() { }
    }

    /// <summary>The Preferences dialog, opened from Tools, Preferences...; OK, Cancel, Apply and Help act on the pages.</summary>
    public class Preferences : IPreference, IPreferenceTreeNodeList
    {
        private readonly List<Node> nodes = new List<Node>();
        private Button applyButton;
        private bool modified;

        public Preferences(IBarKeeper barKeeper)
        {
            barKeeper.Menu.MenuItems.CreateOrGetMainMenuItem("ToolsMenuItem", "&Tools", 80000);
            IGuiCommand command = barKeeper.GuiCommands.CreateOrGet("ToolsPreferencesGuiCommand", "&Preferences...", "Preferences", "Shows the preferences.", 80000, null, Keys.None);
            command.PrimaryEventHandler += (s, e) => ShowDialog();
            barKeeper.Menu.MenuItems.CreateOrGetStandardMenuItem("PreferencesMenuItem", 89000, command);
        }

        public IPreferenceTreeNodeList TreeNodeList => this;

        public bool PreferencesModified
        {
            get => modified;
            set
            {
                modified = value;
                if (applyButton != null) applyButton.Enabled = value;
            }
        }

        public IPreferenceTreeNode CreateTreeNode(string name, string caption, ConfigurationBaseControl page) => new Node { Name = name, Caption = caption, Page = page };

        public void Add(IPreferenceTreeNode node) => nodes.Add((Node)node);

        /// <summary>The page listed under the name, or null.</summary>
        public ConfigurationBaseControl Page(string name) => nodes.FirstOrDefault(node => node.Name == name)?.Page;

        private void ShowDialog()
        {
            using (Form form = new Form { Text = "Preferences", Size = new Size(760, 420), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, MinimizeBox = false, MaximizeBox = false })
            {
                TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 180, HideSelection = false };
                Label title = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(form.Font, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
                Panel pagePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6) };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                Button help = new Button { Text = "Help" }, apply = new Button { Text = "Apply" }, cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, ok = new Button { Text = "OK" };
                buttons.Controls.AddRange(new Control[] { help, apply, cancel, ok });
                form.Controls.AddRange(new Control[] { pagePanel, title, tree, buttons });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                foreach (Node node in nodes) tree.Nodes.Add(new TreeNode(node.Caption) { Name = node.Name, Tag = node });
                Func<ConfigurationBaseControl> current = () => (tree.SelectedNode?.Tag as Node)?.Page;
                tree.AfterSelect += (s, e) =>
                {
                    pagePanel.Controls.Clear();
                    ConfigurationBaseControl page = current();
                    page.Dock = DockStyle.Fill;
                    pagePanel.Controls.Add(page);
                    title.Text = page.PageName + " - " + tree.SelectedNode.Text;
                    help.Enabled = page.HelpButtonEnabled;
                };
                ok.Click += (s, e) => { foreach (Node node in nodes) node.Page.Ok(); form.DialogResult = DialogResult.OK; };
                apply.Click += (s, e) => { foreach (Node node in nodes) node.Page.Apply(); PreferencesModified = false; };
                help.Click += (s, e) => current()?.Help();
                foreach (Node node in nodes) node.Page.Initialize();
                applyButton = apply;
                PreferencesModified = false;
                if (tree.Nodes.Count > 0) tree.SelectedNode = tree.Nodes[0];
                else help.Enabled = false;
                form.ShowDialog();
                applyButton = null;
                pagePanel.Controls.Clear();
            }
        }

        private class Node : IPreferenceTreeNode
        {
            internal string Name, Caption;
            internal ConfigurationBaseControl Page;
        }
    }

    public static class HelpManager
    {
        public static IHelpContext CreateHelpContext(int mainModule, int subModule) => new HelpContext(mainModule + "/" + subModule);

        public static IHelpContext CreateHelpContext(int mainModule, int subModule, int context) => new HelpContext(mainModule + "/" + subModule + "/" + context);

        /// <summary>Says on standard output which help topic was asked for.</summary>
        private class HelpContext : IHelpContext
        {
            private readonly string topic;

            internal HelpContext(string topic) => this.topic = topic;

            public void Show() => Console.WriteLine("Help: topic " + topic);
        }
    }
}

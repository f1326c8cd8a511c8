// Stand-in for the host application's GUI services, written for this project: the interfaces
// that the component calls, with only the members it uses. Implemented on Windows Forms by
// BarKeeper, PropertyInspector, DialogManager and Preferences in this folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.SystemDesk.Core
{
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    public enum DockingState { Left, Right, Bottom, Floating }

    /// <summary>Called for a context object of a registered type while its context menu is built.</summary>
    public delegate void ModifyContextMenuEventHandler(object sender, IContextMenuItems contextMenuItems, object contextObject, Point point);

    /// <summary>The main window, menu bar, tool bars, tool windows, commands and context menus.</summary>
    public interface IBarKeeper
    {
        IApplicationWindow ApplicationWindow { get; }
        IMenu Menu { get; }
        IToolbars Toolbars { get; }
        IWindows Windows { get; }
        IGuiCommands GuiCommands { get; }
        IContextMenuHelper ContextMenuHelper { get; }
    }

    public interface IApplicationWindow
    {
        Form ApplicationMainWindow { get; }
        Cursor Cursor { get; set; }
        string Caption { get; set; }
        bool ClosedByAutomation { get; }
    }

    public interface IMenu
    {
        IMenuItems MenuItems { get; }
    }

    /// <summary>The menu bar. A standard item goes into the main menu with the greatest order not above its own.</summary>
    public interface IMenuItems
    {
        ToolStripMenuItem CreateOrGetMainMenuItem(string name, string caption, int order);
        ToolStripMenuItem CreateOrGetStandardMenuItem(string name, int order, IGuiCommand guiCommand);
        IRecentProjectsItems RecentProjectsItems { get; }
    }

    /// <summary>The recent-projects submenu of File; a click raises RecentProjectClick with the path as sender.</summary>
    public interface IRecentProjectsItems
    {
        void Initialize(StringCollection list, int maximum);
        void Add(string path);
        void Remove(string path);
        StringCollection GetItems();
        event EventHandler RecentProjectClick;
    }

    public interface IToolbars
    {
        IToolbar CreateOrGet(string name, string caption, bool visible, bool locked);
    }

    public interface IToolbar
    {
        IToolbarButtons Buttons { get; }
    }

    public interface IToolbarButtons
    {
        ToolStripButton CreateOrGetStandardButton(string name, IGuiCommand guiCommand, bool beginGroup);
    }

    /// <summary>Tool windows. Permanent windows stay through CloseAll and cannot be closed by the user.</summary>
    public interface IWindows
    {
        IWindow Create(string name, string caption, DockingState dockingState, bool permanent);
        void CloseAll();
        ICollection<IWindow> Values { get; }
    }

    public interface IWindow
    {
        string Name { get; }
        string Caption { get; set; }
        Control Content { get; }
        Icon WindowIcon { get; set; }
        bool Visible { get; set; }
        void BringToFront();
        event EventHandler Activate;
        event EventHandler Deactivate;
    }

    /// <summary>Commands made with CreateOrGet have a main-window shortcut; context commands only show theirs.</summary>
    public interface IGuiCommands
    {
        IGuiCommand CreateOrGet(string name, string caption, string toolTip, string description, int group, Image image, Keys shortcut);
        IGuiCommand CreateOrGetContextCommand(string name, string caption, string toolTip, string description, int group, Image image, Keys shortcut);
        ICollection<IGuiCommand> Values { get; }
    }

    /// <summary>One command behind its menu items, tool buttons, context-menu items and shortcut.</summary>
    public interface IGuiCommand
    {
        string Name { get; }
        bool Enabled { get; set; }
        object Tag { get; set; }
        event EventHandler PrimaryEventHandler;
        /// <summary>Runs the handlers with the command as sender, whether enabled or not.</summary>
        void CallPrimaryEventHandler(EventArgs e);
    }

    public interface IContextMenuHelper
    {
        /// <summary>Null when neither the sender nor a registered handler added an item.</summary>
        IContextMenu CreateContextMenu(ISupportContextMenu sender, Point location, object contextObject);
        IGuiCommand GetDefaultGuiCommand(ISupportContextMenu sender, Point location, object contextObject);
        /// <summary>The handler runs for every context object that is an instance of the type.</summary>
        void AddBaseEventHandler(Type type, ModifyContextMenuEventHandler handler);
    }

    public interface IContextMenu
    {
        void Show(Control control, Point position, ToolStripDropDownDirection direction);
        void Show(Control control, Point position, ToolStripDropDownDirection direction, CancelEventHandler opening, ToolStripDropDownClosingEventHandler closing);
    }

    public interface IDialogManager
    {
        bool ExistsDialog(IList objects);
        void ShowDialog(IList objects);
    }

    public interface IPropertyInspector
    {
        bool Enabled { get; set; }
        void SetSelectedObject(object selectedObject);
        void SetSelectedObjects(object[] selectedObjects);
    }

    /// <summary>The Preferences dialog (Tools menu).</summary>
    public interface IPreference
    {
        IPreferenceTreeNodeList TreeNodeList { get; }
        bool PreferencesModified { get; set; }
    }

    public interface IPreferenceTreeNodeList
    {
        IPreferenceTreeNode CreateTreeNode(string name, string caption, ConfigurationBaseControl page);
        void Add(IPreferenceTreeNode node);
    }

    public interface IPreferenceTreeNode
    {
    }

    public interface IHelpContext
    {
        void Show();
    }

    public interface ISimulatorControl
    {
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    using torneTec.SystemDesk.Core;

    /// <summary>The items of a context menu being built, shown sorted by order, a separator where order / 100000 changes.</summary>
    public interface IContextMenuItems
    {
        ToolStripMenuItem CreateOrGetStandardMenuItem(string name, int order, IGuiCommand guiCommand);
    }

    /// <summary>Collects the commands offered as default; the first enabled one is the default.</summary>
    public interface IDefaultGuiCommands
    {
        void Add(IGuiCommand guiCommand);
    }

    public interface ISupportContextMenu
    {
        void OnGetDefaultGuiCommand(object sender, IDefaultGuiCommands defaultGuiCommands, object context, Point point);
        void OnModifyContextMenu(object sender, IContextMenuItems contextMenuItems, object context, Point point);
    }
}

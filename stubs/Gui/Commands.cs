// Stand-in for the host application's GUI services, written for this project: GUI commands that
// drive their menu items, tool buttons, context-menu items and shortcut together, and the context
// menus built from ISupportContextMenu senders and the handlers registered per type.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.Core
{
    internal class GuiCommandSet : IGuiCommands
    {
        private readonly Dictionary<string, IGuiCommand> commands = new Dictionary<string, IGuiCommand>();

        public ICollection<IGuiCommand> Values => commands.Values;

        public IGuiCommand CreateOrGet(string name, string caption, string toolTip, string description, int group, Image image, Keys shortcut) =>
            Get(name) ?? (commands[name] = new GuiCommand(name, caption, toolTip, description, image, shortcut, false));

        public IGuiCommand CreateOrGetContextCommand(string name, string caption, string toolTip, string description, int group, Image image, Keys shortcut) =>
            Get(name) ?? (commands[name] = new GuiCommand(name, caption, toolTip, description, image, shortcut, true));

        private IGuiCommand Get(string name) => commands.TryGetValue(name, out IGuiCommand command) ? command : null;

        /// <summary>Runs the enabled non-context command bound to the keys; true when one ran.</summary>
        internal bool RunShortcut(Keys keys)
        {
            GuiCommand command = commands.Values.Cast<GuiCommand>().FirstOrDefault(c => !c.IsContext && c.Shortcut == keys && keys != Keys.None && c.Enabled);
            command?.CallPrimaryEventHandler(EventArgs.Empty);
            return command != null;
        }
    }

    internal class GuiCommand : IGuiCommand
    {
        private readonly List<ToolStripItem> items = new List<ToolStripItem>();
        private readonly string caption, toolTip, description;
        private readonly Image image;
        private bool enabled = true;

        internal GuiCommand(string name, string caption, string toolTip, string description, Image image, Keys shortcut, bool isContext)
        {
            Name = name;
            this.caption = caption;
            this.toolTip = toolTip;
            this.description = description;
            this.image = image;
            Shortcut = shortcut;
            IsContext = isContext;
        }

        internal Keys Shortcut { get; }
        internal bool IsContext { get; }
        public string Name { get; }
        public object Tag { get; set; }
        private EventHandler handlers;

        /// <summary>A context command acts for one context at a time: the handler connected last.</summary>
        public event EventHandler PrimaryEventHandler
        {
            add => handlers = IsContext ? value : handlers + value;
            remove => handlers -= value;
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                foreach (ToolStripItem item in items) item.Enabled = value;
            }
        }

        public void CallPrimaryEventHandler(EventArgs e) => handlers?.Invoke(this, e);

        internal ToolStripMenuItem CreateMenuItem(string name)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(caption, image) { Name = name, ToolTipText = description };
            if (Shortcut != Keys.None) item.ShortcutKeyDisplayString = ShortcutText;
            return Connect(item);
        }

        internal ToolStripButton CreateButton(string name) =>
            Connect(new ToolStripButton(caption, image) { Name = name, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText, AutoToolTip = false,
                ToolTipText = Shortcut == Keys.None ? toolTip : toolTip + " (" + ShortcutText + ")" });

        private string ShortcutText => TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(Shortcut);

        private T Connect<T>(T item) where T : ToolStripItem
        {
            item.Enabled = enabled;
            item.Click += (s, e) => { if (enabled) CallPrimaryEventHandler(EventArgs.Empty); };
            item.Disposed += (s, e) => items.Remove(item);
            items.Add(item);
            return item;
        }
    }

    internal class ContextMenuHelper : IContextMenuHelper
    {
        private readonly List<KeyValuePair<Type, ModifyContextMenuEventHandler>> handlers = new List<KeyValuePair<Type, ModifyContextMenuEventHandler>>();
        private ContextMenuStrip last;

        public void AddBaseEventHandler(Type type, ModifyContextMenuEventHandler handler) =>
            handlers.Add(new KeyValuePair<Type, ModifyContextMenuEventHandler>(type, handler));

        /// <summary>Asks the sender, then the handlers of the context object's types; disposes the menu built before.</summary>
        public IContextMenu CreateContextMenu(ISupportContextMenu sender, Point location, object contextObject)
        {
            last?.Dispose();
            last = null;
            PopupMenu menu = new PopupMenu();
            sender.OnModifyContextMenu(sender, menu, contextObject, location);
            foreach (var handler in handlers.Where(h => h.Key.IsInstanceOfType(contextObject)).ToList())
                handler.Value(sender, menu, contextObject, location);
            last = menu.Build();
            return last == null ? null : menu;
        }

        public IGuiCommand GetDefaultGuiCommand(ISupportContextMenu sender, Point location, object contextObject)
        {
            DefaultGuiCommands collector = new DefaultGuiCommands();
            sender.OnGetDefaultGuiCommand(sender, collector, contextObject, location);
            return collector.Commands.FirstOrDefault(c => c.Enabled);
        }

        private class DefaultGuiCommands : IDefaultGuiCommands
        {
            internal readonly List<IGuiCommand> Commands = new List<IGuiCommand>();

            public void Add(IGuiCommand guiCommand)
            {
                if (guiCommand != null) Commands.Add(guiCommand);
            }
        }

        private class PopupMenu : IContextMenu, IContextMenuItems
        {
            private readonly List<KeyValuePair<int, ToolStripMenuItem>> items = new List<KeyValuePair<int, ToolStripMenuItem>>();
            private ContextMenuStrip strip;

            public ToolStripMenuItem CreateOrGetStandardMenuItem(string name, int order, IGuiCommand guiCommand)
            {
                ToolStripMenuItem item = items.Select(i => i.Value).FirstOrDefault(i => i.Name == name);
                if (item == null) items.Add(new KeyValuePair<int, ToolStripMenuItem>(order, item = ((GuiCommand)guiCommand).CreateMenuItem(name)));
                return item;
            }

            /// <summary>The strip with the items sorted by order, or null when there is none.</summary>
            internal ContextMenuStrip Build()
            {
                if (items.Count == 0) return null;
                strip = new ContextMenuStrip();
                int group = -1;
                foreach (var item in items.OrderBy(i => i.Key))
                {
                    if (group >= 0 && item.Key / 100000 != group) strip.Items.Add(new ToolStripSeparator());
                    group = item.Key / 100000;
                    strip.Items.Add(item.Value);
                }
                return strip;
            }

            public void Show(Control control, Point position, ToolStripDropDownDirection direction) => strip.Show(control, position, direction);

            public void Show(Control control, Point position, ToolStripDropDownDirection direction, CancelEventHandler opening, ToolStripDropDownClosingEventHandler closing)
            {
                if (opening != null) strip.Opening += opening;
                if (closing != null) strip.Closing += closing;
                strip.Show(control, position, direction);
            }
        }
    }
}

// Stand-in for the host model's tree nodes, written for this project: a node shows an element and
// its children, says what may be done with it, and carries the per-node commands (Rename, Delete,
// Remove, Cut, Copy, Paste, Properties) that the views look up by name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.Projects.Clipboard;
using torneTec.SystemDesk.Entities.Systems;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    public class EntitySelectionChangedEventArgs : EventArgs
    {
        public EntitySelectionChangedEventArgs(BaseElement entity) => Entity = entity;

        public BaseElement Entity { get; }
    }

    public delegate void EntitySelectionChangedEventHandler(object sender, EntitySelectionChangedEventArgs e);

    public delegate void EntitySelectionChangedInPackageManagerEventHandler(object sender, EntitySelectionChangedEventArgs e);

    public class EntityTreeNodeLabelEditEventArgs : EventArgs
    {
        public EntityTreeNodeLabelEditEventArgs(EntityTreeNodeBase node, string label = null)
        {
            Node = node;
            Label = label;
        }

        public EntityTreeNodeBase Node { get; }
        public string Label { get; }
        public bool CancelEdit { get; set; }
    }

    public interface IEntityTreeNode
    {
        object ContextObject { get; }
        bool CanRename { get; }
        bool CanDelete { get; }
        bool CanCut { get; }
        bool CanCopy { get; }
        void ConnectGuiCommands(object contextObject);
        void DisconnectGuiCommands(object contextObject);
        void OnModifyContextMenu(object sender, IContextMenuItems contextMenuItems, object context);
        void OnGetDefaultGuiCommand(object sender, IDefaultGuiCommands defaultGuiCommands, object context);
        void DoubleClick(object sender, EventArgs e);
        void ToggleClick(object sender, EventArgs e);
        void ContextMenuStripOpening(object sender, CancelEventArgs e);
        void ContextMenuStripClosing(object sender, ToolStripDropDownClosingEventArgs e);
    }

    public interface IDragableTreeNode
    {
        DragDropEffects GetDragAction();
        DataObject GetDataObject();
        void DragEnter(object sender, DragEventArgs e);
        void DragOver(object sender, DragEventArgs e);
        void DragDrop(object sender, DragEventArgs e);
        void DragLeave(object sender, EventArgs e);
    }

    public interface ISortableTreeNode
    {
        ISortableTreeNode Parent { get; }
        bool AreChildsSortable { get; }
        bool AreChildsSorted { get; }
        void SetChildsSorted(bool sorted);
    }

    /// <summary>A node that shows a reference to an element rather than the element where it is owned.</summary>
    public interface IObjectReferenceTreeNode { }

    public class EntityTreeNodeBase : TreeListNode, IEntityTreeNode, IDragableTreeNode, ISortableTreeNode
    {
        /// <summary>The drag data format that carries the dragged element.</summary>
        public const string DraggedElementFormat = "CF_Entity";

        private BaseElement entity;
        private bool childsSorted;
        private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();

        public static ImageList TreeNodeIcons { get; } = CreateIcons();

        public EntityTreeNodeBase(int id, TreeListNodes owner) : base(id, owner) { }

        /// <summary>True below the Package View's root: packages show their groups, groups the elements they list.</summary>
        public bool ShowsPackages { get; set; }

        public BaseElement Entity
        {
            get => entity;
            set
            {
                if (entity != null) entity.PropertyChanged -= Entity_PropertyChanged;
                entity = value;
                Tag = value;
                if (entity == null) return;
                entity.PropertyChanged += Entity_PropertyChanged;
                Refresh();
            }
        }

        public virtual object ContextObject => Entity;
        public string Text => (Entity as INamedEntity)?.Name ?? Entity?.GetType().Name ?? string.Empty;

        /// <summary>The qualified name of the node's element, separated by '\'.</summary>
        public string Path => (Entity as INamedEntity)?.VisibleQualifiedName.FullPath.Replace('/', '\\') ?? Text;


        public bool BlockEditing => Entity == null || Entity.IsDeleted;

        private bool IsFixed => Entity is Project || Entity is ProjectLibrary || Entity == Entity?.Project?.RootPackage;

        public virtual bool CanRename => Entity is NamedEntity && !(Entity is Project) && !Entity.IsDeleted;
        public virtual bool CanDelete => Entity != null && !IsFixed && !Entity.IsDeleted;
        public bool CanCut => CanDelete && !(this is IObjectReferenceTreeNode);
        public bool CanCopy => CanCut;
        public bool CanPaste => IsContainer && ProjectClipboard.HasData;

        private bool IsContainer => Entity is Package || Entity is LibraryFolder || Entity is ProjectLibrary || Entity is SystemValue;

        #region children

        protected virtual IEnumerable<BaseElement> ChildElements
        {
            get
            {
                if (!ShowsPackages) return Entity.Children.Where(child => !(child is CustomAttributes.StringAttribute));
                if (Entity is PackageGroup group) return group.Elements.Where(element => !element.IsDeleted);
                return Entity.Children.Where(child => child is Package || child is PackageGroup);
            }
        }

        /// <summary>Shows the element's name and one child node per child element, in their order.</summary>
        public void Refresh()
        {
            if (Entity == null || TreeList == null) return;
            SetValue(0, Text);
            List<BaseElement> wanted = Entity.IsDeleted || this is IObjectReferenceTreeNode ? new List<BaseElement>() : ChildElements.ToList();
            List<EntityTreeNodeBase> shown = Nodes.OfType<EntityTreeNodeBase>().ToList();
            if (wanted.SequenceEqual(shown.Select(node => node.Entity)))
            {
                foreach (EntityTreeNodeBase node in shown) node.SetValue(0, node.Text);
                return;
            }
            var expanded = new HashSet<BaseElement>(shown.Where(node => node.Expanded).Select(node => node.Entity));
            TreeList.BeginUpdate();
            try
            {
                // A removed node keeps its element (a drag may still hand it on) but no longer follows it.
                foreach (EntityTreeNodeBase node in shown)
                    if (node.entity != null) node.entity.PropertyChanged -= node.Entity_PropertyChanged;
                Nodes.Clear();
                foreach (BaseElement child in wanted)
                {
                    bool reference = ShowsPackages && Entity is PackageGroup;
                    var node = (EntityTreeNodeBase)TreeList.AppendNode(new object[] { (child as INamedEntity)?.Name }, this,
                        (Func<int, TreeListNodes, EntityTreeNodeBase>)((id, owner) => CreateNode(child, id, owner, reference)));
                    node.ShowsPackages = ShowsPackages;
                    node.Entity = child;
                    if (expanded.Contains(child)) node.Expanded = true;
                }
            }
            finally
            {
                TreeList.EndUpdate();
            }
        }

        private static EntityTreeNodeBase CreateNode(BaseElement element, int id, TreeListNodes owner, bool reference)
        {
            if (reference) return new ElementReferenceTreeNode(id, owner);
            Type nodeType = element is NamedEntity ? typeof(NamedEntityTreeNode<>).MakeGenericType(element.GetType()) : typeof(EntityTreeNodeBase);
            return (EntityTreeNodeBase)Activator.CreateInstance(nodeType, id, owner);
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TreeList != null && !TreeList.IsDisposed) Refresh();
        }

        #endregion

        #region label edit

        public void BeforeLabelEdit(object sender, EntityTreeNodeLabelEditEventArgs e) => e.CancelEdit = !CanRename;

        /// <summary>A name the element refuses keeps the editor open and is reported.</summary>
        public void ValidateEditedLabel(object sender, EntityTreeNodeLabelEditEventArgs e)
        {
            var named = Entity as NamedEntity;
            if (named == null || e.Label == named.Name) return;
            ElementCheckResult result = named.TrySetName(e.Label);
            if (!result)
            {
                e.CancelEdit = true;
                result.Message.Submit();
            }
        }

        public void AfterLabelEdit(object sender, EntityTreeNodeLabelEditEventArgs e) => SetValue(0, Text);

        #endregion

        #region commands

        private IBarKeeper BarKeeper => (TreeList?.Tag as IServiceProvider)?.GetService(typeof(IBarKeeper)) as IBarKeeper;

        /// <summary>The node's commands under the names its view looks up: the Project Explorer uses the
        /// Edit commands, the Package View commands named after its tree.</summary>
        private IEnumerable<(string name, string caption, Keys keys, EventHandler handler, bool enabled)> Commands()
        {
            string tree = TreeList?.Name;
            string edit = ShowsPackages ? "{0}GuiCommand_" + tree : "Edit{0}GuiCommand";
            yield return ("RenameGuiCommand_" + tree, "Rename", Keys.F2, Rename, CanRename);
            if (this is IObjectReferenceTreeNode)
                yield return (ShowsPackages ? "RemoveGuiCommand" + tree : "RemoveGuiCommand_" + tree, "Remove", Keys.Delete, InvokeDeleteEventHandler, CanDelete);
            else yield return (string.Format(edit, "Delete"), "Delete", Keys.Delete | Keys.Shift, InvokeDeleteEventHandler, CanDelete);
            yield return (string.Format(edit, "Cut"), "Cut", Keys.X | Keys.Control, Cut, CanCut);
            yield return (string.Format(edit, "Copy"), "Copy", Keys.C | Keys.Control, Copy, CanCopy);
            yield return (string.Format(edit, "Paste"), "Paste", Keys.V | Keys.Control, Paste, CanPaste);
            yield return ("PropertiesGuiCommand", "Properties", Keys.Return | Keys.Alt, ShowProperties, Entity != null);
        }

        private IGuiCommand Command(string name, string caption, Keys keys) =>
            BarKeeper?.GuiCommands.CreateOrGetContextCommand(name, caption, caption, caption, 23, null, keys);

        public void ConnectGuiCommands(object contextObject)
        {
            foreach (var (name, caption, keys, handler, enabled) in Commands())
            {
                IGuiCommand command = Command(name, caption, keys);
                if (command == null) continue;
                if (handlers.TryGetValue(name, out EventHandler old)) command.PrimaryEventHandler -= old;
                handlers[name] = handler;
                command.PrimaryEventHandler += handler;
                command.Enabled = enabled;
            }
        }

        public void DisconnectGuiCommands(object contextObject)
        {
            foreach (var (name, caption, keys, _, _) in Commands())
            {
                IGuiCommand command = Command(name, caption, keys);
                if (command != null && handlers.TryGetValue(name, out EventHandler handler)) command.PrimaryEventHandler -= handler;
            }
            handlers.Clear();
        }

        public void OnModifyContextMenu(object sender, IContextMenuItems contextMenuItems, object context)
        {
            ConnectGuiCommands(context);
            int order = 800000;
            foreach (var (name, caption, keys, _, _) in Commands())
                contextMenuItems.CreateOrGetStandardMenuItem(name.Replace("GuiCommand", "MenuItem"), order += 10000, Command(name, caption, keys));
        }

        /// <summary>Properties is the default command of every element node.</summary>
        public void OnGetDefaultGuiCommand(object sender, IDefaultGuiCommands defaultGuiCommands, object context)
        {
            if (Entity != null) defaultGuiCommands.Add(Command("PropertiesGuiCommand", "Properties", Keys.Return | Keys.Alt));
        }

        public void DoubleClick(object sender, EventArgs e) => ShowProperties(sender, e);

        public void ToggleClick(object sender, EventArgs e) { }

        public void ContextMenuStripOpening(object sender, CancelEventArgs e) { }

        public void ContextMenuStripClosing(object sender, ToolStripDropDownClosingEventArgs e) { }

        private void Rename(object sender, EventArgs e)
        {
            if (TreeList == null || !CanRename) return;
            TreeList.SetFocusedNode(this);
            TreeList.OptionsBehavior.Editable = true;
            TreeList.ShowEditor();
        }

        /// <summary>Deletes the element; a reference node takes the element out of its package group.</summary>
        public void InvokeDeleteEventHandler(object sender, EventArgs e)
        {
            if (!CanDelete) return;
            if (this is IObjectReferenceTreeNode && ParentNode is EntityTreeNodeBase parent && parent.Entity is PackageGroup group)
            {
                if (group.CheckRemoveElementFromPackageGroup((IPackageElement)Entity)) group.RemoveElementFromPackageGroup((IPackageElement)Entity);
            }
            else Entity.Delete();
        }

        private void Cut(object sender, EventArgs e)
        {
            if (!CanCut) return;
            ProjectClipboard.SetClipboardDataFromCut(new List<IBaseElement> { (IBaseElement)Entity.DeepCopy() });
            Entity.Delete();
        }

        private void Copy(object sender, EventArgs e)
        {
            if (CanCopy) ProjectClipboard.SetClipboardDataFromCopy(new List<IBaseElement> { (IBaseElement)Entity.DeepCopy() });
        }

        /// <summary>Pastes copies of the clipboard's elements into this node's element, with free names.</summary>
        private void Paste(object sender, EventArgs e)
        {
            if (!CanPaste) return;
            foreach (BaseElement copy in ProjectClipboard.GetClipboardData().OfType<BaseElement>().Select(element => element.DeepCopy()))
            {
                if (copy is NamedEntity named) named.Name = Namespace.CreateNewDefaultName(Entity, named.Name, named.Name);
                copy.TrySetOwner(Entity);
            }
            Expanded = true;
        }

        private void ShowProperties(object sender, EventArgs e)
        {
            var dialogManager = (TreeList?.Tag as IServiceProvider)?.GetService(typeof(IDialogManager)) as IDialogManager;
            var selection = new List<object> { Entity };
            if (Entity != null && dialogManager != null && dialogManager.ExistsDialog(selection)) dialogManager.ShowDialog(selection);
        }

        #endregion

        #region drag and drop

        public DragDropEffects GetDragAction() => CanCut ? DragDropEffects.Move | DragDropEffects.Link : DragDropEffects.None;

        public DataObject GetDataObject() => new DataObject(DraggedElementFormat, Entity);

        private bool Accepts(BaseElement dragged)
        {
            if (dragged == null || dragged == Entity) return false;
            if (Entity is PackageGroup group) return group.CheckAddElementToPackageGroup(dragged);
            if (!IsContainer || ShowsPackages) return false;
            for (BaseElement up = Entity; up != null; up = up.Owner) if (up == dragged) return false;
            return true;
        }

        private static BaseElement Dragged(DragEventArgs e) => e.Data.GetData(DraggedElementFormat) as BaseElement;

        public void DragEnter(object sender, DragEventArgs e) => DragOver(sender, e);

        public void DragOver(object sender, DragEventArgs e) =>
            e.Effect = Accepts(Dragged(e)) ? (Entity is PackageGroup ? DragDropEffects.Link : DragDropEffects.Move) & e.AllowedEffect : DragDropEffects.None;

        /// <summary>Adds the element to a package group, or moves it under this node's element.</summary>
        public void DragDrop(object sender, DragEventArgs e)
        {
            BaseElement dragged = Dragged(e);
            if (!Accepts(dragged)) return;
            if (Entity is PackageGroup group) group.AddElementToPackageGroup(dragged);
            else dragged.TrySetOwner(Entity);
            Expanded = true;
        }

        public void DragLeave(object sender, EventArgs e) { }

        #endregion

        #region sorting

        public ISortableTreeNode Parent => ParentNode as ISortableTreeNode;
        public bool AreChildsSortable => Entity != null && !(this is IObjectReferenceTreeNode) && ChildElements.Count() > 1;
        public bool AreChildsSorted => childsSorted;

        public void SetChildsSorted(bool sorted)
        {
            childsSorted = sorted;
            if (!sorted || Entity == null) return;
            if (ShowsPackages && Entity is PackageGroup group) group.SortElements();
            else Entity.SortChildren();
        }

        public void MoveUp() => Move(-1);
        public void MoveDown() => Move(1);

        private void Move(int step)
        {
            if (Entity?.Owner == null) return;
            int index = Entity.Owner.Children.IndexOf(Entity);
            Entity.MoveTo(index + step);
            TreeList?.SetFocusedNode(ParentNode?.Nodes.OfType<EntityTreeNodeBase>().FirstOrDefault(node => node.Entity == Entity));
        }

        #endregion

        private static ImageList CreateIcons()
        {
            var icons = new ImageList { ImageSize = new Size(16, 16) };
            icons.Images.Add(new Bitmap(16, 16));
            return icons;
        }
    }

    /// <summary>A package group's entry for an element that the group lists.</summary>
    public class ElementReferenceTreeNode : EntityTreeNodeBase, IObjectReferenceTreeNode
    {
        public ElementReferenceTreeNode(int id, TreeListNodes owner) : base(id, owner) { }

        /// <summary>Marks the element as an entry of a group ("CF_FromPackageGroup").</summary>
        public override object ContextObject => new DataObject("CF_FromPackageGroup", Entity);
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes
{
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    public class NamedEntityTreeNode<T> : EntityTreeNodeBase where T : NamedEntity
    {
        public NamedEntityTreeNode(int id, TreeListNodes owner) : base(id, owner) { }
    }
}

namespace torneTec.SystemDesk.Entities.Projects.TreeNodes
{
    using torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes;

    public class ProjectTreeNode : NamedEntityTreeNode<Project>
    {
        public ProjectTreeNode(int id, TreeListNodes owner) : base(id, owner) { }
    }
}

namespace torneTec.SystemDesk.Entities.PackageView.TreeNodes
{
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;
    using torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes;

    /// <summary>The Package View's root: a package with its package groups and what they list.</summary>
    public class PackageTreeNode : NamedEntityTreeNode<Package>
    {
        public PackageTreeNode(int id, TreeListNodes owner) : base(id, owner) => ShowsPackages = true;
    }
}

namespace torneTec.SystemDesk.Entities.Projects.Clipboard
{
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    /// <summary>Keeps the deep copies that Cut and Copy made, for Paste.</summary>
    public static class ProjectClipboard
    {
        private static List<IBaseElement> data = new List<IBaseElement>();

        public static bool HasData => data.Count > 0;

        public static IList<IBaseElement> GetClipboardData() => data.ToList();

        public static void SetClipboardDataFromCut(List<IBaseElement> elements)
        {
            data = elements.ToList();
        }

        public static void SetClipboardDataFromCopy(List<IBaseElement> elements)
        {
            data = elements.ToList();
        }

        public static void ClearClipboardData() => data.Clear();
    }
}

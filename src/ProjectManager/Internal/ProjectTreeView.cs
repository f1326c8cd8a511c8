/*
 * Runs the Project Explorer, a tree list in a window docked to the left. It sends the tree's
 * events for selection, label editing, drag and drop, clicks and expanding on to the entity tree
 * nodes, and keeps the property inspector in step with the selection. The host sets the Rp*
 * services and TreeNodesServiceProvider and then calls EmbeddTreeView, because that call copies
 * them into the control and the window. CreateMenuAndToolbar and RegisterContextMenuHandler fill
 * static GUI command fields that later handlers read. Context-menu commands are connected either
 * by the focused node or, for a multiple selection, by this class. lastConnectedNode and the
 * delete, remove, cut and copy fields record which set is live so it can be disconnected again.
 * AddProject and RemoveProject attach and detach the project's events, its root node and its
 * package-view entry.
 */
namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using torneTec.SystemDesk.Components;
    using torneTec.SystemDesk.Components.Internal.ExtendedTree;
    using torneTec.SystemDesk.Components.Internal.FindUsagesResultView;
    using torneTec.SystemDesk.Components.Pool;
    using torneTec.SystemDesk.Components.ProjectManager.Internal.TreeViewControl;
    using torneTec.SystemDesk.Components.ProjectManager.Messages;
    using torneTec.SystemDesk.Core;
    using torneTec.SystemDesk.Core.Messages;
    using torneTec.SystemDesk.Entities;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;
    using torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes;
    using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
    using torneTec.SystemDesk.Entities.PackageView.TreeNodes;
    using torneTec.SystemDesk.Entities.Projects;
    using torneTec.SystemDesk.Entities.Projects.Clipboard;
    using torneTec.SystemDesk.Entities.Projects.TreeNodes;
    using torneTec.SystemDesk.Entities.SoftwareSystems;
    using torneTec.SystemDesk.Entities.Systems;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Implements ISupportContextMenu so that the tree, through ContextMenuImplementer set in
    /// EmbeddTreeView, asks this object for context menus and default commands. That is why
    /// OnModifyContextMenu and OnGetDefaultGuiCommand can receive either a single context object or
    /// a BaseElement array for a multiple selection.
    /// </summary>
    internal class ProjectTreeView : IProjectTreeView, ISupportContextMenu
    {
        /// <summary>
        /// Write-only. EmbeddTreeView stores it in TreeView.Tag at that moment, so a value set
        /// after embedding never reaches the tree.
        /// </summary>
        private MultiPort treeNodesServiceProvider = null;

        private IPoolProject rpPool = null;

        private IBarKeeper rpBarKeeper = null;

        private IPreference rpPreferenceManager = null;

        private IDialogManager rpDialogManager = null;

        private IPropertyInspector rpPropertyInspector;

        private ISimulatorControl rpSimulatorControl;

        /// <summary>
        /// Drag-hover timer with a 2000 ms interval. ProjectTreeView_DragOver starts it while the
        /// cursor rests on a collapsed node, and Timer_Tick expands that node once.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// True between a project's UpdateStarted and UpdateEnded events. While it is set,
        /// ProjectTreeView_AfterSelect raises no selection event, so a bulk tree rebuild does not
        /// fire one event per focused node.
        /// </summary>
        private bool treeViewIsUpdating = false;

        /// <summary>
        /// The node under the cursor during the current drag, or null. It lets DragOver tell a node
        /// change, which sends DragLeave to the old node and DragEnter to the new one, apart from
        /// continued hovering, which sends DragOver. DragEnter, DragDrop, DragLeave and
        /// RemoveProject reset it to null.
        /// </summary>
        private TreeListNode dragOverTreeNode;

        /// <summary>
        /// The single node whose own GUI commands are currently connected.
        /// UpdateGuiCommandsOfContextMenus, the deactivate handler and RemoveProject use it to call
        /// DisconnectGuiCommands on exactly that node before another set is connected.
        /// </summary>
        private IEntityTreeNode lastConnectedNode;

        private OpenProjectsManager openProjectsManager;

        private torneTec.SystemDesk.Components.Internal.RecoveringManager recoveringManager;

        private ProjectTreeViewControl projectTreeViewControl;

        private PackageView packageViewReference;

        /// <summary>
        /// Backing delegate for the public EntitySelectionChanged event.
        /// ProjectTreeView_AfterSelect checks it for null so that it builds no event arguments when
        /// nobody listens.
        /// </summary>
        private event EntitySelectionChangedEventHandler entitySelectionChanged;

        private IWindow projectExplorer;

        /// <summary>
        /// The static command fields are filled by CreateMenuAndToolbar and
        /// RegisterContextMenuHandler. They stay null until those calls run, so handlers that use
        /// them, such as the project state handler and the static context-menu callbacks, depend on
        /// that order.
        /// </summary>
        internal static IGuiCommand fileNewProjectGuiCommand;

        internal static IGuiCommand fileOpenProjectGuiCommand;

        internal static IGuiCommand fileCloseProjectGuiCommand;

        internal static IGuiCommand fileSaveProjectGuiCommand;

        internal static IGuiCommand fileSaveProjectAsGuiCommand;

        internal static IGuiCommand updateAllSystemsGuiCommand;

        internal static IGuiCommand findUsagesGuiCommand;

        /// <summary>
        /// These four commands serve only a multiple selection. ConnectGuiCommands creates them
        /// lazily and DisconnectGuiCommands sets them back to null, so a null field means the
        /// command is not currently wired to this view.
        /// </summary>
        private IGuiCommand deleteGuiCommand;

        private IGuiCommand removeGuiCommand;

        private IGuiCommand cutGuiCommand;

        private IGuiCommand copyGuiCommand;

        /// <summary>
        /// Grows by one for each Find Usages result window, so every window gets a distinct name
        /// such as FindUsagesResultViewWindow_1, then FindUsagesResultViewWindow_2.
        /// </summary>
        private int windowCounter;

        /// <summary>
        /// The project last passed to AddProject. Synchronize-all, the window caption, the
        /// recent-project list and the property-change handler all read it, and RemoveProject sets
        /// it back to null.
        /// </summary>
        private Project helpProject;

        private ProjectTreeNode projectTreeNode;

        /// <summary>
        /// Must be set before EmbeddTreeView, which reads the field once.
        /// </summary>
        public MultiPort TreeNodesServiceProvider
        {
            set
            {
                this.treeNodesServiceProvider = value;
            }
        }

        public IPoolProject RpPool
        {
            get
            {
                return this.rpPool;
            }

            set
            {
                this.rpPool = value;
            }
        }

        public IBarKeeper RpBarKeeper
        {
            get
            {
                return this.rpBarKeeper;
            }

            set
            {
                this.rpBarKeeper = value;
            }
        }

        public IPreference RpPreferenceManager
        {
            get
            {
                return this.rpPreferenceManager;
            }

            set
            {
                this.rpPreferenceManager = value;
            }
        }

        public IDialogManager RpDialogManager
        {
            get
            {
                return this.rpDialogManager;
            }

            set
            {
                this.rpDialogManager = value;
            }
        }

        public IPropertyInspector RpPropertyInspector
        {
            get
            {
                return this.rpPropertyInspector;
            }

            set
            {
                this.rpPropertyInspector = value;
            }
        }

        public ISimulatorControl RpSimulatorControl
        {
            get
            {
                return this.rpSimulatorControl;
            }

            set
            {
                this.rpSimulatorControl = value;
            }
        }

        internal OpenProjectsManager OpenProjectsManager
        {
            get
            {
                return this.openProjectsManager;
            }

            set
            {
                this.openProjectsManager = value;
            }
        }

        internal torneTec.SystemDesk.Components.Internal.RecoveringManager RecoveringManager
        {
            get
            {
                return this.recoveringManager;
            }

            set
            {
                this.recoveringManager = value;
            }
        }

        #region General methods

        #region EntitySelectionChanged methods

        /// <summary>
        /// The setter keeps the value only if it is a concrete PackageView, so any other
        /// IPackageView implementation is stored as null. AddProject, RemoveProject and
        /// SelectPackageGroupReferenceInPackageView then call it without a null check.
        /// </summary>
        public IPackageView PackageViewReference
        {
            get
            {
                return this.packageViewReference;
            }

            set
            {
                this.packageViewReference = value as PackageView;
            }
        }

        #endregion

        /// <summary>
        /// Only prepares the drag-expand timer. The tree control itself is not created until
        /// EmbeddTreeView, so members that touch projectTreeViewControl must not run before that
        /// call.
        /// </summary>
        public ProjectTreeView()
        {
            this.dragOverTreeNode = null;

            this.timer = new Timer();
            this.timer.Interval = 2000;
            this.timer.Tick += new EventHandler(this.Timer_Tick);
        }

        #endregion

        #region GUI

        /// <summary>
        /// Fires once per start, because the timer is stopped first. It expands the node still
        /// recorded as hovered, and only if that node is collapsed.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.timer.Stop();
            if ((this.dragOverTreeNode != null) && (this.dragOverTreeNode.Expanded == false))
            {
                this.dragOverTreeNode.Expanded = true;
            }
        }

        /// <summary>
        /// Builds the tree control and wires every tree event to this class. It then creates the
        /// Project Explorer window through the bar keeper and puts the control in it. RpBarKeeper,
        /// RpPool and TreeNodesServiceProvider are read here, so they must be set beforehand.
        /// </summary>
        public void EmbeddTreeView()
        {
            // create and embed the tree
            this.projectTreeViewControl = new ProjectTreeViewControl();
            this.projectTreeViewControl.TreeView.Name = "ProjectTreeView";
            // Makes the tree call back into this object's ISupportContextMenu members when it
            // builds context menus.
            this.projectTreeViewControl.TreeView.ContextMenuImplementer = this;
            this.projectTreeViewControl.ProjectTreeView = this;
            this.projectTreeViewControl.BarKeeperConnection = this.rpBarKeeper;
            this.projectTreeViewControl.PoolConnection = this.rpPool;
            this.projectTreeViewControl.TreeView.AllowDrop = true;
            // Nodes can reach the shared service provider through their tree list's Tag.
            this.projectTreeViewControl.TreeView.Tag = this.treeNodesServiceProvider;

            this.projectTreeViewControl.TreeView.AfterFocusNode += new NodeEventHandler(this.ProjectTreeView_AfterSelect);
            this.projectTreeViewControl.TreeView.SelectionChanged += new EventHandler(this.TreeView_SelectionChanged);

            this.projectTreeViewControl.TreeView.ShowingEditor += new CancelEventHandler(this.ProjectTreeView_BeforeLabelEdit);
            this.projectTreeViewControl.TreeView.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.ProjectTreeView_ValidateLabelEdit);
            this.projectTreeViewControl.TreeView.HiddenEditor += new EventHandler(this.TreeView_HiddenEditor);

            this.projectTreeViewControl.TreeView.BeforeDragNode += new BeforeDragNodeEventHandler(this.ProjectTreeView_BeforeDragNode);
            this.projectTreeViewControl.TreeView.DragOver += new DragEventHandler(this.ProjectTreeView_DragOver);
            this.projectTreeViewControl.TreeView.DragEnter += new DragEventHandler(this.ProjectTreeView_DragEnter);
            this.projectTreeViewControl.TreeView.DragDrop += new DragEventHandler(this.ProjectTreeView_DragDrop);
            this.projectTreeViewControl.TreeView.DragLeave += new EventHandler(this.ProjectTreeView_DragLeave);

            this.projectTreeViewControl.TreeView.MouseDoubleClick += new MouseEventHandler(this.ProjectTreeView_NodeMouseDoubleClick);

            this.projectTreeViewControl.TreeView.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.ProjectTreeView_BeforeExpand);
            this.projectTreeViewControl.TreeView.MouseClick += new MouseEventHandler(this.ProjectTreeView_NodeMouseClick);

            // Entering the tree clears the property inspector, and the next SelectionChanged fills
            // it again.
            this.projectTreeViewControl.TreeView.Enter += new EventHandler(this.TreeView_Enter);
            // Nodes appended with a factory delegate as their tag are built by
            // TreeView_CreateCustomNode; AddProject's root node is made this way.
            this.projectTreeViewControl.TreeView.CreateCustomNode += new CreateCustomNodeEventHandler(this.TreeView_CreateCustomNode);

            this.projectTreeViewControl.TreeView.InvalidValueException += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.TreeView_InvalidValueException);

            // embedd the panel
            this.projectExplorer = this.rpBarKeeper.Windows.Create("Project Explorer", Properties.Resources.ProjectExplorerTitle, DockingState.Left, true);
            this.projectExplorer.WindowIcon = Properties.Resources.ProjectExplorerControlbarIcon;
            this.projectExplorer.Content.Controls.Add(this.projectTreeViewControl);
            // Focus entering or leaving the control connects or disconnects the context-menu
            // commands. This keeps their shortcuts active only while the explorer has focus.
            this.projectTreeViewControl.Enter += new EventHandler(this.ProjectExplorerWindow_Activate);
            this.projectTreeViewControl.Leave += new EventHandler(this.projectExplorer_Deactivate);
            this.projectTreeViewControl.ProjectBarKeeperWindow = this.projectExplorer;
        }

        /// <summary>
        /// An edited label that fails validation, because ProjectTreeView_ValidateLabelEdit set
        /// e.Valid to false, is handled in Ignore mode instead of the tree's default error
        /// handling.
        /// </summary>
        private void TreeView_InvalidValueException(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.Ignore;
        }

        /// <summary>
        /// The tag passed to AppendNode arrives here as e.Tag. It must be a delegate that takes a
        /// node id and an owner collection and returns an EntityTreeNodeBase. DynamicInvoke calls
        /// it with the tree's id and owner, so the tree holds the custom node type, for example the
        /// ProjectTreeNode factory in AddProject. A tag of any other kind makes the cast throw.
        /// </summary>
        private void TreeView_CreateCustomNode(object sender, CreateCustomNodeEventArgs e)
        {
            e.Node = (EntityTreeNodeBase)((Delegate)e.Tag).DynamicInvoke(e.NodeID, e.Owner);
        }

        /// <summary>
        /// Keeps commands, the move buttons and the inspector in step with the selection. With two
        /// or more nodes, passing null makes UpdateGuiCommandsOfContextMenus drop any node-level
        /// commands and connect this class's multi-selection commands. The move buttons then follow
        /// the first selected node. With nothing selected, only the inspector is refreshed, and it
        /// receives an empty set.
        /// </summary>
        private void TreeView_SelectionChanged(object sender, EventArgs e)
        {
            // special treatment for multiple selection
            if (this.projectTreeViewControl.TreeView.Selection.Count > 1)
            {
                this.UpdateGuiCommandsOfContextMenus(null);
                this.UpdateMoveUpDownButtons(this.projectTreeViewControl.TreeView.Selection[0] as EntityTreeNodeBase);
            }

            // the last selected node may have changed
            else if (this.projectTreeViewControl.TreeView.Selection.Count == 1)
            {
                var node = this.projectTreeViewControl.TreeView.Selection[0] as EntityTreeNodeBase;
                this.UpdateGuiCommandsOfContextMenus(node);
                this.UpdateMoveUpDownButtons(node);
            }

            // always update the property inspector!
            this.UpdatePropertyInspector();
        }

        // clear the property inspector till something is selected
        private void TreeView_Enter(object sender, EventArgs e)
        {
            this.UpdatePropertyInspector(null);
        }

        /// <summary>
        /// Lets the focused entity node accept or reject the typed label. If the node sets
        /// CancelEdit, e.Valid becomes false and the editor rejects the value. Otherwise the
        /// inspector is refreshed so it shows the changed name.
        /// </summary>
        private void ProjectTreeView_ValidateLabelEdit(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            EntityTreeNodeBase selectedNode = this.projectTreeViewControl.TreeView.FocusedNode as EntityTreeNodeBase;
            if (selectedNode != null)
            {
                EntityTreeNodeLabelEditEventArgs labelEditEvent = new EntityTreeNodeLabelEditEventArgs(selectedNode, e.Value as string);

                // remove event handler to prevent recursion
                this.projectTreeViewControl.TreeView.ValidatingEditor -= new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.ProjectTreeView_ValidateLabelEdit);

                //raise the event port for derived classes
                selectedNode.ValidateEditedLabel(sender, labelEditEvent);

                // reactivate event handler
                this.projectTreeViewControl.TreeView.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.ProjectTreeView_ValidateLabelEdit);

                if (labelEditEvent.CancelEdit)
                {
                    e.Valid = false;
                    return;
                }

                // update the property inspector so it shows updated data!
                this.UpdatePropertyInspector();
            }
        }

        /// <summary>
        /// The focused node decides whether its label may be edited, and its CancelEdit becomes the
        /// tree's Cancel. When editing is allowed, the deactivate handler removes the connected
        /// commands and their Shift+Delete, Delete, Ctrl+X and Ctrl+C shortcuts, so keys typed into
        /// the editor do not act on entities. TreeView_HiddenEditor connects them again.
        /// </summary>
        private void ProjectTreeView_BeforeLabelEdit(object sender, CancelEventArgs e)
        {
            EntityTreeNodeBase selectedNode = this.projectTreeViewControl.TreeView.FocusedNode as EntityTreeNodeBase;
            if (selectedNode != null)
            {
                EntityTreeNodeLabelEditEventArgs labelEditEvent = new EntityTreeNodeLabelEditEventArgs(selectedNode);
                selectedNode.BeforeLabelEdit(sender, labelEditEvent);

                e.Cancel = labelEditEvent.CancelEdit;

                // workaround to remove the focus of the Project Explorer window
                if (e.Cancel == false)
                {
                    this.projectExplorer_Deactivate(sender, e);
                }
            }
        }

        /// <summary>
        /// Runs when the editor closes, whether or not the value was kept. It passes the node's
        /// current Text to AfterLabelEdit, but only if the node is still in a tree list, which
        /// guards against a node removed during the edit. It then reconnects the commands that
        /// ProjectTreeView_BeforeLabelEdit disconnected.
        /// </summary>
        private void TreeView_HiddenEditor(object sender, EventArgs e)
        {
            EntityTreeNodeBase selectedNode = this.projectTreeViewControl.TreeView.FocusedNode as EntityTreeNodeBase;
            if (selectedNode != null && selectedNode.TreeList != null)
            {
                EntityTreeNodeLabelEditEventArgs labelEditEvent = new EntityTreeNodeLabelEditEventArgs(selectedNode, selectedNode.Text);

                //raise the event port for derived classes
                selectedNode.AfterLabelEdit(sender, labelEditEvent);
            }

            // workaround to remove the focus of the Project Explorer window
            this.ProjectExplorerWindow_Activate(sender, e);
        }

        /// <summary>
        /// Turns a node focus change into an EntitySelectionChanged event carrying the node's Tag
        /// as a BaseElement. If the tag is missing or of another type, the event carries null.
        /// Nothing is raised while a project update is running.
        /// </summary>
        private void ProjectTreeView_AfterSelect(object sender, NodeEventArgs e)
        {
            if (e.Node != null && !this.treeViewIsUpdating)
            {
                // avoid calling special code if no handler exists
                if (this.entitySelectionChanged == null)
                {
                    return;
                }

                EntitySelectionChangedEventArgs args;
                if ((e.Node == null) || (e.Node.Tag == null))
                {
                    args = new EntitySelectionChangedEventArgs(null);
                }
                else
                {
                    args = new EntitySelectionChangedEventArgs(e.Node.Tag as BaseElement);
                }

                // raise the event port for derived classes
                this.entitySelectionChanged(sender, args);
            }
        }

        /// <summary>
        /// Scrolls the tree while dragging near its edges. point is the cursor's distance from the
        /// bottom edge. In the lower half the next visible node is revealed, in the upper half the
        /// previous one. For example, with Height 200, pt.Y 180 gives 20 and scrolls down, and pt.Y
        /// 30 gives 170 and scrolls up. Values of exactly 0, 100 or 200 do nothing.
        /// </summary>
        private static void MakeNextNodeVisible(ExtendedTreeList senderTreeView, TreeListNode treeNode, Point pt)
        {
            int point = senderTreeView.Height - pt.Y;
            if (point > 0 && point < senderTreeView.Height / 2)
            {
                if (treeNode != null && treeNode.NextVisibleNode != null)
                {
                    senderTreeView.MakeNodeVisible(treeNode.NextVisibleNode);
                }
            }
            else
            {
                if (point > senderTreeView.Height / 2 && point < senderTreeView.Height)
                {
                    if (treeNode != null && treeNode.PrevVisibleNode != null)
                    {
                        senderTreeView.MakeNodeVisible(treeNode.PrevVisibleNode);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the tree's built-in node drag with an OLE drag of the node's own data object.
        /// e.CanDrag is always set to false so the tree does not start its own drag. Nodes that are
        /// not draggable, or that return DragDropEffects.None, start no drag at all.
        /// </summary>
        private void ProjectTreeView_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
        {
            ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
            IDragableTreeNode dragableNode = e.Node as IDragableTreeNode;
            if (dragableNode != null && senderTreeView != null)
            {
                DragDropEffects effect = dragableNode.GetDragAction();
                if (effect != DragDropEffects.None)
                {
                    // the data to drag
                    DataObject dataObject = dragableNode.GetDataObject();

                    // With multi-select on, the data object also carries every selected tree node
                    // and their entities under two resource-named formats. Drop targets read these
                    // through CallDragHandlingOnNode. An entry in the entity array is null where a
                    // node's Tag is not an IBaseElement.
                    if (senderTreeView.OptionsSelection.MultiSelect)
                    {
                        // add other dragged entity tree nodes
                        dataObject.SetData(Properties.Resources.DraggedTreeNodes, senderTreeView.Selection.Cast<EntityTreeNodeBase>().ToArray());

                        // add other dragged entities
                        var selectionCounter = senderTreeView.Selection.Count;
                        var draggedEntities = new IBaseElement[selectionCounter];
                        for (var i = 0; i < selectionCounter; i++)
                        {
                            draggedEntities[i] = senderTreeView.Selection[i].Tag as IBaseElement;
                        }
                        dataObject.SetData(Properties.Resources.DraggedEntities, draggedEntities);
                    }

                    // start drag operation
                    this.projectTreeViewControl.TreeView.DoDragDrop(dataObject, effect);
                }
            }
            e.CanDrag = false;
        }

        /// <summary>
        /// Sends one drag callback (enter, over or drop) to the target node. With multi-select on
        /// and dragged tree nodes present, the target is called once per dragged node, with a fresh
        /// DragEventArgs holding that node's data object and allowed effect. With breakOnFail,
        /// e.Effect takes each call's result and the loop stops at the first None. All nodes must
        /// be accepted, and the last one's effect wins. A null or non-draggable target is ignored.
        /// </summary>
        private static void CallDragHandlingOnNode(
            TreeListNode treeNode,
            Action<IDragableTreeNode, object, DragEventArgs> dragMethod,
            ExtendedTreeList senderTreeView,
            DragEventArgs e,
            Boolean breakOnFail = true)
        {
            var targetNode = treeNode as IDragableTreeNode;
            if (null != targetNode)
            {
                if (senderTreeView.OptionsSelection.MultiSelect)
                {
                    if (e.Data.GetDataPresent(Properties.Resources.DraggedTreeNodes))
                    {
                        var draggedTreeNodes = (EntityTreeNodeBase[])e.Data.GetData(Properties.Resources.DraggedTreeNodes);
                        foreach (var draggedNode in draggedTreeNodes)
                        {
                            var newDragEventArgs = new DragEventArgs(draggedNode.GetDataObject(), 
                                                                     e.KeyState, 
                                                                     e.X, 
                                                                     e.Y, 
                                                                     draggedNode.GetDragAction(), 
                                                                     e.Effect);
                            dragMethod(targetNode, senderTreeView, newDragEventArgs);

                            // drop/dragOver/dragEnter breaks on the first failure!
                            if (breakOnFail)
                            {
                                e.Effect = newDragEventArgs.Effect;
                                if (e.Effect == DragDropEffects.None)
                                {
                                    return;
                                }
                            }
                        }
                    }

                    // RCP-3288 - SystemDesk_CF_SystemDesk_VariableBrowser-data currently can't be dragged on multi-select but should be dropped!
                    else if (e.Data.GetDataPresent("CF_SystemDesk_VariableBrowser"))
                    {
                        dragMethod(targetNode, senderTreeView, e);
                    }
                }

                // single node drag
                else
                {
                    dragMethod(targetNode, senderTreeView, e);
                }
            }
        }

        /// <summary>
        /// Hit-tests the cursor and tells node callbacks apart from each other. Moving onto a new
        /// node sends DragLeave to the old node, DragEnter to the new one, and stops the expand
        /// timer. Staying on the same node sends DragOver and starts the timer if the node is
        /// collapsed. A point with no node behind it sends DragLeave and forgets the node.
        /// Exceptions are reported as an error message and then rethrown.
        /// </summary>
        private void ProjectTreeView_DragOver(object sender, DragEventArgs e)
        {
            ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
            if (null != senderTreeView)
            {
                try
                {
                    Point pt = senderTreeView.PointToClient(new Point(e.X, e.Y));
                    TreeListNode node = senderTreeView.GetNodeAt(pt);

                    if (null == node)
                    {
                        // no node under cursor(any longer), throw DragLeave and reset dragover node to null
                        TryToCallNodeDragLeave(sender, e, this.dragOverTreeNode);
                        this.dragOverTreeNode = null;
                        return;
                    }

                    MakeNextNodeVisible(senderTreeView, node, pt);

                    if (!ReferenceEquals(this.dragOverTreeNode, node))
                    {
                        TryToCallNodeDragLeave(sender, e, this.dragOverTreeNode);

                        // call only on single or first node from multiselection action
                        CallDragHandlingOnNode(node,
                                               (targetNode, dragSender, dragEvents) => targetNode.DragEnter(dragSender, dragEvents),
                                               senderTreeView,
                                               e);

                        // reset item expand timer
                        if (this.timer.Enabled)
                        {
                            this.timer.Stop();
                        }
                    }
                    else
                    {
                        // call only on single or first node from multiselection action
                        CallDragHandlingOnNode(node,
                                               (dragNode, dragSender, dragEvents) => dragNode.DragOver(dragSender, dragEvents),
                                               senderTreeView,
                                               e);

                        // if its not expanded and the user didn't leave mouse for 2s then (re-)start item-expand timer
                        if ((node.Expanded == false) && (this.timer.Enabled == false))
                        {
                            this.timer.Start();
                        }
                    }

                    this.dragOverTreeNode = node;
                }
                catch (Exception exception)
                {
                    var errorMessage = "Exception during DragOver: ";
                    errorMessage = errorMessage + "-> dragged Data: " + e.Data.ToString();
                    errorMessage = errorMessage + "-> exception: " + exception.ToString();
                    var projectManagerException = new ErrorMessage(DialogFormat.OK, errorMessage);
                    projectManagerException.ModuleName = "ProjectManager";
                    projectManagerException.Submit();
                    throw;
                }
            }
        }

        /// <summary>
        /// Clears any node left from an earlier drag and gives DragEnter to the node under the
        /// cursor, if there is one. The node is recorded, even null, so the first DragOver on the
        /// same node goes straight to DragOver instead of a second DragEnter.
        /// </summary>
        private void ProjectTreeView_DragEnter(object sender, DragEventArgs e)
        {
            this.dragOverTreeNode = null;
            ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
            if (senderTreeView != null)
            {
                try
                {
                    Point pt = senderTreeView.PointToClient(new Point(e.X, e.Y));
                    TreeListNode node = senderTreeView.GetNodeAt(pt);

                    if (null != node)
                    {
                        // call only on single or first node from multiselection action
                        CallDragHandlingOnNode(node,
                                               (dragNode, dragSender, dragEvents) => dragNode.DragEnter(dragSender, dragEvents),
                                               senderTreeView,
                                               e);
                    }

                    this.dragOverTreeNode = node;
                }
                catch (Exception exception)
                {
                    string errorMessage = "Exception during DragEnter: ";
                    errorMessage = errorMessage + "-> dragged Data: " + e.Data.ToString();
                    errorMessage = errorMessage + "-> exception: " + exception.ToString();
                    new ErrorMessage(DialogFormat.OK, errorMessage) { ModuleName = "ProjectManager" }.Submit();
                    throw;
                }
            }
        }

        /// <summary>
        /// Delivers the drop with breakOnFail off, so in a multi-node drop every dragged node is
        /// offered to the target even after one is refused. A drop on empty space reaches no node.
        /// Afterwards the hover state is cleared and e.Effect is set to None.
        /// </summary>
        private void ProjectTreeView_DragDrop(object sender, DragEventArgs e)
        {
            ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
            if (senderTreeView != null)
            {
                try
                {
                    Point pt = senderTreeView.PointToClient(new Point(e.X, e.Y));
                    TreeListNode node = senderTreeView.GetNodeAt(pt);

                    // call only on single or first node from multiselection action
                    CallDragHandlingOnNode(node,
                                           (dragNode, dragSender, dragEvents) => dragNode.DragDrop(dragSender, dragEvents),
                                           senderTreeView,
                                           e,
                                           breakOnFail: false);
                }
                catch (Exception exception)
                {
                    string errorMessage = "Exception during DragDrop: ";
                    errorMessage = errorMessage + "-> dragged Data: " + e.Data.ToString();
                    errorMessage = errorMessage + "-> exception: " + exception.ToString();
                    new ErrorMessage(DialogFormat.OK, errorMessage) { ModuleName = "ProjectManager" }.Submit();
                    throw;
                }
            }
            this.dragOverTreeNode = null;
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Tells the last hovered node that the drag left the tree and forgets it.
        /// </summary>
        private void ProjectTreeView_DragLeave(object sender, EventArgs e)
        {
            TryToCallNodeDragLeave(sender, e, this.dragOverTreeNode);
            this.dragOverTreeNode = null;
        }

        /// <summary>
        /// Works with a null node, because the type test fails and nothing is called.
        /// </summary>
        private static void TryToCallNodeDragLeave(object sender, EventArgs e, TreeListNode node)
        {
            if (node is IDragableTreeNode)
            {
                ((IDragableTreeNode)node).DragLeave(sender, e);
            }
        }

        /// <summary>
        /// This method handles a double click on a node in the tree view.
        /// </summary>
        public void ProjectTreeView_NodeMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Starts from the focused node. When a mouse position is present, the node under the
            // cursor replaces it, but only if the hit is on a cell or row indicator.
            // Double-clicking an expand button, for instance, yields null and does nothing.
            IEntityTreeNode node = this.projectTreeViewControl.TreeView.FocusedNode as IEntityTreeNode;
            if (!e.Location.IsEmpty)
            {
                TreeListHitInfo hitInfo = this.projectTreeViewControl.TreeView.CalcHitInfo(e.Location);
                node = ((hitInfo.HitInfoType == HitInfoType.Cell) || (hitInfo.HitInfoType == HitInfoType.RowIndicator))
                    ? hitInfo.Node as IEntityTreeNode
                    : null;
            }

            if (node != null)
            {
                // Connects the node's commands first so the context menu helper can find a default
                // command. The node's DoubleClick runs only when such a command exists.
                UpdateGuiCommandsOfContextMenus(node);

                IContextMenuHelper menuHelper = this.RpBarKeeper.ContextMenuHelper;
                if (menuHelper != null)
                {
                    IGuiCommand defaultGuiCommand = menuHelper.GetDefaultGuiCommand(this, e.Location, node.ContextObject);
                    if (defaultGuiCommand != null)
                    {
                        // execute double-click event of active node
                        node.DoubleClick(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Every expand attempt is passed to the node's ToggleClick. The event arguments go along,
        /// so the node sees the pending expand.
        /// </summary>
        private void ProjectTreeView_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            IEntityTreeNode node = e.Node as IEntityTreeNode;
            if (node != null)
            {
                node.ToggleClick(sender, e);
            }
        }

        /// <summary>
        /// Right-click handling for context menus. Any click on a node first closes an open label
        /// editor. The sender is cast directly to TreeList. Clicks outside a node return early.
        /// </summary>
        private void ProjectTreeView_NodeMouseClick(object sender, MouseEventArgs e)
        {
            var clickedTreeList = (TreeList)sender;
            TreeListHitInfo hitInfo = clickedTreeList != null ? clickedTreeList.CalcHitInfo(e.Location) : null;
            if (clickedTreeList == null || hitInfo == null || hitInfo.Node == null)
            {
                return;
            }

            this.projectTreeViewControl.TreeView.CloseEditor();

            EntityTreeNodeBase node = hitInfo.Node as EntityTreeNodeBase;
            if (node != null)
            {
                if (e.Button == MouseButtons.Right)
                {
                    this.projectTreeViewControl.Focus();

                    // activate node for one selected node only, don't change the existing node selection!
                    if (!node.Selected && this.projectTreeViewControl.TreeView.OptionsSelection.MultiSelect)
                    {
                        this.projectTreeViewControl.TreeView.Selection.Set(node);
                    }

                    // but always set the focus!
                    if (!node.Focused)
                    {
                        this.projectTreeViewControl.TreeView.SetFocusedNode(node);
                    }

                    // opens a context menu for the selected node or selected nodes together if its a multiselection action
                    this.OpenContextMenu(new EntityTreeNodeMouseClickEventArgs(node, e));
                }
            }
        }

        /// <summary>
        /// More than one selected node gives a menu for all of them, built by passing a null node
        /// to CreateContextMenu. Otherwise the clicked node's menu opens with that node's opening
        /// and closing handlers. A null menu, when no helper or context object exists, shows
        /// nothing.
        /// </summary>
        internal void OpenContextMenu(EntityTreeNodeMouseClickEventArgs e)
        {
            // special treatment for multiple selections
            if (this.projectTreeViewControl.TreeView.Selection.Count > 1)
            {
                IContextMenu contextMenu = this.CreateContextMenu(e.Location, null);
                if (contextMenu != null)
                {
                    contextMenu.Show(this.projectTreeViewControl.TreeView, e.Location, ToolStripDropDownDirection.Default);
                }
            }
            else
            {
                IContextMenu contextMenu = this.CreateContextMenu(e.Location, e.Node);
                if (contextMenu != null)
                {
                    var selecedNode = e.Node;
                    if (selecedNode != null)
                    {
                        contextMenu.Show(
                             this.projectTreeViewControl.TreeView,
                             e.Location,
                             ToolStripDropDownDirection.Default,
                             selecedNode.ContextMenuStripOpening,
                             selecedNode.ContextMenuStripClosing);
                    }
                    else
                    {
                        contextMenu.Show(this.projectTreeViewControl.TreeView, e.Location, ToolStripDropDownDirection.Default);
                    }
                }
            }
        }

        private bool ShowDeleteContextMenuItem
        {
            get
            { 
                // only hide delete command on object reference tree nodes
                return 
                    this.projectTreeViewControl.TreeView.Selection
                        .OfType<IEntityTreeNode>()
                        .Any(node => !(node is IObjectReferenceTreeNode));
            }
        }

        private bool CanDelete
        {
            get 
            {
                return
                    this.projectTreeViewControl.TreeView.Selection
                        .OfType<IEntityTreeNode>()
                        .Any(node => node.CanDelete && !(node is IObjectReferenceTreeNode));
            }
        }

        private bool ShowRemoveContextMenu
        {
            get
            {               
                return this.projectTreeViewControl.TreeView.Selection
                    .OfType<IEntityTreeNode>()
                    .Any(node => node is IObjectReferenceTreeNode);
            }
        }

        private bool CanRemove
        {
            get
            {
                return 
                    this.projectTreeViewControl.TreeView.Selection
                        .OfType<IEntityTreeNode>()
                        .Any(node => node.CanDelete && (node is IObjectReferenceTreeNode));
            }
        }

        private bool ShowCutContextMenuItem
        {
            get
            {
                // only hide cut command on object reference tree nodes
                return this.projectTreeViewControl.TreeView.Selection
                    .OfType<IEntityTreeNode>()
                    .Any(node => !(node is IObjectReferenceTreeNode));
            }
        }

        /// <summary>
        /// Unlike CanDelete, CanCut and CanCopy also count reference nodes whose CanCut or CanCopy
        /// is true, even though Show* hides the item when only reference nodes are selected.
        /// </summary>
        private bool CanCut
        {
            get
            {
                return this.projectTreeViewControl.TreeView.Selection
                    .OfType<IEntityTreeNode>()
                    .Any(node => node.CanCut);
            }
        }

        private bool ShowCopyContextMenuItem
        {
            get
            {
                // only hide copy command on object reference tree nodes
                return this.projectTreeViewControl.TreeView.Selection
                    .OfType<IEntityTreeNode>()
                    .Any(node => !(node is IObjectReferenceTreeNode));
            }
        }

        private bool CanCopy
        {
            get
            {
                return this.projectTreeViewControl.TreeView.Selection
                    .OfType<IEntityTreeNode>()
                    .Any(node => node.CanCopy);
            }
        }

        #region Connect and disconnect GUI commands shown in context menus

        /// <summary>
        /// Creates on first use, and wires, the multi-selection commands whose Show* condition
        /// holds, then sets their Enabled state. OnModifyContextMenu relies on this: each command
        /// field it uses is non-null here under the same Show* test.
        /// </summary>
        private void ConnectGuiCommands()
        {
            // connect Edit/Delete command
            if (this.ShowDeleteContextMenuItem)
            {
                if (deleteGuiCommand == null)
                {
                    deleteGuiCommand = this.RpBarKeeper.GuiCommands.CreateOrGetContextCommand(
                        "EditDeleteGuiCommand",
                        Properties.Resources.Delete,
                        Properties.Resources.DeleteToolTip,
                        Properties.Resources.DeleteDescription,
                        23,
                        Properties.Resources._032803_16_I0,
                        System.Windows.Forms.Keys.Delete | System.Windows.Forms.Keys.Shift);
                    deleteGuiCommand.PrimaryEventHandler += new EventHandler(this.DeleteSelection);
                    // The command's Tag names this view as its current owner.
                    // DisconnectGuiCommands clears it.
                    deleteGuiCommand.Tag = this;
                }
                deleteGuiCommand.Enabled = this.CanDelete;
            }

            // connect Edit/Remove command
            if (this.ShowRemoveContextMenu && removeGuiCommand == null)
            {
                // The name ends with the tree's name, set to ProjectTreeView in EmbeddTreeView,
                // which gives RemoveGuiCommand_ProjectTreeView. Enabled is set only when the
                // command is first made. OnModifyContextMenu sets it again each time the menu is
                // built.
                removeGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGetContextCommand(
                    "RemoveGuiCommand_" + this.projectTreeViewControl.TreeView.Name, 
                    Properties.Resources.RemoveFromProject,
                    Properties.Resources.RemoveFromProjectToolTip,
                    Properties.Resources.RemoveFromProjectDescription, 
                    23, 
                    null,
                    System.Windows.Forms.Keys.Delete);
                removeGuiCommand.Enabled = this.CanRemove;
                removeGuiCommand.PrimaryEventHandler += new EventHandler(this.RemoveSelection);
            }

            // connect Edit/Cut command
            if (ShowCutContextMenuItem)
            {
                if (cutGuiCommand == null)
                {
                    cutGuiCommand = RpBarKeeper.GuiCommands.CreateOrGetContextCommand(
                        "EditCutGuiCommand",
                        Properties.Resources.CutString,
                        Properties.Resources.CutToolTip,
                        Properties.Resources.CutDescription,
                        23,
                        Properties.Resources._030000_16_I1,
                        System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control);
                    cutGuiCommand.PrimaryEventHandler += new EventHandler(this.CutSelection);
                }
                cutGuiCommand.Enabled = this.CanCut;
            }

            // connect Edit/Copy command
            if (ShowCopyContextMenuItem)
            {
                if (copyGuiCommand == null)
                {
                    copyGuiCommand = RpBarKeeper.GuiCommands.CreateOrGetContextCommand(
                        "EditCopyGuiCommand",
                        Properties.Resources.CopyString,
                        Properties.Resources.CopyToolTip,
                        Properties.Resources.CopyDescription,
                        23,
                        Properties.Resources._030001_16_I2,
                        System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control);
                    copyGuiCommand.PrimaryEventHandler += new EventHandler(this.CopySelection);
                }
                copyGuiCommand.Enabled = CanCopy;
            }
        }

        /// <summary>
        /// Removes this view's handlers and forgets the commands, so the next ConnectGuiCommands
        /// fetches them again and attaches fresh handlers. Without the unsubscribe, a command
        /// object handed out again by the bar keeper would collect duplicate handlers and run a
        /// delete or copy more than once.
        /// </summary>
        private void DisconnectGuiCommands()
        {
            // NOTE : It's important to disconnect GUI commands that are to be used by context menus!

            // disconnect Edit/Delete command
            if (deleteGuiCommand != null)
            {
                deleteGuiCommand.PrimaryEventHandler -= new EventHandler(this.DeleteSelection);
                deleteGuiCommand.Tag = null;
                deleteGuiCommand = null;
            }

            // disconnect Edit/Remove command
            if (removeGuiCommand != null)
            {
                removeGuiCommand.PrimaryEventHandler -= new System.EventHandler(RemoveSelection);
                removeGuiCommand.Tag = null;
                removeGuiCommand = null;
            }

            // disconnect Edit/Cut command
            if (cutGuiCommand != null)
            {
                cutGuiCommand.PrimaryEventHandler -= new EventHandler(this.CutSelection);
                cutGuiCommand = null;
            }

            // disconnect Edit/Copy command
            if (copyGuiCommand != null)
            {
                copyGuiCommand.PrimaryEventHandler -= new EventHandler(this.CopySelection);
                copyGuiCommand = null;
            }
        }

        #endregion

        #region Gui event handler for context menus

        /// <summary>
        /// Deletes the entities behind the selected non-reference nodes that allow deleting. If any
        /// of them is a library element, part element or library folder, one warning is shown for
        /// the whole batch. Yes continues with every entity and any other answer cancels all of
        /// them. The list is built in full before the first Delete.
        /// </summary>
        private void DeleteSelection(object sender, EventArgs e)
        {
            var nodesToDelete =
                this.projectTreeViewControl.TreeView.Selection
                    .OfType<EntityTreeNodeBase>()
                    .Where(node => node.CanDelete && (node.Tag is BaseElement) && !(node is IObjectReferenceTreeNode))
                    .Select(node => (BaseElement)node.Tag).ToList();

            // inform the user if delete entities are in use 
            foreach (var elementToDelete in nodesToDelete)
            {
                if (elementToDelete is LibraryElement || elementToDelete is PartElement || elementToDelete is LibraryFolder)
                {
                    DialogResultCode dr = new DeleteLibraryElementWarningMessage().Submit().Display().DialogResult;
                    if (dr == DialogResultCode.Yes)
                    {
                        break;
                    }
                    return;
                }
            }

            foreach (var elementToDelete in nodesToDelete)
            {
                elementToDelete.Delete();
            }
        }

        /// <summary>
        /// Collects the reference nodes themselves, not their entities. Before each node's delete
        /// handler runs, the command's Tag is set to that node, so the handler can tell which
        /// reference to remove. The sender must be the IGuiCommand that raised the event, or the
        /// cast throws.
        /// </summary>
        private void RemoveSelection(object sender, EventArgs e)
        {
            var nodesToDelete =
                this.projectTreeViewControl.TreeView.Selection
                    .OfType<EntityTreeNodeBase>()
                    .Where(node => node.CanDelete && (node.Tag is BaseElement) && (node is IObjectReferenceTreeNode))
                    .ToList();

            foreach (var elementToDelete in nodesToDelete)
            {
                ((IGuiCommand)sender).Tag = elementToDelete;
                elementToDelete.InvokeDeleteEventHandler(sender, e);
            }
        }

        /// <summary>
        /// Cut means copy, then delete. Each entity is deep-copied, its copy's Id and its type are
        /// recorded, and only then is the original deleted. An entity whose DeepCopy is not an
        /// IBaseElement is neither put on the clipboard nor deleted. The type list holds each type
        /// once, so cutting three signals of one type stores one type.
        /// </summary>
        private void CutSelection(object sender, EventArgs e)
        {
            var nodesToCut =
                this.projectTreeViewControl.TreeView.Selection
                    .OfType<EntityTreeNodeBase>()
                    .Where(node => node.CanCut && (node.Tag is BaseElement))
                    .Select(node => (BaseElement)node.Tag).ToList();

            var selectedEntityIds = new List<Guid>(nodesToCut.Count);
            var cutEntitiesDeepCopies = new List<IBaseElement>(nodesToCut.Count);
            var selectedEntitesTypes = new List<Type>();
            foreach (var entity in nodesToCut)
            {
                var deepCopy = entity.DeepCopy() as IBaseElement;
                if (null != deepCopy)
                {
                    // collect all selected entities for cut handling
                    selectedEntityIds.Add(deepCopy.Id);
                    cutEntitiesDeepCopies.Add(deepCopy);
                    Type entityType = entity.GetType();
                    if (!selectedEntitesTypes.Contains(entityType))
                    {
                        selectedEntitesTypes.Add(entityType);
                    }

                    // cut operation: delete after copy
                    entity.Delete();
                }
            }

            // put selected IDs & corresponding types into the system Clipboard
            if (selectedEntityIds.Count > 0 && cutEntitiesDeepCopies.Count > 0)
            {
                // The Windows clipboard receives only the id list and the type list. Passing false
                // to SetDataObject means the data is not kept after the application exits. The
                // deep copies themselves go to ProjectClipboard.
                var sysClipboardObject = new DataObject("CF_EntityIdList", selectedEntityIds);
                sysClipboardObject.SetData("CF_EntityTypeList", selectedEntitesTypes);

                System.Windows.Forms.Clipboard.SetDataObject(sysClipboardObject, false);

                // and finally put the entities into the Clipboard using below methode to profit of virtual Clipboard cleaning
                ProjectClipboard.SetClipboardDataFromCut(cutEntitiesDeepCopies);
            }
        }

        /// <summary>
        /// Same as CutSelection but without deleting. The query is not materialized and is
        /// enumerated once by the loop. If nothing could be copied, both clipboards keep their
        /// previous content.
        /// </summary>
        private void CopySelection(object sender, EventArgs e)
        {
            var nodesToCopy =
               this.projectTreeViewControl.TreeView.Selection
                    .OfType<EntityTreeNodeBase>()
                    .Where(node => node.CanCopy && (node.Tag is BaseElement))
                    .Select(node => (BaseElement)node.Tag);

            var selectedEntityIds = new List<Guid>();
            var copiedEntitiesDeepCopies = new List<IBaseElement>();
            var selectedEntitesTypes = new List<Type>();
            foreach (var entity in nodesToCopy)
            {
                var deepCopy = entity.DeepCopy() as IBaseElement;
                if (null != deepCopy)
                {
                    // collect all selected entities for copy handling
                    selectedEntityIds.Add(deepCopy.Id);
                    copiedEntitiesDeepCopies.Add(deepCopy);
                    Type entityType = entity.GetType();
                    if (!selectedEntitesTypes.Contains(entityType))
                    {
                        selectedEntitesTypes.Add(entityType);
                    }
                }
            }

            // put selected IDs & corresponding types into the system Clipboard
            if (selectedEntityIds.Count > 0 && copiedEntitiesDeepCopies.Count > 0)
            {
                var sysClipboardObject = new DataObject("CF_EntityIdList", selectedEntityIds);
                sysClipboardObject.SetData("CF_EntityTypeList", selectedEntitesTypes);

                System.Windows.Forms.Clipboard.SetDataObject(sysClipboardObject, false);

                // and finally put the entities into the Clipboard using below methode to profit of virtual Clipboard cleaning
                ProjectClipboard.SetClipboardDataFromCopy(copiedEntitiesDeepCopies);
            }
        }

        #endregion

        /// <summary>
        /// Switches the live command set. Passing the already-connected node does nothing.
        /// Otherwise the old node's commands are disconnected. A non-null node then first drops
        /// this class's multi-selection commands and connects its own, unless its context entity is
        /// deleted, in which case nothing is connected. A null node with two or more selected
        /// connects the multi-selection commands instead.
        /// </summary>
        private void UpdateGuiCommandsOfContextMenus(IEntityTreeNode nodeToConnect)
        {
            // nothing changed
            if (this.lastConnectedNode == nodeToConnect)
            {
                return;
            }

            // deselect last treeNode and disconnect its gui commands
            if (this.lastConnectedNode != null)
            {
                if (this.lastConnectedNode.ContextObject != null)
                {
                    this.lastConnectedNode.DisconnectGuiCommands(this.lastConnectedNode.ContextObject);
                }
                this.lastConnectedNode = null;
            }
            
            // not yet selected a new treeNode
            if (nodeToConnect != null)
            {
                DisconnectGuiCommands();

                // select new treeNode and connect its gui commands
                var contextObject = nodeToConnect.ContextObject;
                if (contextObject != null)
                {
                    bool contextObjectIsDeleted = false;

                    // only existing entities will be connected
                    var contextEntity = contextObject as IBaseElement;
                    if (contextEntity != null && contextEntity.IsDeleted)
                    {
                        contextObjectIsDeleted = true;
                    }

                    if (contextObjectIsDeleted == false)
                    {
                        this.lastConnectedNode = nodeToConnect;
                        this.lastConnectedNode.ConnectGuiCommands(this.lastConnectedNode.ContextObject);
                    }
                }
            }
            else
            {
                if (this.projectTreeViewControl.TreeView.Selection.Count > 1)
                {
                    this.ConnectGuiCommands();
                }
            }
        }

        /// <summary>
        /// Shows every selected entity node's Tag in the inspector. The inspector is disabled as
        /// soon as one of those nodes blocks editing.
        /// </summary>
        public void UpdatePropertyInspector()
        {
            UpdatePropertyInspector(this.projectTreeViewControl.TreeView.Selection.OfType<EntityTreeNodeBase>());
        }

        /// <summary>
        /// Does nothing until a property inspector is set. Null clears the inspected object and
        /// leaves Enabled as it is. An empty set enables the inspector and passes an empty array.
        /// </summary>
        private void UpdatePropertyInspector(IEnumerable<EntityTreeNodeBase> nodes)
        {
            if (this.rpPropertyInspector == null)
            {
                return;
            }

            if(nodes == null)
            {
                this.rpPropertyInspector.SetSelectedObject(null);
            }
            else
            {
                this.rpPropertyInspector.Enabled = !nodes.Any(node => node.BlockEditing);
                this.rpPropertyInspector.SetSelectedObjects(nodes.Select(node => node.Tag).ToArray());
            }
        }

        public void SortButtonEnabled(bool enabled)
        {
            this.projectTreeViewControl.SortToolStripButton.Enabled = enabled;
        }

        public void FindUnusedElementsButtonEnabled(bool enabled)
        {
            this.projectTreeViewControl.FindUnusedElementsToolStripButton.Enabled = enabled;
        }

        /// <summary>
        /// Both move buttons share one state. They are off with no node, with a root node, or when
        /// the parent's entity is deleted. Otherwise they follow the parent's AreChildsSortable
        /// flag, since moving reorders siblings under that parent.
        /// </summary>
        public void UpdateMoveUpDownButtons(EntityTreeNodeBase selectedTreeNode)
        {
            if (selectedTreeNode == null)
            {
                this.projectTreeViewControl.EnabledMoveNodeUpToolbarButton = false;
                this.projectTreeViewControl.EnabledMoveNodeDownToolbarButton = false;
                return;
            }

            ISortableTreeNode parentSortableTreeNode = selectedTreeNode.Parent;
            if (parentSortableTreeNode == null)
            {
                this.projectTreeViewControl.EnabledMoveNodeUpToolbarButton = false;
                this.projectTreeViewControl.EnabledMoveNodeDownToolbarButton = false;
            }
            else
            {
                EntityTreeNodeBase parentEntityTreeNodeBase = parentSortableTreeNode as EntityTreeNodeBase;
                if (parentEntityTreeNodeBase != null)
                {
                    if (parentEntityTreeNodeBase.Tag is BaseElement && (parentEntityTreeNodeBase.Tag as BaseElement).IsDeleted)
                    {
                        this.projectTreeViewControl.EnabledMoveNodeUpToolbarButton = false;
                        this.projectTreeViewControl.EnabledMoveNodeDownToolbarButton = false;
                        return;
                    }
                }                
                this.projectTreeViewControl.EnabledMoveNodeUpToolbarButton = parentSortableTreeNode.AreChildsSortable;
                this.projectTreeViewControl.EnabledMoveNodeDownToolbarButton = parentSortableTreeNode.AreChildsSortable;
            }
        }

        /// <summary>
        /// This method handles the Project Explorer window's Activate event to connect the commands
        /// </summary>
        private void ProjectExplorerWindow_Activate(object sender, EventArgs e)
        {
            if (this.projectTreeViewControl.TreeView.Selection.Count > 1)
            {
                this.ConnectGuiCommands();
            }
            else if (this.projectTreeViewControl.TreeView.Selection.Count == 1)
            {
                var node = this.projectTreeViewControl.TreeView.Selection[0] as IEntityTreeNode;
                if ((node != null) && (node.ContextObject != null))
                {
                    // only existing entities will be connected
                    if (!(node.ContextObject is IBaseElement) || ((IBaseElement)node.ContextObject).IsDeleted == false)
                    {
                        this.lastConnectedNode = node;
                        this.lastConnectedNode.ConnectGuiCommands(this.lastConnectedNode.ContextObject);
                    }
                }
            }
        }

        /// <summary>
        /// This method handles the Project Explorer window's Deactivate event to disconnect the commands
        /// </summary>
        private void projectExplorer_Deactivate(object sender, EventArgs e)
        {
            if (this.lastConnectedNode != null)
            {
                if (this.lastConnectedNode.ContextObject != null)
                {
                    this.lastConnectedNode.DisconnectGuiCommands(this.lastConnectedNode.ContextObject);
                }
                this.lastConnectedNode = null;
            }

            // disconnect all GUI commands despite of their lastConnectedNode state!
            this.DisconnectGuiCommands();
        }

        #endregion

        #region Main Menu, Toolbar and Keyboard shortcut

        /// <summary>
        /// Creates, or fetches, the File menu, three toolbars and the project commands, and stores
        /// the commands in the static fields. New and Open start enabled. Close, Save, Save As and
        /// Synchronize All start disabled; Project_ProjectStateChangedEventHandler turns Save on
        /// and off. This must run before a project state change fires, because that handler uses
        /// fileSaveProjectGuiCommand.
        /// </summary>
        public void CreateMenuAndToolbar()
        {
            this.RpBarKeeper.Menu.MenuItems.CreateOrGetMainMenuItem("FileMenuItem", Properties.Resources.FileMenuCaption, 10000);
            this.RpBarKeeper.Toolbars.CreateOrGet("ContainerManagerToolbar", "Container Manager", true, true);
            this.RpBarKeeper.Toolbars.CreateOrGet("SimulatorToobar", "Simulation", true, true);
            IToolbar projectToolbar = this.RpBarKeeper.Toolbars.CreateOrGet("ProjectToolbar", Properties.Resources.ProjectToolbarCaption, true, true);

            #region File->New Project / Ctrl + N

            fileNewProjectGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
                "FileNewProjectGuiCommand",
                Properties.Resources.NewProjectMenuCaption,
                Properties.Resources.NewProjectMenuToolTip,
                Properties.Resources.NewProjectMenuDescription,
                10000,
                Project.DefaultImageOfElement<Project>(),
                System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control);
            fileNewProjectGuiCommand.Enabled = true;
            fileNewProjectGuiCommand.PrimaryEventHandler += new System.EventHandler(this.NewProjectMenuItem_Click);

            this.rpBarKeeper.Menu.MenuItems.CreateOrGetStandardMenuItem("NewProjectMenuItem", 11000, fileNewProjectGuiCommand);

            projectToolbar.Buttons.CreateOrGetStandardButton("NewProject", fileNewProjectGuiCommand, false);

            #endregion

            #region File->Open Project / Ctrl + O

            fileOpenProjectGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
                "FileOpenProjectGuiCommand",
                Properties.Resources.OpenProjectMenuCaption,
                Properties.Resources.OpenProjectMenuToolTip,
                Properties.Resources.OpenProjectMenuDescription,
                10000,
                Properties.Resources._030412_16_I1,
                System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control);
            fileOpenProjectGuiCommand.Enabled = true;
            fileOpenProjectGuiCommand.PrimaryEventHandler += new EventHandler(this.OpenProjectMenuItem_Click);

            this.rpBarKeeper.Menu.MenuItems.CreateOrGetStandardMenuItem("OpenProjectMenuItem", 11200, fileOpenProjectGuiCommand);

            projectToolbar.Buttons.CreateOrGetStandardButton("OpenProject", fileOpenProjectGuiCommand, false);

            #endregion

            #region File->Close Project

            fileCloseProjectGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
                "FileCloseProjectGuiCommand",
                Properties.Resources.CloseProjectMenuCaption,
                Properties.Resources.CloseProjectMenuToolTip,
                Properties.Resources.CloseProjectMenuDescription,
                10000,
                null,
                System.Windows.Forms.Keys.None);
            fileCloseProjectGuiCommand.Enabled = false;
            fileCloseProjectGuiCommand.PrimaryEventHandler += new EventHandler(this.CloseProjectMenuItem_Click);

            this.rpBarKeeper.Menu.MenuItems.CreateOrGetStandardMenuItem("CloseProjectMenuItem", 11400, fileCloseProjectGuiCommand);

            #endregion

            #region File->Save Project / Ctrl + S

            fileSaveProjectGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
                "FileSaveProjectGuiCommand",
                Properties.Resources.SaveProjectMenuCaption,
                Properties.Resources.SaveProjectMenuToolTip,
                Properties.Resources.SaveProjectMenuDescription,
                10000,
                Properties.Resources._030413_16_I0,
                System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control);
            fileSaveProjectGuiCommand.Enabled = false;
            fileSaveProjectGuiCommand.PrimaryEventHandler += new System.EventHandler(this.SaveProjectMenuItem_Click);

            this.rpBarKeeper.Menu.MenuItems.CreateOrGetStandardMenuItem("SaveProjectMenuItem", 11600, fileSaveProjectGuiCommand);

            projectToolbar.Buttons.CreateOrGetStandardButton("SaveProject", fileSaveProjectGuiCommand, false);

            #endregion

            #region File->Save Project As ...

            fileSaveProjectAsGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
                "FileSaveProjectAsGuiCommand",
                Properties.Resources.SaveProjectAsMenuCaption,
                Properties.Resources.SaveProjectAsMenuToolTip,
                Properties.Resources.SaveProjectAsMenuDescription,
                10000,
                null,
                System.Windows.Forms.Keys.None);
            fileSaveProjectAsGuiCommand.Enabled = false;
            fileSaveProjectAsGuiCommand.PrimaryEventHandler += new System.EventHandler(this.SaveProjectAsMenuItem_Click);
            this.rpBarKeeper.Menu.MenuItems.CreateOrGetStandardMenuItem("SaveProjectAsMenuItem", 11800, fileSaveProjectAsGuiCommand);

            #endregion

            #region Synchronize

            updateAllSystemsGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
                "UpdateAllSystemsGuiCommand",
                Properties.Resources.SynchronizeAllCaption,
                Properties.Resources.SynchronizeAllTooltip,
                Properties.Resources.SynchronizeAllDescription,
                10000,
                Properties.Resources.Update_green,
                System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control);
            updateAllSystemsGuiCommand.Enabled = false;
            updateAllSystemsGuiCommand.PrimaryEventHandler += new System.EventHandler(this.SynchronizeAllGuiCommand_Click);

            projectToolbar.Buttons.CreateOrGetStandardButton("UpdateAllSystems", updateAllSystemsGuiCommand, true);

            #endregion
        }

        private void NewProjectMenuItem_Click(object sender, EventArgs e)
        {
            if (this.rpBarKeeper.ApplicationWindow.ApplicationMainWindow.CanFocus) // suppress menu item call if main window is invisible, e.g. active simulation for tutorial
            {
                this.projectExplorer.BringToFront();
                this.openProjectsManager.New();
            }
        }

        private void OpenProjectMenuItem_Click(object sender, EventArgs e)
        {
            if (this.rpBarKeeper.ApplicationWindow.ApplicationMainWindow.CanFocus) // suppress menu item call if main window is invisible, e.g. active simulation for tutorial
            {
                this.projectExplorer.BringToFront();
                this.openProjectsManager.Open();
            }
        }

        /// <summary>
        /// Brings the explorer forward and closes the active project, if there is one.
        /// </summary>
        private void CloseProjectMenuItem_Click(object sender, EventArgs e)
        {
            this.projectExplorer.BringToFront();
            if (this.openProjectsManager.Active != null)
            {
                this.openProjectsManager.Close(this.openProjectsManager.Active);
            }
        }

        private void SaveProjectMenuItem_Click(object sender, EventArgs e)
        {
            this.openProjectsManager.Save(this.openProjectsManager.Active);
        }

        private void SaveProjectAsMenuItem_Click(object sender, EventArgs e)
        {
            this.openProjectsManager.SaveAs();
        }

        /// <summary>
        /// Asks for confirmation unless the setting hides the dialog. Only a Cancel result stops
        /// the run, and every other result counts as confirmed. Each system value of helpProject
        /// that is out of sync is then synchronized, with a progress message submitted first. With
        /// no system values, a notice is shown and the done message still follows. helpProject must
        /// be set by AddProject before this runs.
        /// </summary>
        private void SynchronizeAllGuiCommand_Click(object sender, EventArgs e)
        {
            bool confirmed = true;

            if (Properties.Settings.Default.HideUpdateAllSystemsMessage == false)
            {
                DialogResultCode result = new SynchronizeAllMessage()
                            .Submit()
                            .SetDefaultButton(DialogResultCode.Abort)
                            .Display()
                            .DialogResult;
                if (result == DialogResultCode.Cancel)
                {
                    confirmed = false;
                    new SynchronizeInfo(Properties.Resources.SynchronizeCancelText).Submit();
                }
            }

            if (confirmed == true)
            {
                this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;

                // SetAsContext pairs with MessageForwarder.RemoveContext near the end of this
                // method. Messages submitted in between belong to this synchronize run.
                new SynchronizeInfo(Properties.Resources.SynchronizingText).Submit().SetAsContext();

                System.Collections.Generic.IList<SystemValue> allSystemValues = this.helpProject.GetAllSystemValues();
                if (allSystemValues.Count == 0)
                {
                    new SynchronizeInfo(Properties.Resources.SynchronizeNoSystemsText).Submit().Display();
                }

                foreach (SystemValue systemValue in allSystemValues)
                {
                    if (false == systemValue.IsSystemValueInSync)
                    {
                        new SynchronizeInfo(Properties.Resources.SynchronizingText, systemValue).Submit();
                        systemValue.SynchronizeValueLayer();
                    }
                }

                new SynchronizeInfo(Properties.Resources.SynchronizeDoneText).Submit();

                MessageForwarder.RemoveContext();
                this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region ContextMenu

        /// <summary>
        /// Get the context menu to be shown by the BarKeeper.
        /// This will be called only if this class implements ISupportContextMenu, and this has been passed to the TreeView
        /// in EmbeddTreeView - see there for details.
        /// </summary>
        /// <param name="location">The point where the contextmenu has to be located, referring to TreeView.</param>
        /// <param name="treeNode">The selected tree node (should be an entity tree node if anything is selected).</param>
        /// <returns>The context menu created by the BarKeeper, or <c>null</c> for none.</returns>
        private IContextMenu CreateContextMenu(Point location, IEntityTreeNode treeNode)
        {
            IContextMenu contextMenu = null;
            if ((treeNode != null) && (treeNode.ContextObject != null))
            {
                IContextMenuHelper menuHelper = this.RpBarKeeper.ContextMenuHelper;
                if (menuHelper != null)
                {
                    contextMenu = menuHelper.CreateContextMenu(this, location, treeNode.ContextObject);
                }
            }
            else if (treeNode == null)
            {
                // special treatment for multiple selection
                if (this.projectTreeViewControl.TreeView.Selection.Count > 1)
                {
                    IContextMenuHelper menuHelper = this.RpBarKeeper.ContextMenuHelper;
                    if (menuHelper != null)
                    {
                        // because of multi-selection a BaseElement-array gets referenced for the context object list
                        BaseElement[] contextObjects = this.projectTreeViewControl.TreeView.Selection
                            .OfType<IEntityTreeNode>()
                            .Where(node => node.ContextObject is BaseElement)
                            .Select(node => (BaseElement)node.ContextObject).ToArray();

                        // create a multiselect context menu just in case the entities are really selected
                        if (contextObjects.Length > 0)
                        {
                            contextMenu = menuHelper.CreateContextMenu(this, location, contextObjects);
                        }
                    }
                }
            }

            return contextMenu;
        }

        /// <summary>
        /// This method is called for the ProjectManager when the BarKeeper asks for modifying the context menu.
        /// <see cref="IContextMenuHelper"/>
        /// </summary>
        public void OnModifyContextMenu(object sender, IContextMenuItems contextMenuItems, object context, Point point)
        {
            // special treatment for multiple selection
            if (context is BaseElement[])
            {
                if (contextMenuItems != null)
                {
                    // activate the gui commands for the multiple selected objects
                    this.ConnectGuiCommands();

                    // add Delete menu item
                    if (this.ShowDeleteContextMenuItem)
                    {
                        contextMenuItems.CreateOrGetStandardMenuItem("DeleteMenuItem", 870000, deleteGuiCommand);
                        deleteGuiCommand.Enabled = this.CanDelete;
                    }

                    // add Remove menu item
                    if (this.ShowRemoveContextMenu)
                    {
                        contextMenuItems.CreateOrGetStandardMenuItem("RemoveMenuItem", 860000, removeGuiCommand);
                        removeGuiCommand.Enabled = this.CanRemove;
                    }

                    // add Cut menu item
                    if (this.ShowCutContextMenuItem)
                    {
                        contextMenuItems.CreateOrGetStandardMenuItem("CutMenuItem", 820000, cutGuiCommand);
                        cutGuiCommand.Enabled = this.CanCut;
                    }

                    // add Copy menu item
                    if (this.ShowCopyContextMenuItem)
                    {
                        contextMenuItems.CreateOrGetStandardMenuItem("CopyMenuItem", 830000, copyGuiCommand);
                        copyGuiCommand.Enabled = this.CanCopy;
                    }
                }
            }
            else
            {
                // call base method if no entity is selected
                if (point.IsEmpty)
                {
                    var focusedTreeNode = this.projectTreeViewControl.TreeView.FocusedNode as IEntityTreeNode;
                    if (focusedTreeNode != null)
                    {
                        focusedTreeNode.OnModifyContextMenu(this, contextMenuItems, context);
                    }
                }

                // call base method if entity node is actually under mouse
                else
                {
                    TreeListHitInfo hitInfo = this.projectTreeViewControl.TreeView.CalcHitInfo(point);
                    if (hitInfo != null)
                    {
                        if (hitInfo.HitInfoType == HitInfoType.Cell || hitInfo.HitInfoType == HitInfoType.RowIndicator)
                        {
                            var node = hitInfo.Node as IEntityTreeNode;
                            if (node != null)
                            {
                                node.OnModifyContextMenu(this, contextMenuItems, context);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is called for the ProjectManager when the BarKeeper asks for the Default GUI command. 
        /// Because only the entities like ProjectTreeNode, FolderTreeNode, TypeFolderTreeNode etc can call this method, 
        /// we check here if the sender is a node in the project tree. If yes, we can use the member of node, the nodetype has.
        /// And each node handles their entities separately.
        /// </summary>
        public void OnGetDefaultGuiCommand(object sender, IDefaultGuiCommands defaultGuiCommands, object context, Point point)
        {
            // Note : We only need to handle Gui commands of entities, don't call for example for Edit/Cut command!

            if (context is BaseElement[])
            {
                return;
            }

            TreeListHitInfo hitInfo = this.projectTreeViewControl.TreeView.CalcHitInfo(point);
            if (hitInfo != null)
            {
                if (hitInfo.HitInfoType == HitInfoType.Cell || hitInfo.HitInfoType == HitInfoType.RowIndicator)
                {
                    var node = hitInfo.Node as IEntityTreeNode;
                    if (node != null)
                    {
                        node.OnGetDefaultGuiCommand(sender, defaultGuiCommands, context);
                    }
                }
            }
        }

        /// <summary>
        /// Registers menu handlers for the LibraryElement and PartElement types and creates the
        /// shared Find Usages command. The static handlers pass findUsagesGuiCommand to the menu,
        /// so they give a null command if they run before this method.
        /// </summary>
        internal void RegisterContextMenuHandler()
        {
            IContextMenuHelper contextMenuHelper = this.rpBarKeeper.ContextMenuHelper;

            #region Register context menu event for different LibraryElements

            contextMenuHelper.AddBaseEventHandler(typeof(LibraryElement), ModifyContextMenuEventForLibraryElement);
            contextMenuHelper.AddBaseEventHandler(typeof(PartElement), ModifyContextMenuEventForPartElement);

            #endregion

            #region GuiCommands

            // GuiCommand for LibraryElements
            findUsagesGuiCommand = this.rpBarKeeper.GuiCommands.CreateOrGet(
               "FindUsagesGuiCommand",
               Properties.Resources.FindUsagesGuiCommandCaption,
               Properties.Resources.FindUsagesGuiCommandToolTip,
               Properties.Resources.FindUsagesGuiCommandDescription,
               200000,
               Properties.Resources.FindUsagesImage_16,
               System.Windows.Forms.Keys.None);
            findUsagesGuiCommand.Enabled = true;
            findUsagesGuiCommand.PrimaryEventHandler += this.FindUsagesGuiCommand_PrimaryEventHandler;
            
            #endregion
        }

        private static void ModifyContextMenuEventForLibraryElement(
            object sender,
            IContextMenuItems contextMenuItems,
            object contextObject,
            Point point)
        {
            CreateAndAddContextMenuItem(contextMenuItems, contextObject);
        }

        private static void ModifyContextMenuEventForPartElement(
            object sender,
            IContextMenuItems contextMenuItems,
            object contextObject,
            Point point)
        {
            CreateAndAddContextMenuItem(contextMenuItems, contextObject);
        }

        /// <summary>
        /// Adds Find Usages for any non-null context object except GenericArElement instances.
        /// </summary>
        private static void CreateAndAddContextMenuItem(IContextMenuItems contextMenuItems, object contextObject)
        {
            if (contextObject is GenericArElement == false)
            {
                if (contextMenuItems != null && contextObject != null)
                {
                    contextMenuItems.CreateOrGetStandardMenuItem(
                        "FindUsagesContextSubMenuItem",
                        650000,
                        findUsagesGuiCommand);
                }
            }
        }

        /// <summary>
        /// Searches references of the first selected entity only, through the pool. Hits open a new
        /// floating result window, and no hits show a message naming the entity. Errors are
        /// reported and followed by a failure message instead of being rethrown. The finally block
        /// always ends the search message context and restores the cursor. With nothing selected,
        /// only the begin and end messages are sent.
        /// </summary>
        private void FindUsagesGuiCommand_PrimaryEventHandler(object sender, EventArgs e)
        {
            this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;

            new BeginSearchMessage().Submit().SetAsContext();

            string usedTypeOrComponentName = string.Empty;
            try
            {
                // SelectedEntities is evaluated lazily, so Any and First each read the current
                // selection again.
                if (this.openProjectsManager.SelectedEntities.Any())
                {
                    IEnumerable<SearchResultStruct> listOfResults = null;

                    BaseElement usedTypeOrComponent = this.openProjectsManager.SelectedEntities.First();

                    INamedEntity namedEntity = usedTypeOrComponent as INamedEntity;
                    if (namedEntity != null)
                    {
                        usedTypeOrComponentName = namedEntity.Name;
                    }

                    listOfResults = this.rpPool.GetReferences(usedTypeOrComponent);

                    if (listOfResults.Any())
                    {
                        this.windowCounter++;

                        IWindow findUsagesResultViewWindow = this.rpBarKeeper.Windows.Create(
                              "FindUsagesResultViewWindow_" + windowCounter,
                              string.Format(Properties.Resources.FindUsagesResultViewCaption, usedTypeOrComponentName),
                              DockingState.Floating,
                              false);

                        FindUsagesResultView findUsagesResultView = new FindUsagesResultView(this.projectTreeViewControl);
                        findUsagesResultView.Dock = DockStyle.Fill;
                        findUsagesResultViewWindow.Content.Controls.Add(findUsagesResultView);

                        findUsagesResultViewWindow.WindowIcon = Properties.Resources.FindUsagesIcon_16;
                        findUsagesResultViewWindow.Visible = true;

                        this.FillTreeViewOfFindUsagesResultView(listOfResults, findUsagesResultView);

                        findUsagesResultViewWindow.BringToFront();
                    }
                    else
                    {
                        new FindUsagesMessage(string.Format(Properties.Resources.FindUsagesMessage1, usedTypeOrComponentName)).Submit().Display();
                    }
                }
            }
            catch (Exception exception)
            {
                new ErrorMessage(DialogFormat.OK, exception.ToString()) { ModuleName = "ProjectManager" }.Submit();
                new FindUsagesMessage(string.Format(Properties.Resources.FindUsagesMessage2, usedTypeOrComponentName)).Submit().Display();
            }
            finally
            {
                // remove wait-cursor info message box on every case!
                new EndSearchMessage().Submit();
                MessageForwarder.RemoveContext();
                this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Fills the result tree with two group nodes: usages in the project library and usages in
        /// systems. Image index 0 is the library image and index 1 the system image, so counter
        /// starts at 2. Result k, counting from 0, adds one image and uses index 2 + k, with a
        /// fallback image when it has none. With three results, images 0 to 4 are used.
        /// </summary>
        private void FillTreeViewOfFindUsagesResultView(IEnumerable<SearchResultStruct> resultList, FindUsagesResultView findUsagesGuiControl)
        {
            // add an image list!
            ImageList imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;

            // Set the transparent color.
            imageList.TransparentColor = Color.Transparent;

            findUsagesGuiControl.ResultTreeView.ImageList = imageList;

            int counter = 0;
            string pathString = string.Empty;

            // add results
            findUsagesGuiControl.ResultTreeView.BeginUpdate();

            // create node for usages in ProjectLibrary
            imageList.Images.Add(BaseElement.DefaultImageOfElement<ProjectLibrary>());          // market the new image to know it during painting
            counter++;
            TreeNode libraryUsageNode = new TreeNode("Initializer... in ProjectLibrary", 0, 0);
            libraryUsageNode.Tag = null;
            findUsagesGuiControl.ResultTreeView.Nodes.Add(libraryUsageNode);

            // create node for usages in Systems
            imageList.Images.Add(BaseElement.DefaultImageOfElement<SystemValue>());     // market the new image to know it during painting
            counter++;
            TreeNode SystemsUsagesNode = new TreeNode("Initializer... in Systems", 1, 1);
            SystemsUsagesNode.Tag = null;
            findUsagesGuiControl.ResultTreeView.Nodes.Add(SystemsUsagesNode);

            // add entry into the selected node... PathName + Image + data object...
            foreach (SearchResultStruct result in resultList)
            {
                if (result.DefaultImage != null)
                {
                    imageList.Images.Add(result.DefaultImage);
                }
                else
                {
                    imageList.Images.Add(Properties.Resources._032803_16_I0);
                }

                //create a subInitializer with specified properties for the current element
                INamedEntity namedEntity = result.Element as INamedEntity;
                // The path text is reset for every result, so a result without a name entity does
                // not show the previous result's path.
                pathString = string.Empty;
                if (namedEntity != null)
                {
                    pathString = "  [" + namedEntity.VisibleQualifiedName.FullPath + "]";
                }

                TreeNode newNode = new TreeNode(result.NameOfElement + pathString, counter, counter);
                newNode.Tag = result;

                // add to the right node
                if (result.IsLibraryElement)
                {
                    libraryUsageNode.Nodes.Add(newNode);
                }
                else
                {
                    SystemsUsagesNode.Nodes.Add(newNode);
                }
                counter++;
            }

            // The placeholder captions are replaced by formatted counts. For example, two library
            // hits and one system hit give counts 2 and 1, and a total of 3 in the strip text.
            libraryUsageNode.Text = string.Format(Properties.Resources.UsagesInProjectLibrary, libraryUsageNode.Nodes.Count);
            libraryUsageNode.Expand();

            SystemsUsagesNode.Text = string.Format(Properties.Resources.UsagesInSystems, SystemsUsagesNode.Nodes.Count);
            SystemsUsagesNode.Expand();
            
            findUsagesGuiControl.ResultTreeView.EndUpdate();

            int numberOfEntries = libraryUsageNode.Nodes.Count + SystemsUsagesNode.Nodes.Count;
            findUsagesGuiControl.NumberOfResultsStripText   = Properties.Resources.NumberOfResultsCaption + " " + numberOfEntries;
            findUsagesGuiControl.PathVisibleQualifiedStripText   = string.Empty;
        }
        #endregion

        #region IProjectTreeView

        #region Methods

        /// <summary>
        /// Loads a project into the tree. The tree stays disabled while entities load, and finally
        /// enables it again even if loading throws. ConnectToProject comes first, so update events
        /// raised during loading already suspend tree painting and selection events. The root node
        /// is built by the factory delegate passed as AppendNode's tag, and its Entity then fills
        /// in the children. Afterwards come the caption, the project events, the inspector,
        /// expansion, the package view and the recent-projects list.
        /// </summary>
        public void AddProject(Project project)
        {
            try
            {
                this.projectTreeViewControl.TreeView.Enabled = false;

                this.ConnectToProject(project);
                this.helpProject = project;

                // CheckGetName's result converts to bool. When it is false, its Message is shown
                // instead of updating the caption.
                var result = project.CheckGetName();
                if (result)
                {
                    this.UpdateMainWindowCaption();
                }
                else
                {
                    result.Message.Submit().Display();
                }

                this.projectTreeNode = (ProjectTreeNode)this.projectTreeViewControl.TreeView.AppendNode(new object[] { project.Name }, null, (Func<int, TreeListNodes, ProjectTreeNode>)delegate(int id, TreeListNodes owner) { return new ProjectTreeNode(id, owner); });
                this.projectTreeNode.Entity = project;

                // Connect to project events
                project.PropertyChanged += new PropertyChangedEventHandler(this.Project_PropertyChanged);
                // This is a static event on Project, so it stays subscribed across projects until
                // RemoveProject detaches it.
                Project.ProjectStateChangedEventHandler += new EventHandler(Project_ProjectStateChangedEventHandler);

                // set read only according to short cut settings
                this.UpdatePropertyInspector();

                this.projectTreeNode.Expand();

                // Connect the project to the PackageView
                this.packageViewReference.AddPackage(project);

                this.AddProjectToMruList();
            }

            // we wait until all entities got loaded before we re-enable the treeView!
            finally
            {
                this.projectTreeViewControl.TreeView.Enabled = true;
            }
        }

        private void ConnectToProject(Project project)
        {
            project.UpdateStarted += new EventHandler(ProjectDeepUpdateStarted);
            project.UpdateEnded += new EventHandler(ProjectDeepUpdateEnded);
        }

        private void DisconnectFromProject(Project project)
        {
            project.UpdateStarted -= new EventHandler(ProjectDeepUpdateStarted);
            project.UpdateEnded -= new EventHandler(ProjectDeepUpdateEnded);
        }

        /// <summary>
        /// UpdateStarted and UpdateEnded must arrive in pairs, since each BeginUpdate needs a
        /// matching EndUpdate before the tree repaints and selection events resume.
        /// </summary>
        private void ProjectDeepUpdateStarted(object sender, EventArgs e)
        {
            this.treeViewIsUpdating = true;
            this.projectTreeViewControl.TreeView.BeginUpdate();
        }

        private void ProjectDeepUpdateEnded(object sender, EventArgs e)
        {
            this.projectTreeViewControl.TreeView.EndUpdate();
            this.treeViewIsUpdating = false;
        }

        private void AddProjectToMruList()
        {
            this.rpBarKeeper.Menu.MenuItems.RecentProjectsItems.Add(this.helpProject.File);
        }

        #region Event Handler for Project events

        /// <summary>
        /// Every property change re-checks the name and either rewrites the caption or shows the
        /// check's message. The property name is not inspected.
        /// </summary>
        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var result = this.helpProject.CheckGetName();
            if (result)
            {
                this.UpdateMainWindowCaption();
            }
            else
            {
                result.Message.Submit().Display();
            }
        }

        /// <summary>
        /// The caption has the form "Name (path) - product caption".
        /// </summary>
        private void UpdateMainWindowCaption()
        {
            string projectPath = OpenProjectsManager.GetFileNameOfHoleWithPath(this.helpProject.File);
            this.rpBarKeeper.ApplicationWindow.Caption = this.helpProject.Name + " (" + projectPath + ") - " + Properties.Resources.ProduktNameCaption;
        }

        /// <summary>
        /// Mirrors the static dirty flag onto the Save command, so Save is enabled only while the
        /// project has unsaved changes.
        /// </summary>
        private void Project_ProjectStateChangedEventHandler(object sender, EventArgs e)
        {
            if (Project.IsProjectDirty == true)
            {
                fileSaveProjectGuiCommand.Enabled = true;
            }
            else
            {
                fileSaveProjectGuiCommand.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Undoes AddProject: it detaches the update, property and state events and removes the
        /// package. It then disconnects the last node's commands and clears the tree, the selection
        /// and the inspector. All project and node references are then set to null. AddProject must
        /// have run first, because projectTreeNode and helpProject are used without null checks.
        /// </summary>
        public void RemoveProject(Project project)
        {
            this.DisconnectFromProject(project);
            this.helpProject.PropertyChanged -= new PropertyChangedEventHandler(Project_PropertyChanged);
            Project.ProjectStateChangedEventHandler -= new EventHandler(Project_ProjectStateChangedEventHandler);

            // Disconnect the project from the PackageView
            this.packageViewReference.RemovePackage(project);

            if (this.lastConnectedNode != null)
            {
                this.lastConnectedNode.DisconnectGuiCommands(this.lastConnectedNode.ContextObject);
            }

            this.projectTreeViewControl.TreeView.Nodes.Clear();
            this.projectTreeViewControl.TreeView.Selection.Clear();
            this.UpdatePropertyInspector(null);
            this.helpProject = null;
            this.projectTreeNode.Entity = null;
            this.projectTreeNode = null;
            this.lastConnectedNode = null;
            this.dragOverTreeNode = null;
        }

        /// <summary>
        /// Returns the first selected node's entity, or null when there is no control, no
        /// selection, or a first node that is not an entity node.
        /// </summary>
        [Obsolete("Use SelectedEntities instead!", false)]
        public BaseElement SelectedEntity
        {
            get
            {
                if ((this.projectTreeViewControl == null) || (this.projectTreeViewControl.TreeView.Selection.Count < 1) || !(this.projectTreeViewControl.TreeView.Selection[0] is EntityTreeNodeBase))
                {
                    return null;
                }

                return ((EntityTreeNodeBase)this.projectTreeViewControl.TreeView.Selection[0]).Tag as BaseElement;
            }
        }

        /// <summary>
        /// A deferred query. Each enumeration reads the selection as it is at that moment, and
        /// nodes whose Tag is not a BaseElement are skipped.
        /// </summary>
        public IEnumerable<BaseElement> SelectedEntities
        {
            get
            {
                var selectedNodes = 
                    this.projectTreeViewControl.TreeView.Selection.OfType<EntityTreeNodeBase>()
                        .Where(item => item.Tag is BaseElement)
                        .Select(item => (BaseElement)item.Tag);
                return selectedNodes;
            }
        }

        public event EntitySelectionChangedEventHandler EntitySelectionChanged
        {
            add
            {
                this.entitySelectionChanged += value;
            }

            remove
            {
                this.entitySelectionChanged -= value;
            }
        }

        /// <summary>
        /// Subscribes directly to the tree control, so it works only after EmbeddTreeView has
        /// created that control.
        /// </summary>
        public event System.EventHandler ProjectManagerGotFocus
        {
            add
            {
                this.projectTreeViewControl.TreeView.GotFocus += value;
            }

            remove
            {
                this.projectTreeViewControl.TreeView.GotFocus -= value;
            }
        }

        public void SelectInProjectExplorer(BaseElement entity)
        {
            this.projectTreeViewControl.SelectInProjectExplorer(entity);
        }

        public void SelectInProjectExplorer(string pathInTreeView)
        {
            this.projectTreeViewControl.SelectInProjectExplorerByString(pathInTreeView);
        }

        public void SelectTypeOfLibraryReferenceInProjectExplorer(TypeElement entity)
        {
            this.projectTreeViewControl.SelectTypeOfLibraryReferenceInProjectExplorer(entity);
        }

        public bool SelectInProjectManager(string visibleQualifiedName)
        {
            return this.projectTreeViewControl.SelectInProjectManager(visibleQualifiedName);
        }

        /// <summary>
        /// The search through the tree is done by the tree control, which returns the element it
        /// finds.
        /// </summary>
        public BaseElement GetElementByGuid(Guid uniqueIdentifier)
        {

            return this.projectTreeViewControl.GetElementByGuid(uniqueIdentifier);
        }

        public bool EnableMoveUpToolbarButton
        {
            get
            {
                return this.projectTreeViewControl.EnabledMoveNodeUpToolbarButton;
            }

            set
            {
                this.projectTreeViewControl.EnabledMoveNodeUpToolbarButton = value;
            }
        }

        public bool EnableMoveDownToolbarButton
        {
            get
            {
                return this.projectTreeViewControl.EnabledMoveNodeDownToolbarButton;
            }

            set
            {
                this.projectTreeViewControl.EnabledMoveNodeDownToolbarButton = value;
            }
        }

        public bool EnableSearchWithinToolbarButton
        {
            get
            {
                return this.projectTreeViewControl.EnabledSearchWithinProjectExplorerToolbarButton;
            }

            set
            {
                this.projectTreeViewControl.EnabledSearchWithinProjectExplorerToolbarButton = value;
            }
        }

        public void SelectPackageGroupReferenceInPackageView(PackageGroup entity)
        {
            this.packageViewReference.SelectPackageGroupReferenceInPackageView(entity);
        }

        #endregion

        #endregion

        #region IProjectManager support

        #region Methods

        public bool Focused
        {
            get
            {
                return this.projectTreeViewControl.TreeView.Focused;
            }
        }

        /// <summary>
        /// Expects a focused node, because FocusedNode is used without a null check.
        /// </summary>
        public void ExpandSelectedTreeNode()
        {
            this.projectTreeViewControl.TreeView.FocusedNode.Expanded = true;
        }

        #endregion

        #endregion
    }
}

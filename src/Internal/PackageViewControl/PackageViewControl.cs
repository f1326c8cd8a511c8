/*
 * Hosts a DevExpress tree list of package entity nodes under a small toolbar, and turns keyboard
 * input, the sort button and "locate package group" requests into actions on that tree. Arrow and
 * expand keys change tree state directly. Rename, delete, remove and property keys run IGuiCommand
 * objects, which are looked up by name from the bar keeper connection on each such key press and
 * cached in fields. Open and context-menu keys are passed on to the assigned PackageView as
 * simulated mouse events. Locating a package group walks the tree by matching node paths against
 * the group's qualified path, and falls back to selecting the first root node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes;
using torneTec.SystemDesk.Libraries.Forms;
using torneTec.SystemDesk.Entities;
using torneTec.SystemDesk.Entities.Projects.TreeNodes;
using torneTec.SystemDesk.Entities.PackageView.TreeNodes;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Components.Properties;
using torneTec.SystemDesk.Components.ProjectManager.Messages;
using torneTec.SystemDesk.Components.Internal.ExtendedTree;
using DevExpress.XtraTreeList.Nodes;
using torneTec.SystemDesk.Components.ProjectManager.Internal;


namespace torneTec.SystemDesk.Components.Internal.PackageViewControl
{
    /// <summary>
    /// This class represents a user control for the package view. It contains a toolbar
    /// and a TreeList.
    /// </summary>
    public class PackageViewControl : UserControl
    {
        /// <summary>
        /// Assigned only through the PackageViewClass setter. It must be set before Enter,
        /// Shift+F10 or the Apps key are pressed, because those paths call into it without a null
        /// check.
        /// </summary>
        PackageView packageViewClass = null;

        /// <summary>
        /// Source of the GUI commands read by UpdateRequiredGuiCommands. It must be assigned before
        /// any key reaches the command branch of the key handler.
        /// </summary>
        IBarKeeper barKeeperConnection;
        IWindow packageBarKeeperWindow;
        /// <summary>
        /// This and the following command fields are a cache filled by UpdateRequiredGuiCommands. A
        /// field is only overwritten when a matching name is found, so a command found earlier
        /// stays in place if a later lookup finds no match.
        /// </summary>
        IGuiCommand renameGuiCommand;
        IGuiCommand deleteGuiCommand;
        IGuiCommand cutGuiCommand;
        IGuiCommand copyGuiCommand;
        IGuiCommand pasteGuiCommand;
        IGuiCommand propertyGuiCommand;
        IGuiCommand removeGuiCommand;

        private System.ComponentModel.IContainer components = null;
        private ExtendedTreeList extendedPackageView;
        private ToolStrip packageViewToolbar;
        private ToolStripButton moveNodeUpToolbarButton;
        private ToolStripButton moveNodeDownToolbarButton;
        private ToolStripButton sortToolStripButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton searchWithinPackageManagerToolbarButton;

        /// <summary>
        /// Initializes a new instance of class PackageViewControl.
        /// </summary>
        public PackageViewControl()
        {
            // Must run first, because every following line uses controls that InitializeComponent
            // creates.
            InitializeComponent();

            // Initializing the PackageViewControl (fit to view area).
            this.Dock = DockStyle.Fill;

            // Add image list with icons for the tree node icons.
            extendedPackageView.SelectImageList = EntityTreeNodeBase.TreeNodeIcons;

            // Add an additional icon to the listed icons.
            ImageList iconImageList = extendedPackageView.SelectImageList as ImageList;
            // SelectImageList is not typed as an ImageList, so the 'as' cast can yield null; in
            // that case the size and extra icon are skipped.
            if (iconImageList != null)
            {
                // Adds a resource image under a string key, so tree nodes can reference it by that
                // key alongside the icons already in the list.
                iconImageList.ImageSize = new Size(16, 16);
                iconImageList.Images.Add("_030407_16", global::torneTec.SystemDesk.Components.Properties.Resources._030407_16);
            }

            // Hide toolbar buttons that are not available.
            moveNodeDownToolbarButton.Visible = false;
            // The separator is hidden too, so the toolbar does not show an empty divider next to
            // the remaining sort button.
            moveNodeUpToolbarButton.Visible = false;
            searchWithinPackageManagerToolbarButton.Visible = false;
            toolStripSeparator2.Visible = false;

            // Replaces the designer's fixed "Sort" text and tooltip with resource strings.
            // AutoToolTip is turned off so the button shows the explicit ToolTipText instead of
            // its text.
            sortToolStripButton.Text = Resources.SortButtonText;
            sortToolStripButton.ToolTipText = Resources.SortButtonTooltipText;
            sortToolStripButton.AutoToolTip = false;

            // All buttons start disabled. The sort button can only become usable when a caller
            // enables it through SortToolStripButton.
            moveNodeUpToolbarButton.Enabled = false;
            moveNodeDownToolbarButton.Enabled = false;
            searchWithinPackageManagerToolbarButton.Enabled = false;
            sortToolStripButton.Enabled = false;

            //Initialize edit repository that validates the value on enter key
            DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            // The editor rejects null values and validates the edited value when the user presses
            // Enter, instead of only when focus leaves the cell.
            repositoryItemTextEdit.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            repositoryItemTextEdit.ValidateOnEnterKey = true;
            extendedPackageView.RepositoryItems.Add(repositoryItemTextEdit);
            // Binds the editor to the first column, so any in-place edit of that column goes
            // through it. At least one column must exist at this point.
            extendedPackageView.Columns[0].ColumnEdit = repositoryItemTextEdit;
        }
    

        #region PUBLIC PROPERTIES AND METHODS *************************************************************

        /// <summary>Provides access to the sort button.</summary>
        public ToolStripButton SortToolStripButton
        {
            // Exposed so the owner can enable or re-label the button, which the constructor leaves
            // disabled.
            get { return sortToolStripButton; }
        }

        /// <summary>
        /// Sets the package view class.
        /// </summary>
        public PackageView PackageViewClass
        {
            set
            {
                if (packageViewClass != value)
                {
                    packageViewClass = value;
                }
            }
        }

        /// <summary>
        /// Provides access to the package view treeview.
        /// </summary>
        public ExtendedTreeList TreeView
        {
            get { return extendedPackageView; }
        }

        /// <summary>
        /// Provides access to the package bar keeper connection object.
        /// </summary>
        public IBarKeeper BarKeeperConnection
        {
            get { return barKeeperConnection; }
            set { barKeeperConnection = value; }
        }

        /// <summary>
        /// Provides access to the package view BarKeeper window object.
        /// </summary>
        public IWindow PackageBarKeeperWindow
        {
            get { return packageBarKeeperWindow; }
            set { packageBarKeeperWindow = value; }
        }

        #endregion PUBLIC PROPERTIES AND METHODS **********************************************************


        #region EVENT HANDLER ------------------------------------------------------------------------------

        /// <summary>
        /// Handles the SortButtonClick event.
        /// This method will be executed when the sort button will be pressed.
        /// </summary>
        /// <param name="sender">The sender object of the click event.</param>
        /// <param name="e">An EventArgs object, containing the event arguments.</param>
        private void sortToolStripButton_Click(object sender, EventArgs e)
        {

            // The start message is submitted and set as context. The RemoveContext call at the end
            // of this handler is its counterpart.
            new SortMessage(Resources.SortingBegin).Submit().SetAsContext();

            // Only selected nodes that implement ISortableTreeNode are sorted; other selected
            // nodes are ignored. ToList takes a snapshot, so changes to the selection while
            // sorting do not affect the loop.
            List<ISortableTreeNode> sortableTreeNodeList = TreeView.Selection.OfType<ISortableTreeNode>().ToList();

            if (sortableTreeNodeList.Count > 0)
            {
                try
                {
                    // Suppresses repainting while several nodes reorder their children. The
                    // finally block restores painting and reports completion even if one of the
                    // sorts throws.
                    TreeView.BeginUpdate();

                    foreach (ISortableTreeNode childTreeNode in sortableTreeNodeList)
                    {                       
                        // Nodes whose children are not sortable are skipped without any message;
                        // the "done" message is still sent.
                        if (childTreeNode.AreChildsSortable)
                        {
                            //sort both the child and its children ascending:
                            childTreeNode.SetChildsSorted(true);
                            childTreeNode.SetChildsSorted(false);
                        }
                    }
                }
                finally
                {
                    TreeView.EndUpdate();
                    new SortMessage(Resources.SortingDone).Submit();
                }
            }
            else
            {
                // Reached when nothing is selected or no selected node is sortable. In that case
                // the tree update is never begun.
                new SortMessage(Resources.SortingNotPossible).Submit();
            }

            MessageForwarder.RemoveContext();
        }

        /// <summary>
        /// Handles the treeview key down event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void ExtendedPackageView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only key events raised by the package tree itself are handled.
            if (sender == extendedPackageView)
            {
                // F1 opens help context 2 and returns. If no context is created, the key does
                // nothing else, because the else-if chain ends here.
                if (e.KeyCode == Keys.F1)
                {
                    IHelpContext helpContext = ProjectManagerPart.CreateHelpContext(2);
                    if (helpContext != null)
                    {
                        helpContext.Show();
                        return;
                    }
                }
                else if (e.KeyData == Keys.Left) // collapse node or select parent node
                {
                    // Left with no focused node does nothing. Like Right, the event is not marked
                    // handled, so the tree's own key processing still runs.
                    if (TreeView.FocusedNode != null)
                    {
                        TreeListNode selectedNode = TreeView.FocusedNode;

                        // Example: an expanded node with children collapses. A collapsed or
                        // childless node moves focus to its parent. A collapsed root node does
                        // nothing.
                        if (selectedNode.Expanded && selectedNode.HasChildren)
                        {
                            //collapse node if choosen node is already expanded
                            selectedNode.Expanded = false;
                            return;
                        }
                        else if (selectedNode.ParentNode != null)
                        {                            
                            // In multi-select mode the selection is replaced by the parent, so
                            // that selection follows focus; in single-select mode moving the focus
                            // is enough.
                            if (TreeView.OptionsSelection.MultiSelect == true)
                            {
                                TreeView.Selection.Set(selectedNode.ParentNode);                                
                            }  
                            TreeView.SetFocusedNode(selectedNode.ParentNode);       //set focused node                           
                            return;
                        }
                    }
                }
                else if (e.KeyData == Keys.Right) // expand node or select first child node
                {
                    if (TreeView.FocusedNode != null)
                    {
                        TreeListNode selectedNode = TreeView.FocusedNode;

                        // A collapsed node is expanded even if it has no children. Only a node
                        // that is already expanded moves on to its first child.
                        if (!selectedNode.Expanded)
                        {
                            //expand node if possible
                            selectedNode.Expanded = true;
                            return;
                        }
                        else if (selectedNode.HasChildren)
                        {
                            // HasChildren alone is not relied on; the node collection is checked
                            // for an entry before index 0 is read.
                            TreeListNode firstChildNode = (selectedNode.Nodes.Count > 0) ? selectedNode.Nodes[0] : null;
                            if (firstChildNode != null)
                            {
                                if (TreeView.OptionsSelection.MultiSelect == true)
                                {
                                    TreeView.Selection.Set(firstChildNode); 
                                }
                                TreeView.SetFocusedNode(firstChildNode);        //set focused node
                                return;
                            }
                        }
                    }
                }
                else if (e.KeyData == (Keys.Control | Keys.A))  //disable key event for strg + A for additional treeview features. handled in package view class
                {
                    // Ctrl+A is swallowed here so the tree does not apply its default behaviour;
                    // the existing comment says PackageView handles it.
                    e.SuppressKeyPress = true;
                    return;
                }
                else
                {
                    // All remaining shortcuts need a non-empty tree and at least one selected
                    // node. The first selected node is cast directly, so the selection must hold
                    // EntityTreeNodeBase instances.
                    if (TreeView.Nodes.Count > 0 && TreeView.Nodes[0] != null && TreeView.Selection.Count > 0)
                    {
                        // Get the selected node
                        EntityTreeNodeBase nodeSelected = (EntityTreeNodeBase)TreeView.Selection[0];
                        // Nodes without a Tag ignore every shortcut below. For the rest, the
                        // command cache is refreshed on each key press before a command is used.
                        if (nodeSelected.Tag != null)
                        {
                            // Get the list of gui commands
                            UpdateRequiredGuiCommands();

                            // rename
                            if (e.KeyCode == Keys.F2)
                            {
                                // Rename runs only if the command was found, is enabled and the
                                // node allows renaming. This is the only branch that sets
                                // e.Handled.
                                if (renameGuiCommand != null && renameGuiCommand.Enabled && nodeSelected.CanRename)
                                {
                                    e.Handled = true;
                                    renameGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
                                    return;
                                }
                            }
                            else if (e.KeyData == (Keys.Delete | Keys.Shift))
                            {
                                /* INFO: only package groups and packages can be deleted, other nodes are removed. */
                                if (nodeSelected is NamedEntityTreeNode<PackageGroup> || nodeSelected is NamedEntityTreeNode<Package>)
                                {
                                    // Package and package group nodes need an enabled delete
                                    // command and CanDelete. If either check fails, the key does
                                    // nothing, because the remove branch is the else of the type
                                    // test, not of this check. Only Shift+Delete reaches here; a
                                    // plain Delete key does not.
                                    if (deleteGuiCommand != null && deleteGuiCommand.Enabled && nodeSelected.CanDelete)
                                    {
                                        deleteGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
                                        return;
                                    }
                                }
                                else if (removeGuiCommand != null && removeGuiCommand.Enabled)
                                {
                                    // Every other node type is removed through the remove command,
                                    // with no CanDelete check.
                                    removeGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
                                    return;
                                }
                            }
                            else if (e.KeyData == Keys.Multiply)    //expand all selected nodes
                            {
                                // Numpad * expands each selected node by one level only.
                                // Suppressing the key press stops the character from also reaching
                                // the tree.
                                foreach (TreeListNode node in TreeView.Selection)
                                {
                                    node.Expanded = true;
                                }
                                e.SuppressKeyPress = true;
                                return;
                            }
                            else if (e.KeyData == (Keys.Alt | Keys.Enter))
                            {
                                // Alt+Enter only acts when multi-select is off. Because the
                                // branches test KeyData exactly, Alt+Enter never falls through to
                                // the plain Enter branch below.
                                if (!TreeView.OptionsSelection.MultiSelect)
                                {
                                    // Open properties (Object Inspector)
                                    if (propertyGuiCommand != null && propertyGuiCommand.Enabled)
                                    {
                                        object objectWhoseContextMenuBelongs = nodeSelected.ContextObject;
                                        if (objectWhoseContextMenuBelongs != null)
                                        {
                                            // The dialog manager comes from the tree's Tag, which
                                            // must hold an IServiceProvider that offers
                                            // IDialogManager. A dialog is shown only if one exists
                                            // for the single-item list built here.
                                            IDialogManager dialogManager = (TreeView.Tag as IServiceProvider).GetService(typeof(IDialogManager)) as IDialogManager;
                                            IList dialogManageObjects = new List<object>();
                                            dialogManageObjects.Add(objectWhoseContextMenuBelongs);
                                            if (dialogManager.ExistsDialog(dialogManageObjects))
                                            {
                                                dialogManager.ShowDialog(dialogManageObjects);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (e.KeyCode == Keys.Return) // open selectet object
                            {
                                if (nodeSelected != null)
                                {
                                    // Enter is turned into a left-button double click at the
                                    // node's location, so opening by keyboard follows the same
                                    // path as a double click in PackageView. Because KeyCode is
                                    // tested, Enter with Ctrl or Shift also reaches here.
                                    int x = nodeSelected.Location.X, y = nodeSelected.Location.Y;
                                    MouseEventArgs mea = new MouseEventArgs(MouseButtons.Left, 2, x, y, 0);
                                    packageViewClass.PackageView_NodeMouseDoubleClick(this, mea);
                                    return;
                                }
                            }
                            else if (e.KeyData == (Keys.Shift | Keys.F10))    //open context menu of selected node
                            {
                                // Shift+F10 and, further down, the Apps key both open the same
                                // context menu as a right click.
                                CallShowContextMenu();
                                return;
                            }
                            else if (e.KeyData == (Keys.Shift | Keys.Multiply))    //expand all selected nodes
                            {
                                // Shift+* and Alt+* behave exactly like numpad *, expanding the
                                // selected nodes by one level.
                                foreach (TreeListNode node in TreeView.Selection)
                                {
                                    node.Expanded = true;
                                }
                                e.SuppressKeyPress = true;
                                return;
                            }
                            else if (e.KeyData == (Keys.Alt | Keys.Multiply))    //expand all selected nodes
                            {
                                foreach (TreeListNode node in TreeView.Selection)
                                {
                                    node.Expanded = true;
                                }
                                e.SuppressKeyPress = true;
                                return;
                            }
                            else if (e.KeyData == Keys.Apps)    //open context menu of selected node
                            {
                                CallShowContextMenu();
                                return;                                
                            }
                            else if (e.KeyData == (Keys.Shift | Keys.Control | Keys.Alt | Keys.Multiply))    //fully expand all selected nodes and all children
                            {
                                // Ctrl+Shift+Alt+* expands each selected node and all of its
                                // descendants, unlike the one-level expansions above.
                                foreach (TreeListNode node in TreeView.Selection)
                                {
                                    node.Expanded = true;
                                    node.ExpandAll();
                                }
                                e.SuppressKeyPress = true;
                                return;
                            }
                        }
                    }
                }
            }
        }

        #endregion


        #region HELPER FUNCTIONS ---------------------------------------------------------------------------

        /// <summary>
        /// Updates the avialable gui commands for selecting the right function
        /// </summary>
        private void UpdateRequiredGuiCommands()
        {
            // Command names are built from the tree's Name, which the designer sets to
            // "extendedPackageView". For example, the rename command must be named
            // "RenameGuiCommand_extendedPackageView". The properties command uses no suffix, and
            // the remove name has no underscore ("RemoveGuiCommandextendedPackageView"). If
            // several commands match, the last one enumerated wins.
            foreach (IGuiCommand guiCommand in barKeeperConnection.GuiCommands.Values)
            {
                // Rename
                if (guiCommand.Name == "RenameGuiCommand_" + TreeView.Name)
                    renameGuiCommand = guiCommand;

                // Delete
                if (guiCommand.Name == "DeleteGuiCommand_" + TreeView.Name)
                    deleteGuiCommand = guiCommand;

                // Cut
                if (guiCommand.Name == "CutGuiCommand_" + TreeView.Name)
                    cutGuiCommand = guiCommand;

                // Copy
                if (guiCommand.Name == "CopyGuiCommand_" + TreeView.Name)
                    copyGuiCommand = guiCommand;

                // Paste
                if (guiCommand.Name == "PasteGuiCommand_" + TreeView.Name)
                    pasteGuiCommand = guiCommand;

                // Show Properties
                if (guiCommand.Name == "PropertiesGuiCommand")
                    propertyGuiCommand = guiCommand;

                // Remove
                if (guiCommand.Name == "RemoveGuiCommand" + TreeView.Name)
                    removeGuiCommand = guiCommand;
            }
        }

        /// <summary>
        /// Opens the context menu of the selected node
        /// </summary>
        private void CallShowContextMenu()
        {
            // The type check comes before the cast, so a non-entity first selection silently opens
            // no menu.
            if (TreeView.Selection.Count > 0 && TreeView.Selection[0] is EntityTreeNodeBase)
            {
                EntityTreeNodeBase entityTreeNodeBase = (EntityTreeNodeBase)TreeView.Selection[0];
                int x, y;
                x = entityTreeNodeBase.Location.X;
                y = entityTreeNodeBase.Location.Y;
                // Builds a single right-button click at the node's location and hands it to
                // PackageView, so the keyboard opens the same menu as a mouse right click.
                EntityTreeNodeMouseClickEventArgs eventArgs = new EntityTreeNodeMouseClickEventArgs((EntityTreeNodeBase)TreeView.Selection[0], MouseButtons.Right, 1, x, y);
                packageViewClass.OpenContextMenu(eventArgs);
            }
        }

        /// <summary>
        /// Selects the specified package group reference in the package view.
        /// </summary>
        /// <param name="packageGroupReferenceTargetOfEntity">Package group reference target of the entity</param>
        public void SelectPackageGroupReferenceInPackageView(PackageGroup packageGroupReferenceTargetOfEntity)
        {
            // The hosting window is brought to the front before any check, so this happens even
            // for a null or unresolvable group. The window property must therefore be set first.
            packageBarKeeperWindow.BringToFront();
            if (packageGroupReferenceTargetOfEntity != null)
            {
                // If the qualified name cannot be resolved, the first root node is selected
                // instead.
                if (packageGroupReferenceTargetOfEntity.CheckGetQualifiedName())
                {
                    // FullPath is compared in DrillTree against node paths after their backslashes
                    // are turned into forward slashes.
                    String treeNodePathToSelect = packageGroupReferenceTargetOfEntity.VisibleQualifiedName.FullPath;

                    if (treeNodePathToSelect != "" && treeNodePathToSelect.Length > 0)
                    {
                        // With an empty tree nothing is selected or focused, and no message is
                        // shown.
                        if (this.TreeView.Nodes.Count > 0 && this.TreeView.Nodes[0] != null)
                        {
                            bool treeNodeFound = DrillToTreeNode(treeNodePathToSelect); //recursively drill down the tree view to the specified node

                            // On a miss the first root node is selected, replacing whatever node
                            // the search left selected, and an info message names the group and
                            // the view.
                            if (!treeNodeFound)
                            {
                                FocusAndSelectTopLevelNode();
                                new LocateNotSuccessfullyInfoMessage(packageGroupReferenceTargetOfEntity.Name, Resources.PackageViewTitle).Submit().Display();
                            }
                            else
                            {
                                TreeView.Focus();
                            }
                        }
                    }
                    else
                    {
                        FocusAndSelectTopLevelNode();
                    }
                }
                else
                {
                    FocusAndSelectTopLevelNode();
                }
            }
            else
            {
                FocusAndSelectTopLevelNode();
            }
        }

        /// <summary>
        /// Focuses and selects the top level node when available 
        /// </summary>
        private void FocusAndSelectTopLevelNode()
        {
            // Focus is always moved to the tree. The selection is only reset when there is a root
            // node to select.
            TreeView.Focus();

            if (TreeView.Nodes.Count > 0)
            {
                TreeView.Selection.Clear();

                // In multi-select mode the selection is set explicitly; setting FocusedNode
                // afterwards updates focus in both modes.
                if (TreeView.OptionsSelection.MultiSelect == true)
                {
                    TreeView.Selection.Set(TreeView.Nodes[0]);
                }                
                TreeView.FocusedNode = TreeView.Nodes[0];
            }
        }

        /// <summary>
        /// Recursively drill down the package view trees to select the specified tree node
        /// </summary>
        /// <param name="treeNodePathToSelect">qualified path of the tree node to select</param>
        /// <returns>True -> node is selected successfully , otherwise false</returns>
        public bool DrillToTreeNode(string treeNodePathToSelect)
        {
            // The flag is passed by reference through every recursion level, so a match deep in
            // the tree stops the outer loops too.
            bool treeNodeFound = false;

            // Batches the expansions and selection changes of the search into one repaint.
            TreeView.BeginUpdate();

            DrillTree(TreeView.Nodes, treeNodePathToSelect, ref treeNodeFound);
            
            TreeView.EndUpdate();

            return treeNodeFound;
        }

        /// <summary>
        /// Drill down the package view trees to select the specified tree node
        /// </summary>
        /// <param name="treeNodeCollection">treenode collection to iterate</param>
        /// <param name="path">second level path of the tree node such as All Packages/Packages</param>
        /// <param name="treeNodeFound">indicates if the specified tree node was found or not</param>
        private void DrillTree(TreeListNodes treeNodeCollection, string path, ref bool treeNodeFound)
        {
            // Each node is cast to EntityTreeNodeBase by the foreach, so the collection must hold
            // only that type.
            foreach (EntityTreeNodeBase tn in treeNodeCollection)
            {
                // Once the flag is set, the remaining iterations at this and every outer level do
                // nothing.
                if (!treeNodeFound)
                {
                    // Each visited node becomes the selection in turn. After a failed search, the
                    // last visited node stays selected until the caller resets it.
                    TreeView.Selection.Clear();

                    if (TreeView.OptionsSelection.MultiSelect == true)
                    {
                        TreeView.Selection.Set(tn);
                    }

                    string treeNodePath = tn.Path;

                    //Note: there is a difference in the separators. 
                    //      Path (= node tag -> Qualified name) => "\"
                    //      GetPath => "/"
                    treeNodePath = treeNodePath.Replace("\\", "/");	//replace with "/" before "compare with path"

                    // Only an exact match after the separator conversion counts as found; the node
                    // is then selected and focused.
                    if (path == treeNodePath)
                    {
                        //node is found! -> visualization!!!

                        //visualise the node/tag
                        if (TreeView.OptionsSelection.MultiSelect == true)
                        {
                            TreeView.Selection.Set(tn);
                        }
                        TreeView.SetFocusedNode(tn);        //set focused node

                        treeNodeFound = true;
                        break; //-> that means here exit foreach loop, because of exit of the execution of the treeNodeCollection function
                    }
                    else
                    {
                        // This is a substring test, not a prefix test. Example: with path
                        // "All/Pkg/Sub", a node at "All/Pkg" is expanded and searched, and so is a
                        // node at "All/Pk". Branches expanded on the way stay expanded even if the
                        // match lies elsewhere.
                        if (path.IndexOf(treeNodePath) > -1)
                        {
                            tn.Expand();
                            DrillTree(tn.Nodes, path, ref treeNodeFound);
                        }
                    }
                }
            }
        }
        #endregion HELPER FUNCTIONS ---------------------------------------------------------------------


        #region COMPONENT DESIGNER -------------------------------------------------------------------------

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only components registered in the designer container are disposed here; the base
            // class disposes child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the controls of the package view.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.extendedPackageView = new ExtendedTreeList(this.components);
            this.packageViewToolbar = new ToolStrip();
            this.moveNodeUpToolbarButton = new ToolStripButton();
            this.moveNodeDownToolbarButton = new ToolStripButton();
            this.sortToolStripButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.searchWithinPackageManagerToolbarButton = new ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.extendedPackageView)).BeginInit();
            this.packageViewToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // extendedPackageView
            // 
            this.extendedPackageView.AllowDrop = true;
            this.extendedPackageView.Dock = DockStyle.Fill;
            this.extendedPackageView.EnableAppearanceSelectedCell = true;
            this.extendedPackageView.Location = new Point(0, 25);
            this.extendedPackageView.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.extendedPackageView.LookAndFeel.UseDefaultLookAndFeel = false;
            this.extendedPackageView.LookAndFeel.UseWindowsXPTheme = true;
            this.extendedPackageView.Name = "extendedPackageView";
            this.extendedPackageView.OptionsBehavior.AllowExpandOnDblClick = false;
            this.extendedPackageView.OptionsBehavior.DragNodes = true;
            this.extendedPackageView.OptionsBehavior.Editable = false;
            this.extendedPackageView.OptionsBehavior.ImmediateEditor = false;
            this.extendedPackageView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.extendedPackageView.OptionsSelection.MultiSelect = true;
            this.extendedPackageView.OptionsView.ShowColumns = false;
            this.extendedPackageView.OptionsView.ShowHorzLines = false;
            this.extendedPackageView.OptionsView.ShowIndicator = false;
            this.extendedPackageView.OptionsView.ShowVertLines = false;
            this.extendedPackageView.Size = new Size(302, 373);
            this.extendedPackageView.TabIndex = 0;
            this.extendedPackageView.KeyDown += new KeyEventHandler(this.ExtendedPackageView_KeyDown);
            // 
            // packageViewToolbar
            // 
            this.packageViewToolbar.GripStyle = ToolStripGripStyle.Hidden;
            this.packageViewToolbar.Items.AddRange(new ToolStripItem[] {
            this.moveNodeUpToolbarButton,
            this.moveNodeDownToolbarButton,
            this.sortToolStripButton,
            this.toolStripSeparator2,
            this.searchWithinPackageManagerToolbarButton});
            this.packageViewToolbar.Location = new Point(0, 0);
            this.packageViewToolbar.Name = "packageViewToolbar";
            this.packageViewToolbar.RenderMode = ToolStripRenderMode.System;
            this.packageViewToolbar.Size = new Size(302, 25);
            this.packageViewToolbar.TabIndex = 1;
            this.packageViewToolbar.Text = "PackageViewToolbar";
            // 
            // moveNodeUpToolbarButton
            // 
            this.moveNodeUpToolbarButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.moveNodeUpToolbarButton.Image = Resources._030414_16_I0;
            this.moveNodeUpToolbarButton.ImageTransparentColor = Color.Magenta;
            this.moveNodeUpToolbarButton.Name = "moveNodeUpToolbarButton";
            this.moveNodeUpToolbarButton.Size = new Size(23, 22);
            // 
            // moveNodeDownToolbarButton
            // 
            this.moveNodeDownToolbarButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.moveNodeDownToolbarButton.Image = Resources._030415_16_I0;
            this.moveNodeDownToolbarButton.ImageTransparentColor = Color.Magenta;
            this.moveNodeDownToolbarButton.Name = "moveNodeDownToolbarButton";
            this.moveNodeDownToolbarButton.Size = new Size(23, 22);
            // 
            // sortToolStripButton
            // 
            this.sortToolStripButton.Name = "sortToolStripButton";
            this.sortToolStripButton.Size = new Size(32, 22);
            this.sortToolStripButton.Text = "Sort";
            this.sortToolStripButton.Click += new EventHandler(this.sortToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // searchWithinPackageManagerToolbarButton
            // 
            this.searchWithinPackageManagerToolbarButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.searchWithinPackageManagerToolbarButton.Image = Resources._030416_16;
            this.searchWithinPackageManagerToolbarButton.ImageTransparentColor = Color.Magenta;
            this.searchWithinPackageManagerToolbarButton.Name = "searchWithinPackageManagerToolbarButton";
            this.searchWithinPackageManagerToolbarButton.Size = new Size(23, 22);
            // 
            // PackageViewControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.extendedPackageView);
            this.Controls.Add(this.packageViewToolbar);
            this.Name = "PackageViewControl";
            this.Size = new Size(302, 398);
            ((System.ComponentModel.ISupportInitialize)(this.extendedPackageView)).EndInit();
            this.packageViewToolbar.ResumeLayout(false);
            this.packageViewToolbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion COMPONENT DESIGNER ----------------------------------------------------------------------
    }
}

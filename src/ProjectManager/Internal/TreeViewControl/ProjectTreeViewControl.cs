using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using torneTec.SystemDesk.Components.Internal.ExtendedTree;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Entities.EntityFoundation;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Components.ProjectManager.Messages;
using torneTec.SystemDesk.Components.Internal.TreeViewSearch;
using torneTec.SystemDesk.Components.Internal.FindUsagesResultView;
using DevExpress.XtraTreeList.Nodes;
using System.Linq;

namespace torneTec.SystemDesk.Components.ProjectManager.Internal.TreeViewControl
{
  using Resources = global::torneTec.SystemDesk.Components.Properties.Resources;

  /// <summary>
  /// contains the graphical representation (TreeView) of the project structure
  /// </summary>
  internal class ProjectTreeViewControl : UserControl
  { 
    #region Private variables

    /// <summary>
    /// The ProjectTreeView instance
    /// </summary>
    private ProjectTreeView projectTreeView;

    /// <summary>
    /// The connection to the BarKeeper service.
    /// </summary>
    private IBarKeeper barKeeperConnection;

    /// <summary>
    /// The BarKeeper TreeView window containing the TreeView control in the ApplicationWindow of SystemDesk.
    /// </summary>
    private IWindow projectBarKeeperWindow;

    /// <summary>
    /// The connection to the Pool service
    /// </summary>
    private IPoolProject poolConnection;

    #endregion

    #region Goals of SystemDesk 3.0 Architecture Conformance Guideline 

    /// <summary>
    /// Connects to the specific GuiCommand needed for the Rename operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for renaming, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand renameGuiCommand;

    /// <summary>
    /// Connects to the specific GuiCommand needed for the Delete operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for deleting, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand deleteGuiCommand;

    /// <summary>
    /// Connects to the specific GuiCommand needed for the RemoveFrom operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for remove from, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand removeGuiCommand;

    /// <summary>
    /// Connects to the specific GuiCommand needed for the Cut operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for cutting, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand cutGuiCommand;

    /// <summary>
    /// Connects to the specific GuiCommand needed for the Copy operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for copying, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand copyGuiCommand;

    /// <summary>
    /// Connects to the specific GuiCommand needed for the Paste operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for pasting, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand pasteGuiCommand;

    /// <summary>
    /// Connects to the specific GuiCommand needed for the Property operation.
    /// </summary>
    /// <remarks>
    /// Indirection is needed because the GuiCommand is defined in the ProjectManager Part
    /// that is instantiating this GUI component. However, the GUI component needs to access 
    /// the functionality for show property dialogs, because it is triggered through the context menu.
    /// </remarks>
    private IGuiCommand propertyGuiCommand;

    /// <summary>
    /// Counter used to give each result window of the unused elements search a unique name.
    /// </summary>
    private int windowCounter;

    #endregion

    #region Designer fields

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ContextMenuStrip treeNodeContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem Properties;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private ExtendedTreeList extendedTree;
    private System.Windows.Forms.ToolStrip projectTreeViewToolbar;
    private System.Windows.Forms.ToolStripButton moveNodeUpToolbarButton;
    private System.Windows.Forms.ToolStripButton moveNodeDownToolbarButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton searchWithinProjectExplorerToolbarButton;
    private System.Windows.Forms.ToolStripButton sortToolStripButton;
    private System.Windows.Forms.ToolStripButton findUnusedElements_ToolStripButton;

    #endregion

    #region Cosntructors

    /// <summary>
    /// TreeViewControl constructor
    /// </summary>
    public ProjectTreeViewControl()
    {
      this.InitializeComponent();

      if (!DesignMode)
      {
        this.Dock = DockStyle.Fill;

        extendedTree.SelectImageList = EntityTreeNodeBase.TreeNodeIcons;

        var imgList = this.extendedTree.SelectImageList as System.Windows.Forms.ImageList;
        if (imgList != null)
        {
          imgList.ImageSize = new Size(16, 16);
          // The extra icon is added under its key to the shared node image list. That list is only
          // changed when it is a WinForms ImageList.
          imgList.Images.Add("_030407_16", Resources._030407_16);
        }
        
      }

      this.moveNodeUpToolbarButton.Image = Resources._030414_16_I0;
      this.moveNodeUpToolbarButton.ToolTipText = Resources.MoveNodeUpToolbarButtonTooltip;
      this.moveNodeUpToolbarButton.AutoToolTip = false;
      this.moveNodeDownToolbarButton.Image = Resources._030415_16_I0;
      this.moveNodeDownToolbarButton.ToolTipText = Resources.MoveNodeDownToolbarButtonTooltip;
      this.moveNodeDownToolbarButton.AutoToolTip = false;
      this.searchWithinProjectExplorerToolbarButton.Image = Resources._030416_16;
      this.searchWithinProjectExplorerToolbarButton.ToolTipText = Resources.SearchWithinProjectExplorerToolbarButtonTooltip;
      this.searchWithinProjectExplorerToolbarButton.AutoToolTip = false;

      this.sortToolStripButton.Text = Resources.SortButtonText;
      this.sortToolStripButton.ToolTipText = Resources.SortButtonTooltipText;
      this.sortToolStripButton.AutoToolTip = false;

      this.findUnusedElements_ToolStripButton.Text = Resources.UnusedElementsButtonText;
      this.findUnusedElements_ToolStripButton.ToolTipText = Resources.UnusedElementsButtonTooltipText;
      this.findUnusedElements_ToolStripButton.AutoToolTip = false;

      // initialization of the Toolbuttons 
      this.moveNodeUpToolbarButton.Enabled = false;
      // All toolbar buttons start disabled; the owner enables them through the public properties.
      this.moveNodeDownToolbarButton.Enabled = false;
      this.searchWithinProjectExplorerToolbarButton.Enabled = false;
      this.sortToolStripButton.Enabled = false;
      this.findUnusedElements_ToolStripButton.Enabled = false;
    }

    #endregion

    #region Public: properties

    public ToolStripButton SortToolStripButton => this.sortToolStripButton;

    public ToolStripButton FindUnusedElementsToolStripButton => findUnusedElements_ToolStripButton;

    public ToolStripButton SearchWithinProjectExplorerToolbarButton => searchWithinProjectExplorerToolbarButton;

    public ProjectTreeView ProjectTreeView
    {
      get
      {
        return projectTreeView;
      }
      
      set
      {
        if (projectTreeView != value)
        {
          projectTreeView = value;
        }
      }
    }  

    /// <summary>
    /// Method to provide the TreeList of the project for the parent component.
    /// </summary>
    public ExtendedTreeList TreeView
    {
      get { return extendedTree; }
    }

    /// <summary>
    /// Property to get an access to the BarKeeper service.
    /// </summary>
    public IBarKeeper BarKeeperConnection
    {
      get { return barKeeperConnection; }
      set { barKeeperConnection = value; }
    }

    /// <summary>
    /// Property to get an access to the BarKeeper TreeView window containing the project TreeView.
    /// </summary>
    public IWindow ProjectBarKeeperWindow
    {
      get { return projectBarKeeperWindow; }
      set { projectBarKeeperWindow = value; }
    }

    /// <summary>
    /// Property to get an access to the Pool service.
    /// </summary>
    public IPoolProject PoolConnection
    {
      get { return poolConnection; }
      set { poolConnection = value; }
    }

    public bool EnabledMoveNodeUpToolbarButton
    {
      get { return moveNodeUpToolbarButton.Enabled; }
      set { moveNodeUpToolbarButton.Enabled = value; }
    }

    public bool EnabledMoveNodeDownToolbarButton
    {
      get { return moveNodeDownToolbarButton.Enabled; }
      set { moveNodeDownToolbarButton.Enabled = value; }
    }

    public bool EnabledSearchWithinProjectExplorerToolbarButton
    {
      get { return searchWithinProjectExplorerToolbarButton.Enabled; }
      set { searchWithinProjectExplorerToolbarButton.Enabled = value; }
    }

    #endregion

    #region Eventhandlers: toolbar

    /// <summary>
    /// Method that handles the event that arises when the user clicks on a MoveUp toolbar button.
    /// Responsible for the move up of a selected node.
    /// </summary>
    /// <param name="sender">normal System.Object</param>
    /// <param name="e">normal System.EventArgs</param>
    private void MoveNodeUpToolbarButton_Click(object sender, EventArgs e)
    {
      // Nodes are moved in ascending index order so the topmost selected node moves first. Two
      // adjacent selected nodes therefore keep their relative order instead of swapping with each
      // other.
      var list = TreeView.Selection.OfType<EntityTreeNodeBase>().OrderBy(item => TreeView.GetNodeIndex(item)).ToList();
      if (list.Count > 0)
      {
        try
        {
          TreeView.BeginUpdate();
          var parent = list[0].Parent;
          // Only the parent of the first selected node is checked. If the children are kept
          // sorted, sorting is switched off first so the manual move is not undone by the sort.
          if (parent != null && parent.AreChildsSorted)
          {
            parent.SetChildsSorted(false);
          }
          foreach (EntityTreeNodeBase entityTreeNode in list)
          {
            entityTreeNode.MoveUp();
          }
        }
        finally 
        {
          TreeView.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Method that handles the event that arises when the user clicks on a MoveDown toolbar button.
    /// Responsible for the move done of a selected node.
    /// </summary>
    /// <param name="sender">normal System.Object</param>
    /// <param name="e">normal System.EventArgs</param>
    private void MoveNodeDownToolbarButton_Click(object sender, EventArgs e)
    {
      // Nodes are moved in descending index order so the lowest selected node moves down first.
      // Adjacent selected nodes then keep their order; ascending order would push a node into its
      // selected neighbour.
      var list = TreeView.Selection.OfType<EntityTreeNodeBase>().OrderByDescending(item => TreeView.GetNodeIndex(item)).ToList();
      if (list.Count > 0)
      {
        try
        {
          TreeView.BeginUpdate();
          var parent = list[0].Parent;
          if (parent != null && parent.AreChildsSorted)
          {
            parent.SetChildsSorted(false);
          }
          foreach (EntityTreeNodeBase entityTreeNode in list)
          {
            entityTreeNode.MoveDown();
          }
        }
        finally 
        {
          TreeView.EndUpdate();
        }
      }
    }

    private void SortToolStripButtonClick(object sender, EventArgs e)
    {
      // Every SortMessage submitted while this context is active is grouped under it.
      // Each branch removes the context, the sorting one also when a node throws.
      new Messages.SortMessage(Resources.SortingBegin).Submit().SetAsContext();

      // Only selected nodes that implement ISortableTreeNode take part. An empty result reports
      // that sorting is not possible and touches nothing.
      var list = TreeView.Selection.OfType<ISortableTreeNode>().ToList();
      if (list.Count > 0)
      {
        try
        {
          TreeView.BeginUpdate();
          foreach (ISortableTreeNode sortableTreeNode in list)
          {
            if (sortableTreeNode.AreChildsSortable)
            {
              // Switching sorting on applies a one-time sort of the children. Switching it off
              // straight away leaves them in sorted order but still movable with the up and down
              // buttons.
              sortableTreeNode.SetChildsSorted(true);
              sortableTreeNode.SetChildsSorted(false);
            }
          }
        }
        finally
        {
          // EndUpdate and the "done" message run even if a node throws, so the tree is never left
          // frozen.
          TreeView.EndUpdate();
          new Messages.SortMessage(Resources.SortingDone).Submit();
          MessageForwarder.RemoveContext();
        }
      }
      else
      {
        new Messages.SortMessage(Resources.SortingNotPossible).Submit();
        MessageForwarder.RemoveContext();
      }
    }

    /// <summary>
    /// Method that handles the event that arises when the user clicks on a search toolbar button.
    /// Begins the search for a specfic term within the nodes of this TreeView.
    /// </summary>
    /// <param name="sender">normal System.Object</param>
    /// <param name="e">normal System.EventArgs</param>
    private void SearchWithinProjectExplorerToolbarButton_Click(object sender, EventArgs e)
    {
      var treeViewSearch = new TreeViewSearch(this)
      {
        Owner = this.ParentForm
      };

      treeViewSearch.Show();
    }

    private void FindUnusedElements_ToolStripButton_Click(object sender, EventArgs e)
    {
      // The wait cursor is reset in the finally block, so it never stays after an error.
      barKeeperConnection.ApplicationWindow.Cursor = Cursors.WaitCursor;

      // The search is bracketed by BeginSearchMessage and EndSearchMessage. The finally block
      // guarantees the end message and the context removal even when the search throws.
      new BeginSearchMessage().Submit().SetAsContext();

      try
      {
        //get search results
        IEnumerable<SearchResultStruct> unusedList = null;
        // Without a pool connection nothing is searched and no message is shown.
        if (poolConnection != null)
        {
          unusedList = poolConnection.GetUnusedLibraryElements();

          if (unusedList.Any())
          {
            // The counter is only incremented when results exist, so each result window gets a
            // fresh name. For example, the second search with results creates
            // "FindNotUsedResultViewWindow_2" and leaves the first window open.
            windowCounter++;
            string windowName = "FindNotUsedResultViewWindow_" + windowCounter;

            IWindow barKeeperResultWindow = barKeeperConnection.Windows.Create(windowName, Resources.FindNotUsedResultViewCaption, DockingState.Bottom, false);
            FindUsagesResultView findUsagesGuiControl = new FindUsagesResultView(this);
            findUsagesGuiControl.Dock = DockStyle.Fill;
            barKeeperResultWindow.Content.Controls.Add(findUsagesGuiControl);
            barKeeperResultWindow.WindowIcon = Resources.FindUnusedIcon_16;
            barKeeperResultWindow.Visible = true;

            //fill treeview of result window
            this.FillTreeViewOfFindNotUsedResultView(unusedList, findUsagesGuiControl);

            //bring result view to front
            barKeeperResultWindow.BringToFront();
          }
          else
          {
            // No unused elements means no window is created; the user only gets an information
            // message.
            new FindUsagesMessage(Resources.FindUsagesMessage4).Submit().Display();
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is reported twice: once as an error with the full exception text, and once
        // as a user-facing message.
        new ErrorMessage(DialogFormat.Abort, ex.ToString() ){ ModuleName = "ProjectManager" }.Submit();

        new FindUsagesMessage(Resources.FindUsagesMessage3).Submit().Display();
      }
      finally
      {
        new EndSearchMessage().Submit();
        MessageForwarder.RemoveContext();
        barKeeperConnection.ApplicationWindow.Cursor = Cursors.Default;
      }
    }

    #endregion 

        #region Eventhandlers: GUI

    private void FillTreeViewOfFindNotUsedResultView(
          IEnumerable<SearchResultStruct> resultList,
      FindUsagesResultView findUsagesGuiControl)
    {
      // Each result window gets its own image list because the image indices below are positions
      // in this list.
      ImageList newResultImageList = new ImageList();
      newResultImageList.ColorDepth = ColorDepth.Depth32Bit;
      newResultImageList.TransparentColor = Color.Transparent;

      findUsagesGuiControl.ResultTreeView.ImageList = newResultImageList;
      findUsagesGuiControl.Disposed += (sender, e) => newResultImageList.Dispose();
      int imageCounter = 0;
      string visibleQualifiedNameString = string.Empty;

      // The result tree is filled between BeginUpdate and EndUpdate so it repaints only once.
      findUsagesGuiControl.ResultTreeView.BeginUpdate();

      #region filling of result list

      // Image index 0 is always the library icon used by the parent node. Result images start at
      // index 1.
      newResultImageList.Images.Add(Entities.EntityFoundation.Core.BaseElement.DefaultImageOfElement<ProjectLibrary>());
      imageCounter++;
      // This text is only a placeholder. It is replaced by the count text once all results have
      // been added.
      TreeNode parentNode = new TreeNode("Initializer... in ProjectLibrary", 0, 0);
      parentNode.Tag = null;
      findUsagesGuiControl.ResultTreeView.Nodes.Add(parentNode);

      // Exactly one image is added per result, either its own image or a fallback, so the node
      // built from the n-th result uses image n. For example, the third result uses image index 3.
      foreach (SearchResultStruct resultStruct in resultList)
      {
        if (resultStruct.DefaultImage != null)
        {
          newResultImageList.Images.Add(resultStruct.DefaultImage);
        }
        else
        {
          newResultImageList.Images.Add(Resources._032803_16_I0);
        }

        // Only named entities contribute the bracketed path that is appended to the node text.
        visibleQualifiedNameString = string.Empty;
        if (resultStruct.Element is INamedEntity)
        {
          var foundNode = resultStruct.Element as INamedEntity;
          visibleQualifiedNameString = "  [" + ((IBrowsableEntity)foundNode).VisibleQualifiedName.FullPath + "]";
        }
      TreeNode node = new TreeNode(resultStruct.NameOfElement + visibleQualifiedNameString, imageCounter, imageCounter);
        node.Tag = resultStruct;

        parentNode.Nodes.Add(node);
        // The counter stays in step with the image list because every iteration adds one image and
        // one node.
        imageCounter++;
      }

      //some final things to set :
      parentNode.Text = string.Format(Resources.NotUsedInProjectLibrary, parentNode.Nodes.Count); ;
      // The parent node is expanded so the results are visible without an extra click.
      parentNode.Expand();
      #endregion

      findUsagesGuiControl.ResultTreeView.EndUpdate();

      //some final things to set :
      findUsagesGuiControl.NumberOfResultsStripText = Resources.NumberOfResultsCaption + " " + parentNode.Nodes.Count;
      // The path strip is cleared because no single result is selected yet.
      findUsagesGuiControl.PathVisibleQualifiedStripText = string.Empty;
    }

    /// <summary>
    /// ProjectTreeViewControl's KeyDown event handler
    /// </summary>
    /// <param name="sender">normal System.Object</param>
    /// <param name="e">normal System.Windows.Forms.KeyEventArgs</param>
    private void ExtendedTree_KeyDown(object sender, KeyEventArgs e)
    {
      // Keys are only handled when they come from the tree itself and the control can take focus.
      if (this.CanFocus && sender == extendedTree)
      {
        // handle keys .....
        switch (e.KeyCode)
        {            
          case Keys.F1:
            {              
              // F1 shows help for context 1 and ends handling. It does not depend on any
              // selection.
              IHelpContext helpContext = ProjectManagerPart.CreateHelpContext(1);
              if (helpContext != null)
              {
                helpContext.Show();
              }

              return;
            }
        }

        // Left collapses an expanded node first. Only when the node is already collapsed, or has
        // no children, does Left move to the parent.
        if (e.KeyData == Keys.Left)
        {
          if (TreeView.FocusedNode != null)
          {
            TreeListNode focusedNode = TreeView.FocusedNode;
            if (focusedNode.Expanded && focusedNode.HasChildren)
            {
              focusedNode.Expanded = false;
              return;
            }

            if(focusedNode.ParentNode != null)
            {
              // The selection is only set explicitly when multiselect is on. Otherwise setting the
              // focused node is enough.
              if(TreeView.OptionsSelection.MultiSelect)
              {
                TreeView.Selection.Set(focusedNode.ParentNode);               
              }

              TreeView.SetFocusedNode(focusedNode.ParentNode);
              return;
            }
          }
        }
        else if (e.KeyData == Keys.Right)
        {
          if (TreeView.FocusedNode != null)
          {
            TreeListNode focusedNode = TreeView.FocusedNode;

            // Right expands a collapsed node first. A second Right moves to the first child.
            if(!focusedNode.Expanded)
            {
              focusedNode.Expanded = true;
              return;
            }

            if (focusedNode.HasChildren)
            {
              TreeListNode firstChildNode = focusedNode.Nodes.Count > 0  ? focusedNode.Nodes[0] : null;
              if (firstChildNode != null)
              {
                if (TreeView.OptionsSelection.MultiSelect)
                {
                  TreeView.Selection.Set(firstChildNode);
                }

                TreeView.SetFocusedNode(firstChildNode);
                return;
              }
            }
          }
        }
        else if(e.KeyData == (Keys.A | Keys.Control))
        {
          // Ctrl+A is swallowed so the tree does not select all nodes.
          e.SuppressKeyPress = true;
          return;
        }
        else if (TreeView.Nodes.Count > 0 && TreeView.Nodes[0] != null && TreeView.Selection.Count > 0)
        {
          // The first selected node must be an EntityTreeNodeBase, otherwise this cast throws.
          // Only it decides the Can... checks, even when several nodes are selected.
          EntityTreeNodeBase selectedNode = (EntityTreeNodeBase)TreeView.Selection[0];

          // Nodes without a Tag ignore all of the following shortcuts.
          if (selectedNode.Tag != null)
          {
            // The commands are looked up again on every key press, so each shortcut uses whatever
            // command is currently registered under the expected name.
            UpdateRequiredGuiCommands();

            if (e.KeyCode == Keys.F2)
            {
              // A shortcut runs its command only if the command was found, is enabled, and the
              // node allows the action. In every case the key ends handling here.
              if (renameGuiCommand != null && renameGuiCommand.Enabled && selectedNode.CanRename)
              {
                e.Handled = true;
                renameGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            // KeyData compares the exact key combination, so Shift+Delete deletes the element
            // while a plain Delete only removes it.
            if (e.KeyData == (Keys.Delete | Keys.Shift))
            {
              if (deleteGuiCommand != null && deleteGuiCommand.Enabled && selectedNode.CanDelete)
              {
                deleteGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            if (e.KeyData == Keys.Delete)
            {
              if (removeGuiCommand != null && removeGuiCommand.Enabled && selectedNode.CanDelete)
              {
                removeGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            // Plain '*', Shift+'*' and Alt+'*' expand only one level of every selected node.
            // Ctrl+Shift+Alt+'*' expands whole subtrees.
            if (e.KeyData == Keys.Multiply)//'*' 
            {
              foreach (TreeListNode selectedTreeListNode in TreeView.Selection)
              {
                selectedTreeListNode.Expanded = true;
              }
              e.SuppressKeyPress = true;
              return;
            }

            if (e.KeyData == (Keys.X | Keys.Control))
            {
              if (cutGuiCommand != null && cutGuiCommand.Enabled && selectedNode.CanCut)
              {
                cutGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            if (e.KeyData == (Keys.C | Keys.Control))
            {
              if (copyGuiCommand != null && copyGuiCommand.Enabled && selectedNode.CanCopy)
              {
                copyGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            // Ctrl+Insert is a second copy shortcut next to Ctrl+C, with the same checks.
            if (e.KeyData == (Keys.Insert | Keys.Control))
            {
              if (copyGuiCommand != null && copyGuiCommand.Enabled && selectedNode.CanCopy)
              {
                copyGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            if (e.KeyData == (Keys.V | Keys.Control))
            {
              if (pasteGuiCommand != null && pasteGuiCommand.Enabled && selectedNode.CanPaste)
              {
                pasteGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            // Ctrl+F opens the search only when its toolbar button is enabled, so it follows the
            // same rule as the button.
            if (e.KeyData == (Keys.F | Keys.Control))
            {
              if (searchWithinProjectExplorerToolbarButton.Enabled)
              {
                SearchWithinProjectExplorerToolbarButton_Click(null, EventArgs.Empty);
              }
              return;
            }

            // Shift+Insert is a second paste shortcut next to Ctrl+V.
            if (e.KeyData == (Keys.Insert | Keys.Shift))
            {
              if (pasteGuiCommand != null && pasteGuiCommand.Enabled && selectedNode.CanPaste)
              {
                pasteGuiCommand.CallPrimaryEventHandler(EventArgs.Empty);
              }
              return;
            }

            // Shift+F10 and the Apps key both open the context menu at the selected node.
            if (e.KeyData == (Keys.F10 | Keys.Shift))
            {
              this.CallShowContextMenu();
              return;
            }

            if (e.KeyData == (Keys.Multiply | Keys.Shift))
            {
              foreach (TreeListNode selectedTreeListNode in TreeView.Selection)
              {
                selectedTreeListNode.Expanded = true;
              }
              e.SuppressKeyPress = true;
              return;
            }

            if (e.KeyData == (Keys.Multiply | Keys.Alt))
            {
              foreach (TreeListNode selectedTreeListNode in TreeView.Selection)
              {
                selectedTreeListNode.Expanded = true;
              }
              e.SuppressKeyPress = true;
              return;
            }

            if (e.KeyData == Keys.Apps)
            {
              this.CallShowContextMenu();
              return;
            }

            if (e.KeyData == (Keys.Multiply | Keys.Shift | Keys.Control | Keys.Alt))//'*' 
            {
              foreach (TreeListNode selectedTreeListNode in TreeView.Selection)
              {
                selectedTreeListNode.Expanded = true;
                selectedTreeListNode.ExpandAll();
              }
              e.SuppressKeyPress = true;
              return;
            }

            // Alt+Return must be checked before the plain Return test below. That test compares
            // only KeyCode and would also match Alt+Return.
            if (e.KeyData == (Keys.Return | Keys.Alt))
            {
              if (propertyGuiCommand != null && propertyGuiCommand.Enabled)
              {
                object contextObject = selectedNode.ContextObject;
                if (contextObject != null)
                {
                  // The dialog manager is taken from the tree's Tag, which must be an
                  // IServiceProvider offering IDialogManager.
                  IDialogManager dialogManager =
                        (this.TreeView.Tag as IServiceProvider).GetService(typeof(IDialogManager)) as IDialogManager;

                  System.Collections.IList selection = new System.Collections.Generic.List<object>();
                  selection.Add(contextObject);

                  // A dialog is shown only when one exists for this single-object selection.
                  if (dialogManager.ExistsDialog(selection))
                  {
                    dialogManager.ShowDialog(selection);
                  }
                }
              }
              return;
            }

            if (e.KeyCode == Keys.Return)
            {
              if (selectedNode != null)
              {
                int x = selectedNode.Location.X;
                int y = selectedNode.Location.Y;

                // Return is turned into a left double click (click count 2) at the node's location
                // and handed to the tree's double-click handler.
                MouseEventArgs mouseDoubleClick = new MouseEventArgs(MouseButtons.Left, 2, x, y, 0);
                this.projectTreeView.ProjectTreeView_NodeMouseDoubleClick(this, mouseDoubleClick);
              }
              return;
            }
          }
        }
      }
    }

    #endregion 

    #region Private: helpers

    /// <summary>
    /// This helper method is used to update the required GuiCommand instances right
    /// before doing the set of actions associated with the respective action that has
    /// been choosen.
    /// </summary>
    private void UpdateRequiredGuiCommands()
    {
      // The Rename and Remove commands are matched by a name that includes the tree's Name, so
      // each tree finds its own instance. The Edit... and Properties commands are shared names.
      // Commands that are not found keep their previous value.
      foreach (IGuiCommand commands in barKeeperConnection.GuiCommands.Values)
      {
        if (commands.Name == "RenameGuiCommand_" + TreeView.Name)
        {
          this.renameGuiCommand = commands;
        }
        if (commands.Name == "EditDeleteGuiCommand")
        {
          this.deleteGuiCommand = commands;
        }
        if (commands.Name == "RemoveGuiCommand_" + TreeView.Name)
        {
          this.removeGuiCommand = commands;
        }
        if (commands.Name == "EditCutGuiCommand")
        {
          this.cutGuiCommand = commands;
        }
        if (commands.Name == "EditCopyGuiCommand")
        {
          this.copyGuiCommand = commands;
        }
        if (commands.Name == "EditPasteGuiCommand")
        {
          this.pasteGuiCommand = commands;
        }
        if (commands.Name == "PropertiesGuiCommand")
        {
          this.propertyGuiCommand = commands;
     }
      }
    }

    private void CallShowContextMenu()
    {
      // The context menu opens only for a selected EntityTreeNodeBase. It is passed to
      // OpenContextMenu as a single right click at the node's location.
      if (TreeView.Selection.Count > 0 && TreeView.Selection[0] is EntityTreeNodeBase)
      {
        EntityTreeNodeBase selectedNode = (EntityTreeNodeBase)TreeView.Selection[0];

        int x = selectedNode.Location.X;
        int y = selectedNode.Location.Y;

        EntityTreeNodeMouseClickEventArgs eventArgs = new EntityTreeNodeMouseClickEventArgs((EntityTreeNodeBase)TreeView.Selection[0], MouseButtons.Right, 1, x, y);

        projectTreeView.OpenContextMenu(eventArgs);
      }
    }

    #endregion

    #region Public: select nodes in the BarKeeper tree view

    public void SelectInProjectExplorer(BaseElement entity)
    {
      // The explorer window is always brought to the front, even when nothing can be located.
      this.projectBarKeeperWindow.BringToFront();

      if (entity != null)
      {
        if(entity is INamedEntity)
        {
          INamedEntity namedEntityArg = (INamedEntity)entity;
          // Every failure path, whether null, unnamed, without a qualified name or with an empty
          // path, ends with the top-level node focused and selected.
          if (namedEntityArg.CheckGetQualifiedName())
          {
            string visibleQualifiedName = namedEntityArg.VisibleQualifiedName.FullPath;

            if (visibleQualifiedName != "" && visibleQualifiedName.Length > 0)
            {
              if (TreeView.Nodes.Count > 0 && TreeView.Nodes[0] != null)
              {
                // If the path is not found, the top node is selected and the user is told the
                // element could not be located.
                bool nodeFound = this.DrillToTreeNode(visibleQualifiedName);
                if (nodeFound == false)
                {
                  this.FocusAndSelectTopLevelNode();
                  new LocateNotSuccessfullyInfoMessage(namedEntityArg.Name, Resources.ProjectExplorerTitle).Submit().Display();
                }
                else
                {
                  TreeView.Focus();
                }
              }
            }
            else
            {
              this.FocusAndSelectTopLevelNode();
            }
          }
          else
          {
            this.FocusAndSelectTopLevelNode();
          }
        }
        else
        {
          this.FocusAndSelectTopLevelNode();
        }
      }
      else
      {
        this.FocusAndSelectTopLevelNode();
      }
    }

    public bool DrillToTreeNode(string treeNodePathToSelect)
    {
      bool found = false;
      // The tree is frozen while the search expands branches, so it repaints only once.
      TreeView.BeginUpdate();
      this.DrillTreeForEntity(TreeView.Nodes, treeNodePathToSelect, ref found);
      TreeView.EndUpdate();

      return found;
    }

    /// <summary>
    /// recursive method to find the right TreeNode
    /// </summary>
    /// <param name="treeNodeCollection"></param>
    /// <param name="path"></param>
    /// <param name="treeNodeFound"></param>
    private void DrillTreeForEntity( TreeListNodes treeNodeCollection,
                                      string path, 
                                      ref bool treeNodeFound)
    {
        // Every node in the collection must be an EntityTreeNodeBase, otherwise the foreach cast
        // throws.
        foreach (EntityTreeNodeBase tNode in treeNodeCollection)
        {
          if (!treeNodeFound)
          { 
            string entryPath = tNode.Path;
            // The node path is normalised to the form of a visible qualified name: forward slashes
            // and "LocalTypes" without a space.
            entryPath = entryPath.Replace("\\", "/");
            entryPath = entryPath.Replace("/Local Types", "/LocalTypes");

            // Every " : ..." segment is cut out up to the next slash. For example, "Pkg/Comp :
            // Type/Sub" becomes "Pkg/Comp/Sub", and a trailing "Pkg/Comp : Type" becomes
            // "Pkg/Comp".
            while (entryPath.Contains(" : "))
            {
              int startIndex = entryPath.IndexOf(" : ");
              int endIndex = entryPath.IndexOf("/", startIndex);

              if (endIndex > startIndex)
              {
                entryPath = entryPath.Remove(startIndex, endIndex - startIndex);
              }
              else
              {
                entryPath = entryPath.Substring(0, startIndex);
              }
            }

            if (path == entryPath  && !treeNodeFound)
            {
              if (TreeView.OptionsSelection.MultiSelect)
              {
                TreeView.Selection.Set(tNode);
              }

              this.TreeView.SetFocusedNode(tNode);
              this.TreeView.MakeNodeVisible(tNode);
              treeNodeFound = true;
              // The flag is passed by ref, so a match also stops the loops at all outer levels.
              break;
            }
            else if (path.IndexOf(entryPath) > -1 && !treeNodeFound)
            {
              tNode.Expand();
              this.DrillTreeForEntity(tNode.Nodes, path, 
                                            ref treeNodeFound);
            }
        }
      }
    }    

    /// <summary>
    /// Method to select a item at the TreeView of the Project explorer/browser in the BarKeeper window
    /// by String.  0_ApplicationLogic/0.2_RequestHandling/CreateReport
    /// </summary>
    public void SelectInProjectExplorerByString(string pathInTreeView)
    {
      this.projectBarKeeperWindow.BringToFront();

      // An empty path only focuses the top node; no message is shown.
      if (pathInTreeView != "" && pathInTreeView.Length > 0)
      {
        if (TreeView.Nodes.Count > 0 && TreeView.Nodes[0] != null)
        {
          bool nodeFound = this.DrillToTreeNode(pathInTreeView);
          if (nodeFound == false)
          {
            this.FocusAndSelectTopLevelNode();
            new LocateNotSuccessfullyInfoMessage(pathInTreeView, Resources.ProjectExplorerTitle).Submit().Display();
          }
          else
          {
            TreeView.Focus();
          }
        }
      }
      else
      {
        this.FocusAndSelectTopLevelNode();
      }
    }

    public void SelectTypeOfLibraryReferenceInProjectExplorer(TypeElement entity)
    {
      this.projectBarKeeperWindow.BringToFront();

      if (entity != null)
      {
        if (entity.CheckGetQualifiedName())
        {
          string entityPath = entity.VisibleQualifiedName.FullPath;

          if (entityPath != "" && entityPath.Length > 0)
          {
            if (TreeView.Nodes.Count > 0 && TreeView.Nodes[0] != null)
            {
              bool nodeFound = this.DrillToTreeNodeType(entityPath);
              if (nodeFound == false)
              {
                this.FocusAndSelectTopLevelNode();
                new LocateNotSuccessfullyInfoMessage(entity.Name, Resources.ProjectExplorerTitle).Submit().Display();
              }
              else
              {
                TreeView.Focus();
              }
            }
          }
          else
          {
            this.FocusAndSelectTopLevelNode();
          }
        }
        else
        {
          this.FocusAndSelectTopLevelNode();
        }
      }
      else
      {
        this.FocusAndSelectTopLevelNode();
      }
    }

    public bool DrillToTreeNodeType(string treeNodePathToSelect)
    {
      bool found = false;
      TreeView.BeginUpdate();
      // The search starts below the first root node, so that root itself is never matched. The
      // tree must contain a root node, which the callers check.
      this.DrillTreeForType(TreeView.Nodes[0].Nodes, treeNodePathToSelect, ref found);
      TreeView.EndUpdate();
      return found;
    }

    /// <summary>
    /// Recursive method to find an entity in the TreeView, independently from its position
    /// </summary>
    /// <param name="treeNodeCollection"></param>
    /// <param name="path"></param>
    /// <param name="treeNodeFound"></param>
    private void DrillTreeForType( TreeListNodes treeNodeCollection,
                                      string path, 
                                      ref bool treeNodeFound)
    {
        foreach (EntityTreeNodeBase tNode in treeNodeCollection)
        {
          if (!treeNodeFound)
          {
            string entryPath = "";

            // For browsable entities the visible qualified name is compared through its string
            // conversion. Other nodes fall back to their tree path.
            if (tNode.Tag is IBrowsableEntity)
            {
              entryPath =
                      (string)((IBrowsableEntity)tNode.Tag).VisibleQualifiedName;
            }
            else
            {
              entryPath = tNode.Path;
            }

            entryPath = entryPath.Replace("\\", "/");
            entryPath = entryPath.Replace("/Local Types", "/LocalTypes");

            // Unlike DrillTreeForEntity, " : " segments are not stripped here.
            if (path == entryPath && !treeNodeFound)
            {
                if (TreeView.OptionsSelection.MultiSelect)
                {
                TreeView.Selection.Set(tNode);
                }

              this.TreeView.SetFocusedNode(tNode);
              this.TreeView.MakeNodeVisible(tNode);
              treeNodeFound = true;
              break;
            }
            else if (path.IndexOf(entryPath) > -1 && !treeNodeFound)
            {
              tNode.Expand();
              this.DrillTreeForType(tNode.Nodes, path, 
                                            ref treeNodeFound);
            }
          }
        }
      }    

    /// <summary>
    /// This helper method searches in the whole ProjectTreeView/BarKeeper tree for a specific tree node.
    /// </summary>
    /// <param name="visibleQualifiedName"> the string of the visiblequalifiedname of the object</param>
    /// <returns> true/false</returns>
    public bool SelectInProjectManager(string visibleQualifiedName)
    {
      bool isFound = false;

      this.projectBarKeeperWindow.BringToFront();

      if (visibleQualifiedName != "" && visibleQualifiedName.Length > 0)
      {
        if (TreeView.Nodes.Count > 0 && TreeView.Nodes[0] != null)
        {
          bool nodeFound = DrillToTreeNode(visibleQualifiedName);
          if (nodeFound == false)
          {
            this.FocusAndSelectTopLevelNode();
            // This message is submitted but not displayed. The return value tells the caller
            // whether the node was found.
            new LocateNotSuccessfullyInfoMessage(visibleQualifiedName, Resources.ProjectExplorerTitle).Submit();
          }
          else
          {
            TreeView.Focus();
            isFound = true;
          }
        }
      }
      else
      {
        this.FocusAndSelectTopLevelNode();
      }
      return isFound;
    }

    /// <summary>
    /// Helper Method to get an BaseElement from GlobalPool
    /// </summary>
    /// <param name="uniqueIdentifier"> GUID </param>
    /// <returns> BaseElement </returns>
    public BaseElement GetElementByGuid(Guid uniqueIdentifier)
    {
      BaseElement element = null;
      if (poolConnection != null)
      {
        try
        {
          //get element for element-GUID in Pool - necessary to get the new Name!
          element = poolConnection.GetObject<BaseElement>(uniqueIdentifier, true);
        }
        catch (Exception)
        {
          element = null;
        }
      }

      return element;
    }

    /// <summary>
    /// helper to set the focus on the project tree view 
    /// </summary>
    private void FocusAndSelectTopLevelNode()
    {
      TreeView.Focus();

      if (TreeView.Nodes.Count > 0)
      {
        // The selection is cleared first so only the top node stays selected.
        TreeView.Selection.Clear();
        if (TreeView.OptionsSelection.MultiSelect)
        {
          TreeView.Selection.Set(TreeView.Nodes[0]);
        }
        // The first root node is focused even when multiselect is off.
        TreeView.SetFocusedNode(TreeView.Nodes[0]);
      }
    }

    #endregion

    #region Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectTreeViewControl));
      this.treeNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.Properties = new System.Windows.Forms.ToolStripMenuItem();
      this.projectTreeViewToolbar = new System.Windows.Forms.ToolStrip();
      this.moveNodeUpToolbarButton = new System.Windows.Forms.ToolStripButton();
      this.moveNodeDownToolbarButton = new System.Windows.Forms.ToolStripButton();
      this.sortToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.searchWithinProjectExplorerToolbarButton = new System.Windows.Forms.ToolStripButton();
      this.findUnusedElements_ToolStripButton = new System.Windows.Forms.ToolStripButton();
      this.extendedTree = new ExtendedTreeList(this.components);
      this.treeNodeContextMenuStrip.SuspendLayout();
      this.projectTreeViewToolbar.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.extendedTree)).BeginInit();
      this.SuspendLayout();
      // 
      // treeNodeContextMenuStrip
      // 
      this.treeNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.Properties});
      this.treeNodeContextMenuStrip.Name = "treeNodeContextMenuStrip";
      this.treeNodeContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      resources.ApplyResources(this.treeNodeContextMenuStrip, "treeNodeContextMenuStrip");
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // Properties
      // 
      this.Properties.Name = "Properties";
      resources.ApplyResources(this.Properties, "Properties");
      // 
      // projectTreeViewToolbar
      // 
      this.projectTreeViewToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.projectTreeViewToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveNodeUpToolbarButton,
            this.moveNodeDownToolbarButton,
            this.sortToolStripButton,
            this.toolStripSeparator2,
            this.searchWithinProjectExplorerToolbarButton,
            this.findUnusedElements_ToolStripButton});
      resources.ApplyResources(this.projectTreeViewToolbar, "projectTreeViewToolbar");
      this.projectTreeViewToolbar.Name = "projectTreeViewToolbar";
      this.projectTreeViewToolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      // 
      // moveNodeUpToolbarButton
      // 
      this.moveNodeUpToolbarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveNodeUpToolbarButton.Image = Resources._030414_16_I0;
      resources.ApplyResources(this.moveNodeUpToolbarButton, "moveNodeUpToolbarButton");
      this.moveNodeUpToolbarButton.Name = "moveNodeUpToolbarButton";
      this.moveNodeUpToolbarButton.Click += new System.EventHandler(this.MoveNodeUpToolbarButton_Click);
      // 
      // moveNodeDownToolbarButton
      // 
      this.moveNodeDownToolbarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.moveNodeDownToolbarButton.Image = Resources._030415_16_I0;
      resources.ApplyResources(this.moveNodeDownToolbarButton, "moveNodeDownToolbarButton");
      this.moveNodeDownToolbarButton.Name = "moveNodeDownToolbarButton";
      this.moveNodeDownToolbarButton.Click += new System.EventHandler(this.MoveNodeDownToolbarButton_Click);
      // 
      // sortToolStripButton
      // 
      this.sortToolStripButton.Name = "sortToolStripButton";
      resources.ApplyResources(this.sortToolStripButton, "sortToolStripButton");
      this.sortToolStripButton.Click += new System.EventHandler(this.SortToolStripButtonClick);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // searchWithinProjectExplorerToolbarButton
      // 
      this.searchWithinProjectExplorerToolbarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.searchWithinProjectExplorerToolbarButton.Image = Resources._030416_16;
      resources.ApplyResources(this.searchWithinProjectExplorerToolbarButton, "searchWithinProjectExplorerToolbarButton");
      this.searchWithinProjectExplorerToolbarButton.Name = "searchWithinProjectExplorerToolbarButton";
      this.searchWithinProjectExplorerToolbarButton.Click += new System.EventHandler(this.SearchWithinProjectExplorerToolbarButton_Click);
      // 
      // findUnusedElements_ToolStripButton
      // 
      this.findUnusedElements_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.findUnusedElements_ToolStripButton.Image = Resources.FindUnusedImage_16;
      resources.ApplyResources(this.findUnusedElements_ToolStripButton, "findUnusedElements_ToolStripButton");
      this.findUnusedElements_ToolStripButton.Name = "findUnusedElements_ToolStripButton";
      this.findUnusedElements_ToolStripButton.Click += new System.EventHandler(this.FindUnusedElements_ToolStripButton_Click);
      // 
      // extendedTree
      // 
      this.extendedTree.AllowDrop = true;
      resources.ApplyResources(this.extendedTree, "extendedTree");
      this.extendedTree.EnableAppearanceSelectedCell = true;
      this.extendedTree.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
      this.extendedTree.LookAndFeel.UseDefaultLookAndFeel = false;
      this.extendedTree.LookAndFeel.UseWindowsXPTheme = true;
      this.extendedTree.Name = "extendedTree";
      this.extendedTree.OptionsBehavior.AllowExpandOnDblClick = false;
      this.extendedTree.OptionsBehavior.DragNodes = true;
      this.extendedTree.OptionsBehavior.Editable = false;
      this.extendedTree.OptionsBehavior.ImmediateEditor = false;
      this.extendedTree.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.extendedTree.OptionsSelection.MultiSelect = true;
      this.extendedTree.OptionsView.ShowColumns = false;
      this.extendedTree.OptionsView.ShowHorzLines = false;
      this.extendedTree.OptionsView.ShowIndicator = false;
      this.extendedTree.OptionsView.ShowVertLines = false;
      this.extendedTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ExtendedTree_KeyDown);
      // 
      // ProjectTreeViewControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.extendedTree);
      this.Controls.Add(this.projectTreeViewToolbar);
      this.Name = "ProjectTreeViewControl";
      this.treeNodeContextMenuStrip.ResumeLayout(false);
      this.projectTreeViewToolbar.ResumeLayout(false);
      this.projectTreeViewToolbar.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.extendedTree)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}

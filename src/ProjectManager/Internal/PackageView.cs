#region USING DIRECTIVES
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using torneTec.SystemDesk.ComponentFoundation;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.PackageView.TreeNodes;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Components.Internal.PackageViewControl;
using torneTec.SystemDesk.Components.Internal.ExtendedTree;
using torneTec.SystemDesk.Entities.Projects;
using System.Windows.Forms;
using System.Drawing;
using torneTec.SystemDesk.Components.Properties;
#endregion USING DIRECTIVES

namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
	/// <summary>
	/// Implementation of <see cref="IPackageView"/>
	/// </summary>
	public class PackageView : IPackageView, ISupportContextMenu
	{
		/// <summary>
		/// Data format used to mark elements that are taken out of a package group
		/// </summary>
		private const string FromPackageGroup = "CF_FromPackageGroup";

		/// <summary>
		/// Stays null until a project is supplied, so the tree has no node services before
		/// TreeNodesServiceProvider is set ahead of EmbeddedPackageView.
		/// </summary>
		private MultiPort treeNodesServiceProvider;
		private PackageViewControl packageViewControl;
		/// <summary>
		/// The single node whose own GUI commands are connected; cleared whenever they are
		/// disconnected so they are never connected twice.
		/// </summary>
		private IEntityTreeNode lastConnectedNode;
		private System.Windows.Forms.Timer timer;

		#region Constructor

		/// <summary>
		/// Standard constructor of class <see cref="PackageView"/>
		/// </summary>
		public PackageView()
			: base()
		{
			// No node is under the cursor until a drag enters the tree.
			dragOverTreeNode = null;
			timer = new System.Windows.Forms.Timer();
			// A dragged item must hover over the same collapsed node for two seconds before that
			// node expands.
			timer.Interval = 2000;
			timer.Tick += new System.EventHandler(timer_Tick);
		}

		void timer_Tick(object sender, System.EventArgs e)
		{
			// One-shot: the timer is restarted by DragOver only while the hovered node stays
			// collapsed.
			timer.Stop();
			// The hovered node may have changed or been expanded by the user since the timer
			// started.
			if (dragOverTreeNode != null && !dragOverTreeNode.Expanded)
			{
				dragOverTreeNode.Expanded = true;
			}
		}

		#endregion

		#region Embedded PackageView

		/// <summary>
		/// Embeds the PackageView control in a SystemDesk window, using IBarKeeper interface
		/// </summary>
		public void EmbeddedPackageView()
		{
			// create PackageView control
			this.packageViewControl = new PackageViewControl();
			// The name is built into the delete and remove command identifiers, so it keeps those
			// commands apart from other trees'.
			this.packageViewControl.TreeView.Name = "PackageTreeView";

			// set reference to this PackageView implementation
			// in extended PackageView control
			this.packageViewControl.TreeView.ContextMenuImplementer = this;

			// The control calls back into this class, so the reference must be set before any
			// event below can fire.
			this.packageViewControl.PackageViewClass = this;

			// connect bar keeper
			this.packageViewControl.BarKeeperConnection = this.rpBarKeeper;

			// allow drop-operations inside vie
			this.packageViewControl.TreeView.AllowDrop = true;

			// adjust tag-property for providing data to the internal methods of the control
			this.packageViewControl.TreeView.Tag = this.treeNodesServiceProvider;

			// connect some interested events of the packageViewControl
			this.packageViewControl.TreeView.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.PackageView_AfterSelect);
			// Selection and focus are separate events: focus drives the selection-changed
			// notification, selection drives commands and the property inspector.
			this.packageViewControl.TreeView.SelectionChanged += new System.EventHandler(this.PackageView_SelectionChanged);

			// label edition
			this.packageViewControl.TreeView.ShowingEditor += new CancelEventHandler(this.PackageView_BeforeLabelEdit);
			// ValidatingEditor lets a node reject a new name; HiddenEditor runs after the editor
			// closes, whether or not the name was accepted.
			this.packageViewControl.TreeView.ValidatingEditor += new BaseContainerValidateEditorEventHandler(this.PackageView_ValidateLabelEdit);
			this.packageViewControl.TreeView.HiddenEditor += new EventHandler(this.TreeView_HiddenEditor);

			// drag and drop
			this.packageViewControl.TreeView.BeforeDragNode += new BeforeDragNodeEventHandler(this.PackageView_BeforeDragNode);
			// DragOver, DragEnter, DragDrop and DragLeave together track the node under the cursor
			// in dragOverTreeNode.
			this.packageViewControl.TreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.PackageView_DragOver);
			this.packageViewControl.TreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.PackageView_DragEnter);
			this.packageViewControl.TreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.PackageView_DragDrop);
			this.packageViewControl.TreeView.DragLeave += new EventHandler(this.PackageView_DragLeave);

			// node events
			this.packageViewControl.TreeView.MouseDoubleClick += new MouseEventHandler(this.PackageView_NodeMouseDoubleClick);
			// Nodes receive expansion as a toggle click.
			this.packageViewControl.TreeView.BeforeExpand += new BeforeExpandEventHandler(this.PackageView_BeforeExpand);
			this.packageViewControl.TreeView.MouseClick += new MouseEventHandler(this.PackageView_NodeMouseClick);

			// Entering the tree refreshes the property inspector even when the selection did not
			// change.
			this.packageViewControl.TreeView.Enter += new EventHandler(this.TreeView_Enter);

			// This event is fired when there is a request for a custom node.
			this.packageViewControl.TreeView.CreateCustomNode += new CreateCustomNodeEventHandler(this.extendedPackageView_CreateCustomNode);

			// Suppresses the tree's own message when ValidatingEditor marks a name invalid; the
			// editor stays open.
			this.packageViewControl.TreeView.InvalidValueException += new InvalidValueExceptionEventHandler(TreeView_InvalidValueException);

			// create window using IBarKeeper
			IWindow window = rpBarKeeper.Windows.Create(
				"Package View",
				Resources.PackageViewTitle,
				DockingState.Floating,
				true);

			// The control becomes the window's content; the window is handed back to the control
			// afterwards.
			window.WindowIcon = Resources._030406_16;
			window.Content.Controls.Add(this.packageViewControl);

			// spread interested window event to local methods
			window.Activate += new System.EventHandler(this.packageExplorer_Activate);
			// Activation connects commands for the current selection and deactivation disconnects
			// them, so toolbar commands only act on this view while it is active.
			window.Deactivate += new EventHandler(this.packageExplorer_Deactivate);

			packageViewControl.PackageBarKeeperWindow = window;
		}

		/// <summary>
		/// With several selected nodes the view's own delete and remove commands are used; with
		/// one, the node's own commands, unless its element is marked deleted.
		/// </summary>
		void packageExplorer_Activate(object sender, EventArgs e)
		{
			if (this.packageViewControl.TreeView.Selection.Count > 1)
			{
				ConnectGuiCommands();
			}
			else if (this.packageViewControl.TreeView.Selection.Count == 1)
			{
				IEntityTreeNode node = this.packageViewControl.TreeView.Selection[0] as IEntityTreeNode;
				if (node != null && node.ContextObject != null)
				{
					if (!(node.ContextObject is IBaseElement) || !((IBaseElement)node.ContextObject).IsDeleted)
					{
						lastConnectedNode = node;
						lastConnectedNode.ConnectGuiCommands(lastConnectedNode.ContextObject);
					}
				}
			}
		}

		/// <summary>
		/// The node's commands and the view's commands are both released, leaving nothing connected
		/// while another window is active.
		/// </summary>
		void packageExplorer_Deactivate(object sender, EventArgs e)
		{
			if (lastConnectedNode != null)
			{
				if (lastConnectedNode.ContextObject != null)
				{
					lastConnectedNode.DisconnectGuiCommands(lastConnectedNode.ContextObject);
				}
				lastConnectedNode = null;
			}
			DisconnectGuiCommands();
		}

		/// <summary>
		/// Invalid names are reported by the node itself, so the tree's default exception message
		/// is not shown.
		/// </summary>
		void TreeView_InvalidValueException(object sender, InvalidValueExceptionEventArgs e)
		{
			e.ExceptionMode = ExceptionMode.Ignore;
		}

		/// <summary>
		/// The focused node decides whether the edited text is accepted; a cancelled edit keeps the
		/// editor open.
		/// </summary>
		void PackageView_ValidateLabelEdit(object sender, BaseContainerValidateEditorEventArgs e)
		{
			EntityTreeNodeBase node = this.packageViewControl.TreeView.FocusedNode as EntityTreeNodeBase;
			if (node != null)
			{
				var args = new EntityTreeNodeLabelEditEventArgs(node, e.Value as string);

				// editing ends
				packageViewControl.TreeView.ValidatingEditor -= new BaseContainerValidateEditorEventHandler(this.PackageView_ValidateLabelEdit);
				node.ValidateEditedLabel(sender, args);
				// Reattached before returning in both outcomes, so later edits are still
				// validated.
				packageViewControl.TreeView.ValidatingEditor += new BaseContainerValidateEditorEventHandler(this.PackageView_ValidateLabelEdit);
				if (args.CancelEdit)
				{
					e.Valid = false;

					return;
				}

				// A renamed element is shown with its new name in the property inspector.
				UpdatePropertyInspector();
			}
		}

		/// <summary>
		/// The node may refuse the edit; when it allows it, commands are disconnected so their
		/// shortcuts do not act on the tree while the user types a name.
		/// </summary>
		void PackageView_BeforeLabelEdit(object sender, CancelEventArgs e)
		{
			EntityTreeNodeBase node = this.packageViewControl.TreeView.FocusedNode as EntityTreeNodeBase;
			if (node != null)
			{
				var args = new EntityTreeNodeLabelEditEventArgs(node);
				node.BeforeLabelEdit(sender, args);
				e.Cancel = args.CancelEdit;
				if (!e.Cancel)
				{
					// Paired with the reconnect in TreeView_HiddenEditor.
					packageExplorer_Deactivate(sender, e);
				}
			}
		}

		/// <summary>
		/// Runs after the editor closes, whether the name was accepted or not.
		/// </summary>
		void TreeView_HiddenEditor(object sender, EventArgs e)
		{
			EntityTreeNodeBase node = this.packageViewControl.TreeView.FocusedNode as EntityTreeNodeBase;
			if (node != null)
			{
				// node.Text already holds the final label at this point.
				var args = new EntityTreeNodeLabelEditEventArgs(node, node.Text);
				node.AfterLabelEdit(sender, args);
			}

			// Restores the commands disconnected when editing started.
			packageExplorer_Activate(sender, e);
		}

		/// <summary>
		/// Sets <see cref="PackageView.TreeNodesServiceProvider"/>
		/// </summary>
		public MultiPort TreeNodesServiceProvider
		{
			set { treeNodesServiceProvider = value; }
		}
		
		private IPropertyInspector rpPropertyInspector;
		/// <summary>
		/// Sets <see cref="PackageView.RpPropertyInspector"/>
		/// </summary>
		public IPropertyInspector RpPropertyInspector
		{
			set { rpPropertyInspector = value; }
			get { return rpPropertyInspector; }
		}

		private IBarKeeper rpBarKeeper;
		/// <summary>
		/// Sets <see cref="PackageView.RpBarKeeper"/>
		/// </summary>
		public IBarKeeper RpBarKeeper
		{
			set { rpBarKeeper = value;  }
			get { return rpBarKeeper; }
		}

		private IDialogManager rpDialogManager;
		/// <summary>
		/// Sets <see cref="PackageView.RpDialogManager"/>
		/// </summary>
		public IDialogManager RpDialogManager
		{
			set { rpDialogManager = value; }
			get { return rpDialogManager; }
		}
		#endregion
		#region EntitySelectionChangedInPackageManager event

		/// <summary>
		/// Forwards the GotFocus event of the package tree view
		/// </summary>
		public event EventHandler PackageManagerGotFocus
		{
			// Requires EmbeddedPackageView to have run first; before that packageViewControl is
			// null.
			add { this.packageViewControl.TreeView.GotFocus += value; }
			remove { this.packageViewControl.TreeView.GotFocus -= value; }
		}

		/// <summary>
		/// private implementation of the public event 
		/// <see cref="PackageView.EntitySelectionChangedInPackageManagerEventHandler"/>
		/// </summary>
		private event EntitySelectionChangedInPackageManagerEventHandler entitySelectionChangedInPackageManager;

		/// <summary>
		/// public event dispatcher
		/// </summary>
		public event EntitySelectionChangedInPackageManagerEventHandler EntitySelectionChangedInPackageManagerEventHandler
		{
			add { entitySelectionChangedInPackageManager += value; }
			remove { entitySelectionChangedInPackageManager -= value; }
		}
		#endregion

		#region Item selection handling
		/// <summary>
		/// Internal notification, that fires the <see cref="PackageView.entitySelectionChangedInPackageManager"/> event,
		/// if a node is focused in the PackageView.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="e"><see cref="DevExpress.XtraTreeList.NodeEventArgs"/>, giving Information about the focused node</param>
		private void PackageView_AfterSelect(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
		{
			// Raised only when a subscriber exists; a focused node whose tag is not a BaseElement
			// is reported like an empty selection, with null.
			if (entitySelectionChangedInPackageManager != null)
			{
				EntitySelectionChangedEventArgs eventArgs;
				if (e.Node == null || e.Node.Tag == null)
				{
					eventArgs = new EntitySelectionChangedEventArgs(null); // selection is empty ?
				}
				else
				{
					eventArgs = new EntitySelectionChangedEventArgs(e.Node.Tag as BaseElement);
				}

				entitySelectionChangedInPackageManager(sender, eventArgs);
			}
		}

		private PackageTreeNode rootPackageTreeNode = null;

		/// <summary>
		/// A multiple selection connects the view's commands; an empty selection leaves the
		/// connected commands unchanged.
		/// </summary>
		private void PackageView_SelectionChanged(object sender, EventArgs e)
		{
			if (packageViewControl.TreeView.Selection.Count > 1)
			{
				// Null means the view's own delete and remove commands are connected instead of a
				// node's.
				UpdateGuiCommandsOfContextMenus(null);
			}
			else if (packageViewControl.TreeView.Selection.Count == 1)
			{
				IEntityTreeNode node = packageViewControl.TreeView.Selection[0] as IEntityTreeNode;
				UpdateGuiCommandsOfContextMenus(node);
			}

			UpdatePropertyInspector();
		}

		#endregion
		#region Node Drag & Drop handling
		/// <summary>
		/// This event is fired, when a drag-operation is started by the user. If the item to drag
		/// is part of the package view and is <see cref="IDragableTreeNode"/>, the operation is allowed,
		/// otherwise not.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="e">EventArgs object providing the item which should be dragged</param>
		private void PackageView_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
		{
			ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
			IDragableTreeNode dragableNode = e.Node as IDragableTreeNode;
			if (dragableNode != null && senderTreeView != null)
			{
				DragDropEffects effects = dragableNode.GetDragAction();
				if (effects != DragDropEffects.None)
				{
					var dataObject = dragableNode.GetDataObject();
					// With multi-select the data object carries both the selected tree nodes and
					// their elements; CallDragHandlingOnNode reads the node array back under the
					// same key.
					if (senderTreeView.OptionsSelection.MultiSelect)
					{
						dataObject.SetData(torneTec.SystemDesk.Components.Properties.Resources.DraggedTreeNodes,
							   senderTreeView.Selection.Cast<EntityTreeNodeBase>().ToArray());

						int count = senderTreeView.Selection.Count;
						var entities = new IBaseElement[count];
						for (int i = 0; i < count; i++)
						{
							// Nodes whose tag is not an IBaseElement leave a null entry in the
							// array.
							entities[i] = senderTreeView.Selection[i].Tag as IBaseElement;
						}
						dataObject.SetData(torneTec.SystemDesk.Components.Properties.Resources.DraggedEntities, entities);
					}

					// DoDragDrop blocks until the drop or cancel has completed.
					packageViewControl.TreeView.DoDragDrop(dataObject, effects);
				}
			}
			// Always refuses the tree's built-in node drag, because the drag was either started by
			// DoDragDrop above or is not allowed.
			e.CanDrag = false;
		}

		/// <summary>
		/// In multi-select mode each dragged node is offered to the target separately, with its own
		/// data object and allowed effect; otherwise the original event is passed on unchanged.
		/// </summary>
		private static void CallDragHandlingOnNode(TreeListNode treeNode, Action<IDragableTreeNode, object, DragEventArgs> dragMethod, 
			ExtendedTreeList senderTreeView, DragEventArgs e, bool breakOnFail = true)
		{
			var dragableNode = treeNode as IDragableTreeNode;
			if (dragableNode != null)
			{
				if (senderTreeView.OptionsSelection.MultiSelect)
				{
					// Data dragged in from elsewhere carries no tree nodes and reaches no node.
					EntityTreeNodeBase[] draggedNodes =
						(EntityTreeNodeBase[])e.Data.GetData(torneTec.SystemDesk.Components.Properties.Resources.DraggedTreeNodes)
						?? new EntityTreeNodeBase[0];
					foreach (EntityTreeNodeBase draggedNode in draggedNodes)
					{
						var args = new DragEventArgs(draggedNode.GetDataObject(), e.KeyState, e.X, e.Y,
							draggedNode.GetDragAction(), e.Effect);
						dragMethod(dragableNode, senderTreeView, args);
						// With breakOnFail the effect of the last node checked becomes the overall
						// effect, and the first refusal stops the loop; a drop passes false so
						// every dragged node reaches the target.
						if (breakOnFail)
						{
							// Just to update the event argument in case it was changed before
							e.Effect = args.Effect;

							// If a node refused the drop operation we will break, since this operation will fail anyway
							if (args.Effect == DragDropEffects.None)
							{
								break;
							}
						}
					}
				}
				else
				{
					dragMethod(dragableNode, senderTreeView, e);
				}
			}

		}

		/// <summary>
		/// This event is fired, when a draggied item is moved over a node in the tree. If the node is
		/// <see cref="IDragableTreeNode"/> the corresponding drag-method is called.
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">EventArgs object providing further information about the drag-operation</param>
		private void PackageView_DragOver(object sender, DragEventArgs e)
		{
			ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
			if (senderTreeView != null)
			{
				try
				{
					// e.X and e.Y are screen coordinates and must be converted before hit-testing.
					Point point = senderTreeView.PointToClient(new Point(e.X, e.Y));
					TreeListNode currentDragOverNode = senderTreeView.GetNodeAt(point);

					if (currentDragOverNode != null)
					{
						// Scrolls the tree so that the neighbouring node becomes reachable while
						// dragging near an edge.
						MakeNextNodeVisible(senderTreeView, currentDragOverNode, point);

						if (dragOverTreeNode != currentDragOverNode)
						{
							TryToCallNodeDragLeave(sender, e, dragOverTreeNode);

							// Give it a try, to check if any draged tree node is accepted
							// If not possible to drop, it will result in that the mouse cursor stays the same.
							CallDragHandlingOnNode(currentDragOverNode,
								(targetNode, dragSender, dragEvents) => targetNode.DragEnter(dragSender, dragEvents),
								senderTreeView, e);

							//DragEnter Has Changed the TreeView, Stop the Timer.If Needed it Will Start Again
							if (timer.Enabled)
							{
								// Hovering time restarts for the newly entered node.
								timer.Stop();
							}
						}
						else
						{
							CallDragHandlingOnNode(currentDragOverNode,
								(dragNode, dragSender, dragEvents) => dragNode.DragOver(dragSender, dragEvents),
								senderTreeView, e);

							// Only a collapsed node needs the timer, and a running timer is left
							// running so the two-second count is not reset on every move.
							if (!currentDragOverNode.Expanded && !timer.Enabled)
							{
								//start timer when expand on overnode
								timer.Start();
							}
						}
					}
					else
					{
						// Cursor is over empty space in the tree, so the previous node is left.
						TryToCallNodeDragLeave(sender, e, dragOverTreeNode);
					}

					// Updated after the node calls, so the comparison above always sees the node
					// from the previous event.
					dragOverTreeNode = currentDragOverNode;
				}
				catch (Exception ex)
				{
					string msg = "Exception during DragOver: ";
					msg += "-> dragged Data: " + e.Data.ToString();
					msg += "-> exception: " + ex.ToString();

					new Core.Messages.ErrorMessage(
						 DialogFormat.LocalizedDialog,
						 msg
					)
					{ ModuleName = "PackageManager" }.Submit();

					// The error is reported and then rethrown, so drag handling still fails
					// visibly.
					throw;
				}

			}
		}

		/// <summary>
		/// Example with a tree height of 400: at Y 300 the distance to the bottom is 100, below
		/// half, so the next node is made visible; at Y 100 it is 300, above half, so the previous
		/// one is. Exactly half, or a point outside the tree, changes nothing.
		/// </summary>
		private static void MakeNextNodeVisible(ExtendedTreeList senderTreeView, TreeListNode currentDragOverNode, Point point)
		{
			// 1.) If we are in the upper half of the tree view control make sure that also the previous visible node
			// is visible, so that you can export node one lever up.
			// 2.) If we are in the lower half of the tree view control make sure that also the next visible node
			// is visible. I.e. Scroll down the control.
			int borderInTreeView = senderTreeView.Height - point.Y;
			if (borderInTreeView > 0 && borderInTreeView < senderTreeView.Height / 2)
			{
				// Bottom border
				if (currentDragOverNode != null && currentDragOverNode.NextVisibleNode != null)
				{
					senderTreeView.MakeNodeVisible(currentDragOverNode.NextVisibleNode);
				}
			}
			else if (borderInTreeView > senderTreeView.Height / 2 && borderInTreeView < senderTreeView.Height)
			{
				// Upper border
				if (currentDragOverNode != null && currentDragOverNode.PrevVisibleNode != null)
				{
					senderTreeView.MakeNodeVisible(currentDragOverNode.PrevVisibleNode);
				}
			}
		}

		/// <summary>
		/// Node under the cursor during the current drag, or null outside a drag; reset on enter,
		/// drop, leave and package removal.
		/// </summary>
		private TreeListNode dragOverTreeNode;

		/// <summary>
		/// This event is fired, when a dragged item is moved from outside view onto the control. If the node is
		/// <see cref="IDragableTreeNode"/> the corresponding drag-method is called.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="e">EventArgs object providing further information about the drag-operation</param>
		private void PackageView_DragEnter(object sender, DragEventArgs e)
		{
			//We reset the dragOverTreeNode to the first TreeNode of the Treeview
			dragOverTreeNode = null;

			ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
			if (senderTreeView != null)
			{
				try
				{
					Point point = senderTreeView.PointToClient(new Point(e.X, e.Y));
					TreeListNode treeNode = senderTreeView.GetNodeAt(point);

					if (treeNode != null)
					{
						CallDragHandlingOnNode(treeNode, (dragNode, dragSender, dragEvents) => dragNode.DragEnter(dragSender, dragEvents),
											   senderTreeView, e);
					}

					dragOverTreeNode = treeNode;
				}
				catch (Exception ex)
				{
					string msg = "Exception during DragEnter: ";
					msg += "-> dragged Data: " + e.Data.ToString();
					msg += "-> exception: " + ex.ToString();

					new Core.Messages.ErrorMessage(
						 DialogFormat.LocalizedDialog,
						 msg
					)
					{
						ModuleName = "PackageManager"
					}.Submit();

					throw;
				}
			}
		}

		/// <summary>
		/// This event is fired, when a dragged item is dropped into the package view control.
		/// If the node is <see cref="IDragableTreeNode"/> the corresponding drag-method is called.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="e">EventArgs object providing further information about the drag-operation</param>
		private void PackageView_DragDrop(object sender, DragEventArgs e)
		{
			ExtendedTreeList senderTreeView = sender as ExtendedTreeList;
			if (senderTreeView != null)
			{
				try
				{
					Point point = senderTreeView.PointToClient(new Point(e.X, e.Y));
					// Can be null when dropped on empty space; CallDragHandlingOnNode then does
					// nothing.
					TreeListNode treeNode = senderTreeView.GetNodeAt(point);

					CallDragHandlingOnNode(treeNode,
						(dragNode, dragSender, dragEvents) => dragNode.DragDrop(dragSender, dragEvents),
						senderTreeView, e, breakOnFail: false);
				}
				catch (Exception ex)
				{
					string msg = "Exception during DragDrop: ";
					msg += "-> dragged Data: " + e.Data.ToString();
					msg += "-> exception: " + ex.ToString();

					new Core.Messages.ErrorMessage(
						DialogFormat.LocalizedDialog,
						msg
					)
					{ ModuleName = "PackageManager" }.Submit();

					throw;
				}
			}

			// The drag is over, so no node is tracked and no effect is reported back to the
			// source.
			dragOverTreeNode = null;
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// This event is fired, when a dragged item is moved from the control onto the outside.
		/// If the node is <see cref="IDragableTreeNode"/> the corresponding drag-method is called.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="e">EventArgs object providing further information about the drag-operation</param>
		private void PackageView_DragLeave(object sender, EventArgs e)
		{
			// Notifies the last hovered node before the tracking is cleared.
			TryToCallNodeDragLeave(sender, e, dragOverTreeNode);

			dragOverTreeNode = null;
		}

		/// <summary>
		/// This event is fired when the user made a double click left on a node inside
		/// the package view. It determines wheter an associated GUI command exists,
		/// and dispatches the call correspondingly.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="e">MouseEventArgs object, providing further information about the click operation</param>
		public void PackageView_NodeMouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The focused node is used only when the event has no location, such as a double click
			// raised without a mouse position.
			IEntityTreeNode node = this.packageViewControl.TreeView.FocusedNode as IEntityTreeNode;
			if (!e.Location.IsEmpty)
			{
				var treeHitInfo = packageViewControl.TreeView.CalcHitInfo(e.Location);
				// Double clicks outside a cell or select image, for example on the expand button,
				// affect no node.
				node = treeHitInfo.HitInfoType == HitInfoType.Cell || treeHitInfo.HitInfoType == HitInfoType.SelectImage ?
					treeHitInfo.Node as IEntityTreeNode : null;
			}

			if (node != null)
			{
				// Connects the clicked node's commands before its default command is asked for.
				UpdateGuiCommandsOfContextMenus(node);

				var contextMenuHelper = this.RpBarKeeper.ContextMenuHelper;
				if (contextMenuHelper != null)
				{
					IGuiCommand command = contextMenuHelper.GetDefaultGuiCommand(this, e.Location, node.ContextObject);

					// The node's double-click action runs only when a default command exists for
					// its context.
					if (command != null)
					{
						node.DoubleClick(sender, e);
					}
				}
			}
		}

		/// <summary>
		/// This event is fired if a node is about to be expanded. Therefor, after the
		/// EventArgs are filled with associated information, the corresponding method
		/// of the node is called within the parameter sender.
		/// </summary>
		/// <param name="sender">event sender is part of PackageView</param>
		/// <param name="e">EventArgs object, providing additional information about the node</param>
		private void PackageView_BeforeExpand(object sender, BeforeExpandEventArgs e)
		{
			IEntityTreeNode nodeToExpand = e.Node as IEntityTreeNode;

			// Expansion is forwarded as a toggle click so the node can load or react to its
			// children.
			if (nodeToExpand != null)
			{
				nodeToExpand.ToggleClick(sender, e);
			}
		}

		/// <summary>
		/// This event is fired after a click into the package view control. On a right click
		/// the clicked node is selected and focused, and its context menu is opened.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PackageView_NodeMouseClick(object sender, MouseEventArgs e)
		{
			// Hit-tests the click position; clicks outside any node are ignored.
			TreeList treeControl = (TreeList)sender;
			TreeListHitInfo hitInfo = treeControl != null ? treeControl.CalcHitInfo(e.Location) : null;

			if (treeControl == null || hitInfo == null || hitInfo.Node == null)
				return;

			// Any click on a node ends a running label edit first.
			packageViewControl.TreeView.CloseEditor();

			EntityTreeNodeBase node = hitInfo.Node as EntityTreeNodeBase;
			if (node != null && e.Button == MouseButtons.Right)
			{
				packageViewControl.Focus();

				// Right-clicking an unselected node replaces the selection with it; right-clicking
				// inside a selection keeps the selection so the menu acts on all of it.
				if (!node.Selected && packageViewControl.TreeView.OptionsSelection.MultiSelect)
				{
					// change selection to right-clicked item
					packageViewControl.TreeView.Selection.Set(node);
				}

				if (!node.Focused)
				{
					// also set focus to right-clicked item
					packageViewControl.TreeView.SetFocusedNode(node);
				}

				// The menu opens even when no selection change was needed.
				OpenContextMenu(new EntityTreeNodeMouseClickEventArgs(node, e));
			}
		}

		/// <summary>
		/// Several selected nodes get a menu for the whole selection without node callbacks; a
		/// single node gets its own menu with its opening and closing handlers.
		/// </summary>
		internal void OpenContextMenu(EntityTreeNodeMouseClickEventArgs e)
		{
			//
			// opens the context menu using <see cref="IBarKeeper.IContextMenuHelper"/>
			//
			if (packageViewControl.TreeView.Selection.Count > 1)
			{
				var contextMenu = CreateContextMenu(e.Location, null);

				if (contextMenu != null)
				{
					contextMenu.Show(packageViewControl.TreeView, e.Location, ToolStripDropDownDirection.Default);
				}
			}
			else
			{
				var contextMenu = CreateContextMenu(e.Location, e.Node);

				if (contextMenu != null)
				{
					IEntityTreeNode bklCompatibleNode = e.Node;

					if (bklCompatibleNode != null)
					{
						contextMenu.Show(packageViewControl.TreeView, e.Location, ToolStripDropDownDirection.Default, 
							bklCompatibleNode.ContextMenuStripOpening, bklCompatibleNode.ContextMenuStripClosing);
					}
					else
					{
						contextMenu.Show(packageViewControl.TreeView, e.Location, ToolStripDropDownDirection.Default);
					}
				}
			}
		}

		private void TreeView_Enter(object sender, EventArgs e)
		{
			UpdatePropertyInspector();
		}

		private bool ShowDeleteContextMenuItem
		{
			get { return CanDelete; }
		}

		private bool CanDelete
		{
			get
			{
				// True when at least one selected node can be deleted; DeleteSelection then
				// deletes only the nodes that can.
				return packageViewControl.TreeView.Selection.OfType<IEntityTreeNode>().Any(
					node => node.CanDelete);
			}
		}

		private bool ShowRemoveContextMenuItem
		{
			get { return CanRemove; }
		}

		private bool CanRemove
		{
			get
			{
				// Remove for all elements. This is required for the removal from a package group
				// of elements which where only in the package group.
				// Without this keeping of the element would have no meaning and the element would be deleted anywhere.
				return packageViewControl.TreeView.Selection.OfType<IEntityTreeNode>().Any(
					node => node.ContextObject is DataObject);

			}
		}


		private IGuiCommand deleteGuiCommand;
		private IGuiCommand removeGuiCommand;

		private void ConnectGuiCommands()
		{
			// Each command is created once and kept until DisconnectGuiCommands clears it, so the
			// handlers are never attached twice.
			if (this.ShowDeleteContextMenuItem && this.deleteGuiCommand == null)
			{
				this.deleteGuiCommand = this.RpBarKeeper.GuiCommands.CreateOrGetContextCommand(
					"DeleteGuiCommand_" + packageViewControl.TreeView.Name,
					torneTec.SystemDesk.Components.Properties.Resources.Delete,
					torneTec.SystemDesk.Components.Properties.Resources.DeleteToolTip,
					torneTec.SystemDesk.Components.Properties.Resources.DeleteDescription,
					23,
					torneTec.SystemDesk.Components.Properties.Resources._032803_16_I0,
					Keys.Delete | Keys.Shift
				);
				// Enabled state is taken at connection time and refreshed when the context menu is
				// built.
				this.deleteGuiCommand.Enabled = this.CanDelete;
				this.deleteGuiCommand.PrimaryEventHandler += new EventHandler(this.DeleteSelection);
				this.deleteGuiCommand.Tag = this;
			}

			if (this.ShowRemoveContextMenuItem && this.removeGuiCommand == null)
			{
				this.removeGuiCommand = this.RpBarKeeper.GuiCommands.CreateOrGetContextCommand(
					"RemoveGuiCommand" + packageViewControl.TreeView.Name,
					torneTec.SystemDesk.Components.Properties.Resources.Remove,
					torneTec.SystemDesk.Components.Properties.Resources.RemoveToolTip,
					torneTec.SystemDesk.Components.Properties.Resources.RemoveDescription,
					23,
					null,
					Keys.Delete | Keys.Shift
				);
				this.removeGuiCommand.Enabled = CanRemove;
				this.removeGuiCommand.PrimaryEventHandler += new EventHandler(this.RemoveSelection);
				this.removeGuiCommand.Tag = this;
			}
		}

		private void DisconnectGuiCommands()
		{
			if (this.deleteGuiCommand != null)
			{
				// Detached from the shared command so the command no longer acts on this view
				// after it is released.
				this.deleteGuiCommand.PrimaryEventHandler -= new EventHandler(this.DeleteSelection);
				this.deleteGuiCommand.Tag = null;
				this.deleteGuiCommand = null;
			}

			if (this.removeGuiCommand != null)
			{
				this.removeGuiCommand.PrimaryEventHandler -= new EventHandler(this.RemoveSelection);
				this.removeGuiCommand.Tag = null;
				this.removeGuiCommand = null;
			}
		}

		private void DeleteSelection(object sender, EventArgs e)
		{
			// Convert to list first, because we remove items from the tree while iterating
			List<BaseElement> elements = packageViewControl.TreeView.Selection.OfType<EntityTreeNodeBase>().Where(
									node => node.CanDelete && node.Tag is BaseElement).Select(
									node => (BaseElement)node.Tag).ToList();

			foreach (BaseElement element in elements)
			{
				element.Delete();
			}
		}

		private void RemoveSelection(object sender, EventArgs e)
		{
			// Convert to list first, because we remove items from the tree while iterating
			List<IPackageElement> elements = packageViewControl.TreeView.Selection.OfType<EntityTreeNodeBase>()
															.Where(node => node.Tag is IPackageElement).Select(node => (IPackageElement)node.Tag)
															.ToList();

			foreach (IPackageElement element in elements)
			{
				// Each element is removed only if its package group still reports that the removal
				// is allowed.
				if (element.PackageGroup != null && (bool)element.PackageGroup.CheckRemoveElementFromPackageGroup(element))
				{
					element.PackageGroup.RemoveElementFromPackageGroup(element);
				}
			}
		}

		/// <summary>
		/// Only one node's commands are connected at a time; a repeat call for the same node does
		/// nothing.
		/// </summary>
		private void UpdateGuiCommandsOfContextMenus(IEntityTreeNode nodeToConnect)
		{
			if (lastConnectedNode != nodeToConnect)
			{
				if (lastConnectedNode != null)
				{
					if (lastConnectedNode.ContextObject != null)
					{
						lastConnectedNode.DisconnectGuiCommands(lastConnectedNode.ContextObject);
					}
					lastConnectedNode = null;
				}

				if (nodeToConnect != null)
				{
					// The view's own commands are released before a single node's commands take
					// over.
					DisconnectGuiCommands();
					// A node is connected when its context is a DataObject or an element not
					// marked deleted; other nodes stay without commands.
					if (nodeToConnect.ContextObject is DataObject
								|| (nodeToConnect.ContextObject is IBaseElement
								&& !((IBaseElement)nodeToConnect.ContextObject).IsDeleted))
					{
						lastConnectedNode = nodeToConnect;
						lastConnectedNode.ConnectGuiCommands(lastConnectedNode.ContextObject);
					}
				}
				else if (packageViewControl.TreeView.Selection.Count > 1)
				{
					ConnectGuiCommands();
				}
			}
		}

		private void UpdatePropertyInspector()
		{
			UpdatePropertyInspector(packageViewControl.TreeView.Selection.OfType<EntityTreeNodeBase>());
		}

		/// <summary>
		/// Null clears the inspector; otherwise every node's tag is shown together, and one node
		/// that blocks editing disables the inspector for all of them.
		/// </summary>
		private void UpdatePropertyInspector(IEnumerable<EntityTreeNodeBase> nodes)
		{
			if (rpPropertyInspector != null)
			{
				if (nodes == null)
				{
					rpPropertyInspector.SetSelectedObject(null);
					return;
				}

				rpPropertyInspector.Enabled = !nodes.Any(node => node.BlockEditing);

				rpPropertyInspector.SetSelectedObjects(nodes.Select(node => node.Tag).ToArray());
			}
		}

		private static void TryToCallNodeDragLeave(object sender, EventArgs e, TreeListNode node)
		{
			if (node is IDragableTreeNode)
			{
				((IDragableTreeNode)node).DragLeave(sender, e);
			}
		}
		#endregion

		#region Context menu methods
		/// <summary>
		/// Looks, if the selected node in the tree has an underlying context menu with associated
		/// GUI commands, and provides these to the command handling service.
		/// </summary>
		/// <param name="location">info about mouse position</param>
		/// <param name="treeNode">the given tree node for creating the context menu</param>
		/// <returns>the ContextMenu or null, if not found</returns>
		private IContextMenu CreateContextMenu(System.Drawing.Point location, IEntityTreeNode treeNode)
		{
			// With one node the menu is built for its context object; with several, for an array
			// of their elements or, if none is a BaseElement, for a DataObject that marks package
			// group entries.
			IContextMenu contextMenu = null;

			if (treeNode != null)
			{
				IContextMenuHelper contextMenuHelper = this.RpBarKeeper.ContextMenuHelper;

				if (contextMenuHelper != null)
				{
					contextMenu = contextMenuHelper.CreateContextMenu(this, location, treeNode.ContextObject);
				}
			}
			else if (packageViewControl.TreeView.Selection.Count > 1)
			{
				IContextMenuHelper contextMenuHelper = this.RpBarKeeper.ContextMenuHelper;
				if (contextMenuHelper != null)
				{
					// No common selection, so we take all BaseElement, but not DataObjects
					object data;
					var elements = packageViewControl.TreeView.Selection.OfType<IEntityTreeNode>().Where(
						node => node.ContextObject is BaseElement).Select(node => (BaseElement)node.ContextObject).ToArray();

					// Element contexts take precedence: a mix of elements and package group
					// entries gives a menu for the elements only.
					if (elements.Length > 0)
					{
						data = elements;
					}
					else
					{
						// We have elements own outside PackageGroup, use DataObject for marking this
						data = new DataObject(FromPackageGroup,
							packageViewControl.TreeView.Selection.OfType<IEntityTreeNode>()
							.Where(node => (node.ContextObject as DataObject)?.GetData(FromPackageGroup) is BaseElement)
							.Select(node => (BaseElement)((DataObject)node.ContextObject).GetData(FromPackageGroup)).ToArray());
					}

					contextMenu = contextMenuHelper.CreateContextMenu(this, location, data);
				}
			}

			return contextMenu;
		}

		/// <summary>
		/// Called when a context menu is opened inside the package view window.
		/// For a multiple selection the delete or remove menu item is added, otherwise
		/// the request is forwarded to the focused node (keyboard) or to the clicked node.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="contextMenuItems">items to connect with a context menu</param>
		/// <param name="context">underlying context object</param>
		/// <param name="point">click position inside the control</param>
		public void OnModifyContextMenu(object sender, IContextMenuItems contextMenuItems, object context, Point point)
		{
			if (context is BaseElement[])
			{
				if (contextMenuItems != null)
				{
					// The commands must exist before a menu item can be bound to them.
					ConnectGuiCommands();
					if (this.ShowDeleteContextMenuItem)
					{
						contextMenuItems.CreateOrGetStandardMenuItem(
							"DeleteMenuItem",
							870000,
							this.deleteGuiCommand);
						// Refreshed here because the selection may have changed since the command
						// was connected.
						this.deleteGuiCommand.Enabled = this.CanDelete;
					}
				}
			}
			else if (context is DataObject && ((DataObject)context).GetData(FromPackageGroup) is BaseElement[])
			{
				if (contextMenuItems != null)
				{
					ConnectGuiCommands();
					if (this.ShowRemoveContextMenuItem)
					{
						contextMenuItems.CreateOrGetStandardMenuItem(
						 "RemoveMenuItem",
						  870000,
						  this.removeGuiCommand);
						this.removeGuiCommand.Enabled = this.CanRemove;
					}
				}
			}
			else if (point.IsEmpty) // context menu from keyboard event
			{
				// An empty point comes from the keyboard, so the focused node stands in for the
				// clicked one.
				if (packageViewControl.TreeView.FocusedNode is IEntityTreeNode)
				{
					((IEntityTreeNode)packageViewControl.TreeView.FocusedNode)
						 .OnModifyContextMenu(this, contextMenuItems, context);
				}
			}
			else
			// we have to check where in the picture we had clicked, and whether 
			// tree nodes are clicked with an underlying context menu or not
			{
				// did the user pick in the view, and if so was the result an item,
				// which is not empty.
				TreeListHitInfo hitInfo = packageViewControl.TreeView.CalcHitInfo(point);

				if (hitInfo != null)
				{
					if (hitInfo.HitInfoType == HitInfoType.Cell || hitInfo.HitInfoType == HitInfoType.SelectImage)
					{
						if (hitInfo.Node is IEntityTreeNode)
						{
							((IEntityTreeNode)hitInfo.Node).OnModifyContextMenu(this, contextMenuItems, context);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the default GUI command is requested inside the package view window.
		/// For a multiple selection nothing is provided, otherwise the request is forwarded
		/// to the node at the given position.
		/// </summary>
		/// <param name="sender">event sender object</param>
		/// <param name="defaultGuiCommands">default GUI commands used by the context menu helper</param>
		/// <param name="context">underlying context object</param>
		/// <param name="point">click position inside the control</param>
		public void OnGetDefaultGuiCommand(object sender, IDefaultGuiCommands defaultGuiCommands, object context, Point point)
		{
			// A multiple selection has no default command.
			if (context is BaseElement[]
				|| context is DataObject && ((DataObject)context).GetData(FromPackageGroup) is BaseElement[])
			{
				return;
			}
			// we have to check where in the picture we had clicked, and whether 
			// tree nodes are clicked with an underlying context command or not
			// get it from TreeView

			// did the user pick in the view, and if so was the result an item,
			// which is not empty.
			TreeListHitInfo hitInfo = packageViewControl.TreeView.CalcHitInfo(point);

			if (hitInfo != null)
			{
				if (hitInfo.HitInfoType == HitInfoType.Cell ||
					hitInfo.HitInfoType == HitInfoType.SelectImage)
				{
				 
					if (hitInfo.Node is IEntityTreeNode)
					{
						((IEntityTreeNode)hitInfo.Node).OnGetDefaultGuiCommand(sender, defaultGuiCommands, context);
					}
				}
			}
		}

		#endregion

		#region Toolbar

		/// <summary>
		/// Creates the menu and toolbar for the package manager.
		/// The package manager currently adds no menu or toolbar entries.
		/// </summary>
		public void CreateMenuAndToolbar()
		{
		}
		#endregion

		#region Associated Project

		/// <summary>
		/// The project signals the start and end of a batch update; the tree repaints once at the
		/// end.
		/// </summary>
		private void ConnectToProject(Project project)
		{
			project.UpdateStarted += ProjectDeepUpdateStarted;
			project.UpdateEnded += ProjectDeepUpdateEnded;
		}
		private void DisconnectFromProject(Project project)
		{
			project.UpdateStarted -= ProjectDeepUpdateStarted;
			project.UpdateEnded -= ProjectDeepUpdateEnded;
		}

		private void ProjectDeepUpdateStarted(object sender, EventArgs e)
		{
			packageViewControl.TreeView.BeginUpdate();
		}

		private void ProjectDeepUpdateEnded(object sender, EventArgs e)
		{
			packageViewControl.TreeView.EndUpdate();
		}

		/// <summary>
		/// Adds a package to the this package manager. Therefore
		/// a new root node is added to the given package manager, which represents the
		/// root node of the given package.
		/// </summary>
		public void AddPackage(Project project)
		{
			try
			{
				// The tree is disabled while the root node is built and re-enabled even if
				// building fails.
				packageViewControl.TreeView.Enabled = false;

				ConnectToProject(project);
				// Each BeginUpdate must be matched by an EndUpdate, or the tree stops repainting.
				packageViewControl.TreeView.BeginUpdate();

				// connect the already opened project with the
				// package manager root node
				rootPackageTreeNode = (PackageTreeNode)
									 packageViewControl.TreeView.AppendNode(
										 new object[] { project.RootPackage.Name },
										 null,
										 new Func<int, TreeListNodes, PackageTreeNode>(
											 (id, owner) => new PackageTreeNode(id, owner)
										 )
									 );
				rootPackageTreeNode.Entity = project.RootPackage;

				// Connects the root node's commands so they are usable right after loading.
				UpdateGuiCommandsOfContextMenus(rootPackageTreeNode);

				packageViewControl.TreeView.EndUpdate();

				// Sort Button is released (after first creation)
				SortButtonEnabled(true);
			}
			finally
			{
				packageViewControl.TreeView.Enabled = true;
			}
		}

		/// <summary>
		/// The tag is the factory given to AppendNode, and it is called with the node id and owner
		/// collection.
		/// </summary>
		private void extendedPackageView_CreateCustomNode(object sender, CreateCustomNodeEventArgs e)
		{
			// The tag holds a delegate creating the node
			// (int id, TreeListNodes nodes) => return new PackageTreeNodeBase(id, nodes);
			var constructorCallback = (Delegate)e.Tag;
			e.Node = (EntityTreeNodeBase)constructorCallback.DynamicInvoke(e.NodeID, e.Owner);
		}

		/// <summary>
		/// This method removes a package from the visualation tree.
		/// </summary>
		public void RemovePackage(Project project)
		{
			// Commands are released before the nodes are cleared, while their context objects are
			// still set.
			DisconnectFromProject(project);
			if (lastConnectedNode != null)
			{
				lastConnectedNode.DisconnectGuiCommands(lastConnectedNode.ContextObject);
			}
			packageViewControl.TreeView.Nodes.Clear();

			// The inspector must not keep showing elements of the removed project.
			UpdatePropertyInspector(null);

			// Detaches the root node from the project's root package.
			rootPackageTreeNode.Entity = null;
			rootPackageTreeNode = null;
			lastConnectedNode = null;
			dragOverTreeNode = null;

			// Sort Button is disabled (after removing package)
			SortButtonEnabled(false);
		}

		/// <summary>
		/// Gets the selected entity of the PackageView tree view (may be null).
		/// Use this property to get the primary selected element
		/// or <see cref="SelectedEntitiesInPackageView"/> if you want all selected objects.
		/// </summary>
		[Obsolete("Use SelectedEntitiesInPackageView instead!")]
		public BaseElement SelectedEntityInPackageView
		{
			get
			{
				// Null when the control was never created, nothing is selected, or the first
				// selected node is not an entity node.
				if (packageViewControl == null || packageViewControl.TreeView.Selection.Count < 1
				    || !(packageViewControl.TreeView.Selection[0] is EntityTreeNodeBase))
				{
					return null;
				}

				return (((EntityTreeNodeBase)packageViewControl.TreeView.Selection[0]).Tag as BaseElement);
			}
		}

		/// <summary>
		/// Gets all selected entities of the PackageView tree view.
		/// </summary>
		public IEnumerable<BaseElement> SelectedEntitiesInPackageView
		{
			get
			{
				// Evaluated lazily, so each enumeration reflects the selection at that time.
				var entities = packageViewControl.TreeView.Selection.OfType<EntityTreeNodeBase>()
												 .Where(item => item.Tag is BaseElement).Select(item => (BaseElement)item.Tag);

				return entities;
			}
		}
		#endregion

		/// <summary>
		/// Selects the package group reference in package view.
		/// </summary>
		/// <param name="entity">The entity.</param>
		public void SelectPackageGroupReferenceInPackageView(PackageGroup entity)
		{
			this.packageViewControl.SelectPackageGroupReferenceInPackageView(entity);
		}

		/// <summary>
		/// PackageView got focus
		/// </summary>
		public bool Focused
		{
			get { return this.packageViewControl.TreeView.Focused; }
		}

		/// <summary>
		/// The sort button is enabled only while a project is loaded.
		/// </summary>
		public void SortButtonEnabled(bool enabled)
		{
			packageViewControl.SortToolStripButton.Enabled = enabled;
		}
	}
}

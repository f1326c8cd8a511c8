/*
 * Turns a DevExpress TreeList into a single-column tree that is read-only by default, allows
 * multi-selection only among siblings, paints selected cells itself and supports a slow second
 * click to rename. The constructor builds the one column and wires every handler. A left click on
 * the already focused, renamable node starts timer1; its tick, one double-click interval later,
 * makes the tree editable and opens the editor, and HiddenEditor turns editing off again.
 * Selection changes drop nodes whose parent differs from the first selected node, and each expand
 * or collapse re-fits the column. Context-menu calls are forwarded to an optional internal
 * implementer.
 */
using System;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using System.Drawing.Text;

namespace torneTec.SystemDesk.Components.Internal.ExtendedTree
{
    /// <summary>
    /// Sub class of the DevExpress TreeList which shines on BigIcon Item with Multi-Line capability.
    /// </summary>
    public class ExtendedTreeList : TreeList, ISupportContextMenu
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent and given the double-click interval in the constructor. A
        /// second click of a double-click stops it before it ticks, so only a slow second click
        /// opens the rename editor.
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        #region Properties

        #region EnableAppearanceSelected

        /// <summary>
        /// Backing field only. The setter also attaches or detaches the cell painter and the editor
        /// styling.
        /// </summary>
        private bool enableAppearanceSelectedCell /* = false*/ ;

        /// <summary>
        /// Enables/disables a special appearance given to the selected cell.
        /// </summary>
        /// <remarks>
        /// The appearance of the selected cell will not be rendered. It is independent of the Font or Color properties.
        /// </remarks>
        public bool EnableAppearanceSelectedCell
        {
            get
            {
                return enableAppearanceSelectedCell;
            }
            set
            {
                enableAppearanceSelectedCell = value;
                // True hooks the custom cell painter and the editor border styling. False unhooks
                // them, so selected cells fall back to the TreeList's default drawing.
                if (enableAppearanceSelectedCell == true)
                {
                    CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(ExtendedTreeList_CustomDrawNodeCell);
                    ShownEditor += new System.EventHandler(ExtendedTreeList_ShownEditor);
                }
                else
                {
                    // A freshly created delegate removes the earlier one because delegates compare
                    // equal when their target and method match.
                    CustomDrawNodeCell -= new CustomDrawNodeCellEventHandler(ExtendedTreeList_CustomDrawNodeCell);
                    ShownEditor -= new System.EventHandler(ExtendedTreeList_ShownEditor);
                }
            }
        }
        #endregion EnableAppearanceSelected

        #endregion Properties

        #region Constcutors
        /// <summary>
        /// Constructor of the ExtendedTreeView.
        /// </summary>
        public ExtendedTreeList()
        {
            // InitializeComponent called 
            InitializeComponent();
            // Single Column per Tree with automatic size adjustment
            TreeListColumn column = this.Columns.Add();
            // This is the only column the tree uses, and other code reaches it as Columns[0].
            column.MinWidth = 52;
            column.Visible = true;
            column.VisibleIndex = 0;
            // Activate Drag and Drop functionality
            this.AllowDrop = true;
            // Configure look and feel and set Windows theme
            this.LookAndFeel.Style = LookAndFeelStyle.Office2003;
            // Without turning off the default look and feel, the Office2003 style set above would
            // be replaced by the application-wide setting.
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            // Drag nodes enable
            this.OptionsBehavior.DragNodes = true;
            // Immediate editor do not enable
            this.OptionsBehavior.ImmediateEditor = false;
            // Optins view configuration
            this.OptionsSelection.EnableAppearanceFocusedCell = false;
            // The SelectionChanged handler limits multi-selection to nodes that share one parent.
            this.OptionsSelection.MultiSelect = true;
            this.OptionsView.ShowColumns = false;
            this.OptionsView.ShowHorzLines = false;
            this.OptionsView.ShowIndicator = false;
            this.OptionsView.ShowVertLines = false;
            // Enable appearance enable
            this.EnableAppearanceSelectedCell = true;

            // Editing stays off except between timer1_Tick and the next HiddenEditor, so ordinary
            // clicks never open an editor.
            this.OptionsBehavior.Editable = false;
            // Double-clicks are left to the click logic and do not toggle expansion.
            this.OptionsBehavior.AllowExpandOnDblClick = false;

            // This must run after InitializeComponent, because timer1 does not exist before that
            // call.
            this.timer1.Interval = SystemInformation.DoubleClickTime;
            this.MouseDown += new MouseEventHandler(ExtendedTreeList_MouseDown);
            this.MouseUp += new MouseEventHandler(ExtendedTreeList_MouseUp);
            this.HiddenEditor += new EventHandler(ExtendedTreeList_HiddenEditor);
            this.SelectionChanged += new EventHandler(ExtendedTreeList_SelectionChanged);
            // With AutoWidth off and BestFitVisibleOnly on, the column width follows the widest
            // visible node through the BestFit call made after each expand or collapse.
            this.OptionsView.AutoWidth = false;
            this.BestFitVisibleOnly = true;
            this.AfterExpand += new NodeEventHandler(ExtendedTreeList_AfterCollapseExpand);
            this.AfterCollapse += new NodeEventHandler(ExtendedTreeList_AfterCollapseExpand);
        }

        /// <summary>
        /// Adjusts the column width after a node was expanded or collapsed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtendedTreeList_AfterCollapseExpand(object sender, NodeEventArgs e)
        {
            // Guards against a tree whose column was removed, where Columns[0] would throw.
            if (this.Columns.Count > 0)
            {
                this.Columns[0].BestFit();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExtendedTreeList(IContainer container)
            : this()
        {
            // Registering with the container lets the container dispose this control together with
            // its other components.
            container.Add(this);
        }
        #endregion Constructors

        #region EventHandler

        private void ExtendedTreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Only a TreeList sender is handled. Unselected nodes are never marked handled, so
            // they keep the default drawing.
            TreeList treeList = sender as TreeList;
            if (treeList != null)
            {
                // Default selected cell
                if (e.Node.Selected == true)
                {
                    // The whole cell is first erased with the window colour, so the selection
                    // colour appears only behind the text and not across the full row width.
                    e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

                    // The highlight box starts 2 px left of the content and is 2 px wider than the
                    // measured text. For example, with ContentRect.Left = 20 and a text width of
                    // 57.6, the result is X = 18 and width = 58 + 2 = 60.
                    Rectangle r = new Rectangle(e.EditViewInfo.ContentRect.Left - 2, e.EditViewInfo.ContentRect.Top, Convert.ToInt32(e.Graphics.MeasureString(e.CellText, e.Appearance.Font).Width) + 2, e.EditViewInfo.ContentRect.Height);
                    using (Brush backBrush = new SolidBrush(e.Appearance.BackColor))
                    {
                        e.Graphics.FillRectangle(backBrush, r);
                    }
                    using (Brush textBrush = new SolidBrush(e.Appearance.ForeColor))
                    {
                        // The text is drawn 1 px lower than the highlight box.
                        r.Offset(0, 1);
                        TextRenderer.DrawText(e.Graphics, e.CellText, e.Appearance.Font, r, e.Appearance.ForeColor, TextFormatFlags.Default);
                    }

                    if (e.Node.Focused == true)
                    {
                        // Undoes the 1 px text offset, so the focus frame lines up exactly with
                        // the highlight box.
                        r.Offset(0, -1);
                        using (XPaint xp = new XPaint())
                        {
                            xp.DrawFocusRectangle(e.Graphics, r, e.Appearance.ForeColor, e.Appearance.BackColor);
                        }
                    }
                    // Marking the event handled stops the TreeList from painting its own selection
                    // over this drawing.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handler for the shown editor event. 
        /// </summary>
        private void ExtendedTreeList_ShownEditor(object sender, EventArgs e)
        {
            // The system highlight colour is passed through the current skin, so the editor border
            // matches the skin's selection colour.
            Color col = CommonSkins.GetSkin(LookAndFeel).TranslateColor(SystemColors.Highlight);
            this.ActiveEditor.Properties.Appearance.BorderColor = col;
            this.ActiveEditor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            // A KeyDown handler is attached every time the editor is shown. The handler detaches
            // itself on the first key press.
            this.ActiveEditor.KeyDown += new KeyEventHandler(ActiveEditor_KeyDown);
        }

        private void ActiveEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Detaching first means only the first key pressed after the editor opens is adjusted.
            // Later keys behave normally.
            this.ActiveEditor.KeyDown -= new KeyEventHandler(ActiveEditor_KeyDown);

            // Left collapses the text selection to the start, and Right collapses it to the end of
            // the text.
            if (e.KeyData == Keys.Left)
            {
                if (this.ActiveEditor is DevExpress.XtraEditors.TextEdit == true)
                {
                    ((DevExpress.XtraEditors.TextEdit)this.ActiveEditor).SelectionLength = 0;
                    ((DevExpress.XtraEditors.TextEdit)this.ActiveEditor).SelectionStart = 0;
                    return;
                }
            }
            else if (e.KeyData == Keys.Right)
            {
                ((DevExpress.XtraEditors.TextEdit)this.ActiveEditor).SelectionLength = 0;
                ((DevExpress.XtraEditors.TextEdit)this.ActiveEditor).SelectionStart = this.ActiveEditor.Text.Length;
            }
        }

        private void ExtendedTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only clicks on a cell with a node can start or stop the rename timer. Clicks
                // elsewhere leave the timer as it is.
                TreeListHitInfo hitInfo = CalcHitInfo(e.Location);
                if (hitInfo.HitInfoType == HitInfoType.Cell && hitInfo.Node != null)
                {
                    // The timer starts only for a single click on the node that is already focused
                    // and is an IEntityTreeNode with CanRename. Any other cell click, including
                    // the second click of a double-click (Clicks == 2), stops it.
                    if (e.Clicks == 1 && hitInfo.Node == this.FocusedNode && hitInfo.Node is IEntityTreeNode && (hitInfo.Node as IEntityTreeNode).CanRename)
                    {
                        timer1.Enabled = true;
                    }
                    else
                    {
                        timer1.Enabled = false;
                    }
                }
            }
        }

        private void ExtendedTreeList_MouseUp(object sender, MouseEventArgs e)
        {
            // If a non-right click occurred on the focused, selected node without
            // Control or Shift pressed, reduce the selection to the focused node.
            if (e.Button != MouseButtons.Right && this.Focused)
            {
                // The modifier checks use equality, so pressing Control and Shift together matches
                // neither value, and the selection is still reduced.
                if (this.Selection.Contains(this.FocusedNode) 
                    && Control.ModifierKeys != Keys.Control 
                    && Control.ModifierKeys != Keys.Shift)
                {
                    this.Selection.Clear();
                    this.FocusedNode.Selected = true;
                }
            }
        }


        private void ExtendedTreeList_HiddenEditor(object sender, EventArgs e)
        {
            // Editing is turned off again, so the next rename once more requires the timer path.
            this.OptionsBehavior.Editable = false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so each armed click opens the editor only once.
            timer1.Enabled = false;
            this.OptionsBehavior.Editable = true;
            ShowEditor();
        }

        private void ExtendedTreeList_SelectionChanged(object sender, EventArgs e)
        {
            // Do nothing if not multi selection.
            if (this.Selection.Count < 2)
            {
                return;
            }

            // Deselecting nodes raises SelectionChanged again. The handler detaches itself during
            // the loop and reattaches afterwards to avoid re-entering.
            this.SelectionChanged -= new EventHandler(ExtendedTreeList_SelectionChanged);
            
            int count = this.Selection.Count;
            // The loop walks from the last index down to 1 and compares each node's parent with
            // that of Selection[0]. For example, with [A(P), B(Q), C(P)], C is kept, B is
            // deselected and A remains. Walking downward means any shift caused by a deselection
            // only touches entries already checked.
            while (--count > 0)
            {
                if (this.Selection[0].ParentNode != this.Selection[count].ParentNode)
                {
                    this.Selection[count].Selected = false;
                }
            }
            this.SelectionChanged += new EventHandler(ExtendedTreeList_SelectionChanged);
        }
        #endregion Event Handler

        #region API

        /// <summary>
        /// Returns the node at the x and y coordinates.
        /// </summary>
        /// <param name="x">X coordinate of node or scrollable item.</param>
        /// <param name="y">Y coordinate of node or scrollable item.</param>
        /// <returns>The TreeListNode at the given coordinates.</returns>
        public TreeListNode GetNodeAt(int x, int y)
        {
            return GetNodeAt(new Point(x, y));
        }

        /// <summary>
        /// Returns the node at the x and y coordinates.
        /// </summary>
        /// <param name="pt">Point object to identify node:the location of a point.</param>
        /// <returns>The TreeListNode at the given coordinates.</returns>
        public TreeListNode GetNodeAt(Point pt)
        {
            // A node is returned only for hits on a cell or a row preview. Hits on buttons,
            // indents or empty space return null.
            TreeListHitInfo hi = CalcHitInfo(pt);
            return (hi != null &&
                (hi.HitInfoType == HitInfoType.Cell || hi.HitInfoType == HitInfoType.RowPreview)) ?
                hi.Node : null;
        }         
        #endregion API

        #region ISupportContextMenu Member
        /// <summary>
        /// Stays null unless it is set internally. While it is null, both context-menu callbacks do
        /// nothing.
        /// </summary>
        ISupportContextMenu contextMenuImplementer = null;

        internal ISupportContextMenu ContextMenuImplementer
        {
            get
            {
                return contextMenuImplementer;
            }
            set
            {
                contextMenuImplementer = value;
            }
        }

        /// <summary>
        /// see <see cref="torneTec.SystemDesk.Entities.DefaultGui.DefaultGuiContainer"/>
        /// </summary>
        public void OnGetDefaultGuiCommand(System.Object sender, IDefaultGuiCommands defaultGuiCommands, System.Object context, System.Drawing.Point point)
        {
            if (contextMenuImplementer != null)
                contextMenuImplementer.OnGetDefaultGuiCommand(sender, defaultGuiCommands, context, point);
        }

        /// <summary>
        /// see <see cref="torneTec.SystemDesk.Entities.DefaultGui.DefaultGuiContainer"/>
        /// </summary>
        public void OnModifyContextMenu(System.Object sender, IContextMenuItems contextMenuItems, System.Object context, System.Drawing.Point point)
        {
            if (contextMenuImplementer != null)
                contextMenuImplementer.OnModifyContextMenu(sender, contextMenuItems, context, point);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns timer1, so disposing it also stops and releases the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows usage-search results in a WinForms tree whose nodes carry a SearchResultStruct in Tag;
 * nodes without a Tag cannot be selected. Hovering over a result fills the description box.
 * Clicking a result, or pressing Enter on it, reads its element and selects it by visible
 * qualified path in the project tree supplied at construction, then updates the status strip. When
 * reading the element throws a pool exception or yields null, the project tree's root node is
 * focused instead, and in the exception case an error message is displayed first. Callers fill the
 * tree and the status texts through the public properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;


using torneTec.SystemDesk.Entities;

using torneTec.SystemDesk.Components.ProjectManager.Messages;
using torneTec.SystemDesk.Libraries.Forms;
using torneTec.SystemDesk.Entities.EntityFoundation;
using torneTec.SystemDesk.Components.ProjectManager.Internal.TreeViewControl;
using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Components.Pool.Exceptions;


namespace torneTec.SystemDesk.Components.Internal.FindUsagesResultView
{
    /// <summary>
    /// Shows the results of a usage search and selects found elements in the project tree.
    /// </summary>
    public partial class FindUsagesResultView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Supplied by the constructor. Clicks on results select the found elements in this tree.
        /// </summary>
        private torneTec.SystemDesk.Components.ProjectManager.Internal.TreeViewControl.ProjectTreeViewControl projectTreeViewControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="projectTreeViewControl">The project tree in which found elements are selected.</param>
        internal FindUsagesResultView(ProjectTreeViewControl projectTreeViewControl)
        {
            this.InitializeComponent();
            this.projectTreeViewControl = projectTreeViewControl;
            // Clears the designer placeholder text until a result is clicked.
            this.pathVisibleQualifiedStrip.Text = string.Empty;
            this.descriptionLabel.Text = torneTec.SystemDesk.Components.Properties.Resources.DescriptionCaption;
            this.resultTreeView.ForeColor = Color.Blue;
        }

        /// <summary>
        /// Gets the tree view holding the results.
        /// </summary>
        public TreeView ResultTreeView
        {
            // Callers add the result nodes here. Each Tag must be a SearchResultStruct or null,
            // because the mouse handlers cast Tag directly.
            get { return this.resultTreeView; }
        }

        /// <summary>
        /// Gets or sets the text of the description box.
        /// </summary>
        public string DescriptionRichTextBox
        {
            get { return this.descriptionRichTextBox.Text; }
            set { this.descriptionRichTextBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text showing the number of results.
        /// </summary>
        public string NumberOfResultsStripText
        {
            get { return numberOfResultsStrip.Text; }
            set { this.numberOfResultsStrip.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text showing the path of the selected element.
        /// </summary>
        public string PathVisibleQualifiedStripText
        {
            get { return pathVisibleQualifiedStrip.Text; }
            set { this.pathVisibleQualifiedStrip.Text = value; }
        }

        private void ResultTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            // GetNodeAt returns null over empty space, and the description is cleared in that
            // case.
            TreeNode resultNode = resultTreeView.GetNodeAt(e.X, e.Y);
            if (resultNode != null)
            {
                if (resultNode.Tag != null)
                {
                    SearchResultStruct currentStruct = (SearchResultStruct)resultNode.Tag;
                    // For a result whose element no longer exists, a fixed resource text is shown
                    // instead of its description.
                    if (currentStruct.ElementExists)
                    {
                        descriptionRichTextBox.Text = currentStruct.Description;
                    }
                    else
                    {
                        descriptionRichTextBox.Text = torneTec.SystemDesk.Components.Properties.Resources.ObjectNotAvailableDescription;
                    }
                }
                else
                {
                    descriptionRichTextBox.Text = string.Empty;
                }
            }
            else
            {
                descriptionRichTextBox.Text = string.Empty;
            }
        }

        private void ResultTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null && e.Node.Tag != null)
            {
                object element = null;
                try
                {
                    // Reading Element can throw PoolUnhandledException. The catch displays an
                    // error and leaves element null, which sends control to the else branch below.
                    element = ((SearchResultStruct)e.Node.Tag).Element;
                }
                catch (SystemDesk.Components.Pool.Exceptions.PoolUnhandledException)
                {
                    GetObjectFromPoolFailedErrorMessage getObjectFromPool = new GetObjectFromPoolFailedErrorMessage();
                    getObjectFromPool.Submit().Display();
                    element = null;
                }

                if (element != null)
                {
                    if (element is INamedEntity)
                    {
                        INamedEntity namedEntity = element as INamedEntity;
                        // Elements that are not INamedEntity, or whose qualified name check fails,
                        // leave both the trees and the status strip unchanged.
                        if (namedEntity != null && namedEntity.CheckGetQualifiedName() == true)
                        {
                            string fullQualifiedName = namedEntity.VisibleQualifiedName.FullPath;
                            if (fullQualifiedName != "" && fullQualifiedName.Length > 0)
                            {
                                // Nothing is selected when the project tree has no root node.
                                if (this.projectTreeViewControl.TreeView.Nodes.Count > 0 && this.projectTreeViewControl.TreeView.Nodes[0] != null)
                                {
                                    projectTreeViewControl.SelectInProjectExplorerByString(fullQualifiedName);
                                    resultTreeView.SelectedNode = e.Node; // necessary to be done after SelectInProjectExplorer() !!!
                                    pathVisibleQualifiedStrip.Text = string.Format(torneTec.SystemDesk.Components.Properties.Resources.SelectedPathCaption, fullQualifiedName);
                                    // Focus returns to the result tree, so Enter and the arrow
                                    // keys keep working there after the project tree selection
                                    // changes.
                                    resultTreeView.Focus();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A missing element is reported in the status strip, and the project tree
                    // falls back to its first root node.
                    this.pathVisibleQualifiedStrip.Text = torneTec.SystemDesk.Components.Properties.Resources.ObjectNotAvailablePathStrip;
                    if (this.projectTreeViewControl.TreeView.Nodes.Count > 0)
                    {
                        this.projectTreeViewControl.TreeView.SetFocusedNode(this.projectTreeViewControl.TreeView.Nodes[0]);
                        if (this.projectTreeViewControl.TreeView.OptionsSelection.MultiSelect == true)
                        {
                            // Selection.Set is called only in multi-select mode. Focusing the node
                            // already covers single selection.
                            this.projectTreeViewControl.TreeView.Selection.Set(this.projectTreeViewControl.TreeView.Nodes[0]);
                        }
                    }
                }
            }
        }

        private void ResultTreeView_MouseLeave(object sender, EventArgs e)
        {
            descriptionRichTextBox.Text = string.Empty;
        }

        private void ResultTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter replays the click as a single left click at the node's top-left corner, so
            // keyboard and mouse go through the same selection logic.
            if (resultTreeView.Nodes.Count > 0 && resultTreeView.SelectedNode != null && e.KeyCode == Keys.Return)
            {
                int x, y;
                x = resultTreeView.SelectedNode.Bounds.Location.X;
                y = resultTreeView.SelectedNode.Bounds.Location.Y;

                TreeNodeMouseClickEventArgs e2 = new TreeNodeMouseClickEventArgs(resultTreeView.SelectedNode, System.Windows.Forms.MouseButtons.Left, 1, x, y);
                ResultTreeView_NodeMouseClick(this, e2);
            }
        }

        private void buttonSort_Click(object sender, EventArgs e)
        {
            // TreeView.Sort orders the nodes by their Text unless a TreeViewNodeSorter is set.
            this.resultTreeView.Sort();
        }

        private void ResultTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Cancelling selection for nodes without a Tag keeps the selection on real results
            // only.
            if(e.Node.Tag == null)
                e.Cancel = true;
        }
    }
}

/*
 * Holds two tests of the Project Explorer on a saved project whose root package holds Alpha and
 * Beta. It also holds tree helpers that the other test classes reuse: they locate loaded nodes by
 * slash-separated path, set selection and focus, press toolbar buttons beside the tree and
 * simulate drops. The first test covers rename, copy and paste, move up, delete with confirmation,
 * and moving by drag and drop. The second covers the refusals for a duplicate name, a declined
 * library warning and sorting with nothing selected.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using torneTec.SystemDesk.Components.Internal.ExtendedTree;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using Xunit;

namespace ProjectManager.Tests
{
    /// <summary>The Project Explorer's handlers and commands on a project with a package of elements.</summary>
    public class ProjectExplorerTests
    {
        /// <summary>
        /// Node paths use backslashes, so the slash form is converted; Single throws unless exactly
        /// one node reachable through Nodes has that path.
        /// </summary>
        internal static EntityTreeNodeBase Node(TreeList tree, string path) =>
            All(tree.Nodes).OfType<EntityTreeNodeBase>().Single(node => node.Path == path.Replace('/', '\\'));

        /// <summary>
        /// Walks each node before its children, yielding every node currently in the collection at
        /// any depth.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<TreeListNode> All(TreeListNodes nodes) =>
            nodes.Cast<TreeListNode>().SelectMany(node => new[] { node }.Concat(All(node.Nodes)));

        internal static void Select(TreeList tree, params TreeListNode[] nodes)
        {
            // Set replaces the whole selection with the first node, which also gets focus; the
            // rest are added one by one. An empty array makes nodes[0] throw.
            tree.Selection.Set(nodes[0]);
            tree.SetFocusedNode(nodes[0]);
            foreach (TreeListNode node in nodes.Skip(1)) node.Selected = true;
        }

        internal static void Click(Control control, string buttonName) =>
            control.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.Name == buttonName).PerformClick();

        /// <summary>Drops the selected nodes, or the given data, on a node through the tree's DragDrop handlers.</summary>
        internal static void Drop(TreeList tree, TreeListNode target, DataObject data = null)
        {
            // Without data, the drag carries the selected nodes as an array under the Dragged
            // items format.
            if (data == null)
            {
                data = new DataObject();
                data.SetData("Dragged items", tree.Selection.Cast<EntityTreeNodeBase>().ToArray());
            }
            // Scans the client area row by row, every 4th pixel across, for the first point over
            // the target; First throws if the target is not visible. For a tree 200 pixels wide
            // that is x = 0, 4, ..., 196 on each row.
            Point at = Enumerable.Range(0, tree.ClientSize.Height).SelectMany(y => Enumerable.Range(0, tree.ClientSize.Width / 4).Select(x => new Point(4 * x, y)))
                .First(point => ((ExtendedTreeList)tree).GetNodeAt(point) == target);
            // The point goes to screen coordinates because drag event positions are in screen
            // coordinates.
            at = tree.PointToScreen(at);
            var args = new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move);
            // OnDragDrop is protected on Control, so reflection calls it to run the tree's
            // DragDrop handlers without a real drag.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { args });
        }

        /// <summary>
        /// Lists only the names of NamedEntity children, in the owner's child order.
        /// </summary>
        private static string[] Names(BaseElement owner) => owner.Children.OfType<NamedEntity>().Select(e => e.Name).ToArray();

        [Fact]
        public void RenameDeleteCopyPasteAndMoveUp()
        {
            using (var test = new TestHost())
            {
                Project project = ProjectFileTests.SavedProject(test, "demo.sdp");
                new LibraryElement { Name = "Gamma" }.TrySetOwner(project.RootPackage);
                TreeList tree = NewProjectTests.TreeOf(test, "Project Explorer");
                Node(tree, "demo/root").Expanded = true;

                Select(tree, Node(tree, "demo/root/Alpha"));
                tree.OptionsBehavior.Editable = true;
                tree.ShowEditor();
                tree.ActiveEditor.EditValue = "First";
                tree.CloseEditor();
                Assert.Equal(new[] { "First", "Beta", "Gamma" }, Names(project.RootPackage));
                Assert.NotNull(Node(tree, "demo/root/First"));

                Select(tree, Node(tree, "demo/root/Beta"));
                test.Command("EditCopyGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);
                Select(tree, Node(tree, "demo/root"));
                test.Command("EditPasteGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);
                // Pasting the copy of Beta into the package that already holds Beta names it
                // Beta1.
                Assert.Equal(new[] { "First", "Beta", "Gamma", "Beta1" }, Names(project.RootPackage));

                Select(tree, Node(tree, "demo/root/Beta1"));
                // Move up swaps Beta1 with the sibling before it, Gamma.
                Click(tree.Parent, "moveNodeUpToolbarButton");
                Assert.Equal(new[] { "First", "Beta", "Beta1", "Gamma" }, Names(project.RootPackage));

                Select(tree, Node(tree, "demo/root/Beta"), Node(tree, "demo/root/Gamma"));
                // Yes is queued for the confirmation the delete asks for, so both selected
                // elements are removed.
                test.Answers.Enqueue(DialogResultCode.Yes);
                test.Command("EditDeleteGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);
                Assert.Equal(new[] { "First", "Beta1" }, Names(project.RootPackage));
                // IsProjectDirty is read from the Project type, not from this instance.
                Assert.True(Project.IsProjectDirty);

                new Package { Name = "Pkg" }.TrySetOwner(project.RootPackage);
                Select(tree, Node(tree, "demo/root/First"), Node(tree, "demo/root/Beta1"));
                // Without data, Drop moves the two selected elements into Pkg, leaving it the only
                // child of root in the model and in the tree.
                Drop(tree, Node(tree, "demo/root/Pkg"));
                Assert.Equal(new[] { "Pkg" }, Names(project.RootPackage));
                Assert.Equal(new[] { "Pkg" }, Node(tree, "demo/root").Nodes.Cast<EntityTreeNodeBase>().Select(node => node.Text));
                Assert.Equal(new[] { "First", "Beta1" }, Node(tree, "demo/root/Pkg").Nodes.Cast<EntityTreeNodeBase>().Select(node => node.Text));
            }
        }

        [Fact]
        public void RefusedNameLibraryWarningAndSortNotPossible()
        {
            using (var test = new TestHost())
            {
                Project project = ProjectFileTests.SavedProject(test, "demo.sdp");
                TreeList tree = NewProjectTests.TreeOf(test, "Project Explorer");
                Node(tree, "demo/root").Expanded = true;

                Select(tree, Node(tree, "demo/root/Alpha"));
                tree.OptionsBehavior.Editable = true;
                tree.ShowEditor();
                // Beta is already taken, so the rename is expected to be refused with the editor
                // left open and both names unchanged.
                tree.ActiveEditor.EditValue = "Beta";
                tree.CloseEditor();
                Assert.NotNull(tree.ActiveEditor);
                Assert.Equal(new[] { "Alpha", "Beta" }, Names(project.RootPackage));

                Select(tree, Node(tree, "demo/root/Alpha"), Node(tree, "demo/root/Beta"));
                // No answers the warning about deleting library elements, so both elements stay.
                test.Answers.Enqueue(DialogResultCode.No);
                test.Command("EditDeleteGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);
                Assert.True(test.Submitted("DeleteLibraryElementWarningMessage"));
                Assert.Equal(new[] { "Alpha", "Beta" }, Names(project.RootPackage));

                tree.Selection.Clear();
                // With nothing selected, sorting is expected to submit a SortMessage whose first
                // parameter holds the SortingNotPossible text.
                Click(tree.Parent, "sortToolStripButton");
                Assert.Equal(torneTec.SystemDesk.Components.Properties.Resources.SortingNotPossible,
                    test.Messages.Last(message => message.GetType().Name == "SortMessage").Parameters[0].Text);
            }
        }
    }
}

/*
 * Runs find usages and find unused elements from the Project Explorer on a library folder of three
 * elements. One of them is used by a part and by a system. Results are read out of result windows,
 * which are looked up by name prefix, and each result node's name is its text up to the first
 * space. The last step checks that searching an element with no uses submits a message instead of
 * opening another result window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using torneTec.SystemDesk.Components.Internal.FindUsagesResultView;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.Systems;
using Xunit;

namespace ProjectManager.Tests
{
    public class FindUsagesTests
    {
        /// <summary>
        /// Result window names carry a suffix after the prefix; Last takes the newest such window,
        /// and Single requires exactly one result view directly in its content.
        /// </summary>
        private static FindUsagesResultView ResultView(TestHost test, string windowPrefix) =>
            test.Host.BarKeeper.Windows.Values.Last(window => window.Name.StartsWith(windowPrefix)).Content.Controls.OfType<FindUsagesResultView>().Single();

        [Fact]
        public void FindUsagesListsTheUsesAndFindUnusedTheOther()
        {
            using (var test = new TestHost())
            {
                Project project = test.ProjectManager.CreateProject(test.PathOf("demo.sdp"));
                var folder = new LibraryFolder { Name = "Types" };
                folder.TrySetOwner(project.ProjectLibrary);
                var used = new LibraryElement { Name = "Used" };
                used.TrySetOwner(folder);
                new LibraryElement { Name = "Unused" }.TrySetOwner(folder);
                // The part's type is Used, which makes it one of Used's two users; the system
                // lists it in UsedElements as the other.
                new PartElement { Name = "Part", TypeElement = used }.TrySetOwner(folder);
                var system = new SystemValue { Name = "Sys" };
                system.UsedElements.Add(used);
                system.TrySetOwner(project);
                TreeList tree = NewProjectTests.TreeOf(test, "Project Explorer");
                // Node only searches nodes already in the tree, so the library and the folder are
                // expanded first.
                ProjectExplorerTests.Node(tree, "demo/Library").Expanded = true;
                ProjectExplorerTests.Node(tree, "demo/Library/Types").Expanded = true;

                ProjectExplorerTests.Select(tree, ProjectExplorerTests.Node(tree, "demo/Library/Types/Used"));
                test.Command("FindUsagesGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);
                FindUsagesResultView usages = ResultView(test, "FindUsagesResultViewWindow_");
                // Group 0 holds the part and group 1 the system; the count text ends with the
                // total, 1 + 1 = 2.
                Assert.Equal(new[] { "Part" }, usages.ResultTreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text.Split(' ')[0]));
                Assert.Equal(new[] { "Sys" }, usages.ResultTreeView.Nodes[1].Nodes.Cast<TreeNode>().Select(node => node.Text.Split(' ')[0]));
                Assert.EndsWith(" 2", usages.NumberOfResultsStripText);

                FindUnused(tree);
                FindUsagesResultView unused = ResultView(test, "FindNotUsedResultViewWindow_");
                Assert.Equal(new[] { "Unused" }, unused.ResultTreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text.Split(' ')[0]));

                ProjectExplorerTests.Select(tree, ProjectExplorerTests.Node(tree, "demo/Library/Types/Unused"));
                test.Command("FindUsagesGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);
                Assert.True(test.Submitted("FindUsagesMessage"));
                Assert.Single(test.Host.BarKeeper.Windows.Values, window => window.Name.StartsWith("FindUsagesResultViewWindow_"));
            }
        }

        private static void FindUnused(TreeList tree) => ProjectExplorerTests.Click(tree.Parent, "findUnusedElements_ToolStripButton");
    }
}

/*
 * Checks the Package View on a saved project whose root package holds two library elements, Alpha
 * and Beta, gathered into a package group. Selecting the group reference focuses its node, and
 * selecting a member fills the Property Inspector. A drop of plain text on the group changes
 * nothing. The remove command takes both members out of the group while leaving them in the root
 * package.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using Xunit;

namespace ProjectManager.Tests
{
    public class PackageViewTests
    {
        [Fact]
        public void PackageGroupShowsItsElementsSelectionFillsTheInspectorAndRemoveTakesThemOut()
        {
            using (var test = new TestHost())
            {
                Project project = ProjectFileTests.SavedProject(test, "demo.sdp");
                var group = new PackageGroup { Name = "Group" };
                group.TrySetOwner(project.RootPackage);
                foreach (BaseElement element in project.RootPackage.Children.OfType<LibraryElement>()) group.AddElementToPackageGroup(element);
                TreeList tree = NewProjectTests.TreeOf(test, "Package View");
                test.ProjectManager.Projects.SelectPackageGroupReferenceInPackageView(group);
                Assert.Same(group, ((EntityTreeNodeBase)tree.FocusedNode).Entity);
                ProjectExplorerTests.Node(tree, "demo/root/Group").Expanded = true;
                // Once the group is expanded, its members are found under their own paths,
                // demo/root/Alpha and demo/root/Beta, not under the group's path.
                var alpha = ProjectExplorerTests.Node(tree, "demo/root/Alpha");
                var beta = ProjectExplorerTests.Node(tree, "demo/root/Beta");

                ProjectExplorerTests.Select(tree, alpha);
                var grid = test.Host.BarKeeper.Windows.Values.Single(window => window.Name == "Property Inspector").Content.Controls.OfType<PropertyGrid>().Single();
                Assert.Same(alpha.Entity, grid.SelectedObject);

                ProjectExplorerTests.Drop(tree, ProjectExplorerTests.Node(tree, "demo/root/Group"), new DataObject(DataFormats.Text, "text from elsewhere"));
                Assert.False(test.Submitted("ErrorMessage"));
                Assert.Equal(2, group.Elements.Count);

                ProjectExplorerTests.Select(tree, alpha, beta);
                // The remove command is looked up by its name joined with the tree's name.
                test.Command("RemoveGuiCommand" + tree.Name).CallPrimaryEventHandler(EventArgs.Empty);
                Assert.Empty(group.Elements);
                Assert.Empty(ProjectExplorerTests.Node(tree, "demo/root/Group").Nodes.Cast<object>());
                Assert.Equal(2, project.RootPackage.Children.OfType<LibraryElement>().Count());
            }
        }
    }
}

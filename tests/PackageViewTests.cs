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
                ProjectExplorerTests.Node(tree, "root").Expanded = true;
                ProjectExplorerTests.Node(tree, "root/Group").Expanded = true;
                var alpha = ProjectExplorerTests.Node(tree, "root/Group/Alpha");
                var beta = ProjectExplorerTests.Node(tree, "root/Group/Beta");

                ProjectExplorerTests.Select(tree, alpha);
                var grid = test.Host.BarKeeper.Windows.Values.Single(window => window.Name == "Property Inspector").Content.Controls.OfType<PropertyGrid>().Single();
                Assert.Same(alpha.Entity, grid.SelectedObject);

                ProjectExplorerTests.Select(tree, alpha, beta);
                test.Command("RemoveGuiCommand" + tree.Name).CallPrimaryEventHandler(EventArgs.Empty);
                Assert.Empty(group.Elements);
                Assert.Empty(ProjectExplorerTests.Node(tree, "root/Group").Nodes.Cast<object>());
                Assert.Equal(2, project.RootPackage.Children.OfType<LibraryElement>().Count());
            }
        }
    }
}

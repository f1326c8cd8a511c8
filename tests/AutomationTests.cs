/*
 * Exercises the automation calls of the open-projects collection on one temporary host. A project
 * is created by automation and given one element. Selection by path and by id is checked, along
 * with the selection and focus events. The project is then saved under a second name, changed and
 * closed, and the copy's file is read back. The last steps switch on batch mode, where the same
 * calls are expected to throw rather than report.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using Xunit;

namespace ProjectManager.Tests
{
    public class AutomationTests
    {
        [Fact]
        public void ServiceCreatesSelectsSavesAndClosesAndThrowsInBatchMode()
        {
            using (var test = new TestHost())
            {
                IOpenProjectsCollection projects = test.ProjectManager.Projects;
                Project project = projects.NewByAutomation(test.PathOf("auto.sdp"), true);
                var element = new LibraryElement { Name = "Element" };
                element.TrySetOwner(project.RootPackage);
                BaseElement selected = null;
                projects.EntitySelectionChanged += (sender, e) => selected = e.Entity;

                // Paths start with the project name taken from the file name, so auto.sdp gives
                // auto/root/Element.
                projects.SelectInProjectExplorer("auto/root/Element");
                Assert.Same(element, projects.SelectedEntities.Single());
                Assert.Same(element, selected);
                Assert.True(projects.SelectInProjectManager("auto/root"));
                Assert.Same(project.RootPackage, projects.SelectedEntities.Single());
                Assert.False(projects.SelectInProjectManager("auto/none"));
                Assert.Same(element, projects.GetElementByGuid(element.Id));
                int focused = 0;
                projects.ProjectManagerGotFocus += (sender, e) => focused++;
                // Only focusing the Project Explorer tree counts as the project manager getting
                // focus; focusing the Package View tree leaves the counter at 0.
                NewProjectTests.TreeOf(test, "Package View").Focus();
                Assert.Equal(0, focused);
                NewProjectTests.TreeOf(test, "Project Explorer").Focus();
                Assert.Equal(1, focused);

                Assert.True(projects.SaveAsByAutomation(project, test.PathOf("copy.sdp"), true));
                element.Name = "Changed";
                bool closed = false;
                projects.ProjectClosed += (sender, e) => closed = true;
                Assert.True(projects.CloseByAutomation(project, true));
                Assert.True(closed);
                Assert.Null(projects.Active);
                // Finding Changed in copy.sdp shows two things: after SaveAs the project is tied
                // to the copy, and closing with true wrote the rename made after the save.
                Assert.Contains("Changed", File.ReadAllText(test.PathOf("copy.sdp")));

                // BatchMode is a static flag, set last so the steps above still run with messages;
                // from here an empty path or a null project is expected to throw.
                CommandLineManager.BatchMode = true;
                Assert.Throws<InvalidOperationException>(() => projects.NewByAutomation("", true));
                Assert.Throws<InvalidOperationException>(() => projects.OpenByAutomation(""));
                Assert.Throws<InvalidOperationException>(() => projects.CloseByAutomation(null, false));
            }
        }
    }
}

/*
 * Exercises saving, saving under a new name, opening and closing projects through the project
 * manager, each test inside its own TestHost so files land in a fresh temporary folder.
 * SavedProject builds the common starting point, a project file already on disk with two library
 * elements under the root package, and the startup tests reuse it too. Most checks pair a call's
 * return value with the messages the host recorded and with the enabled state of the File
 * commands, which follow whether a project is open and dirty. Dialog answers are queued on the
 * host before the call that asks.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using Xunit;

namespace ProjectManager.Tests
{
    /// <summary>Save, Save As, Close and Open through the component.</summary>
    public class ProjectFileTests
    {
        /// <summary>A saved project with a package of two elements.</summary>
        internal static Project SavedProject(TestHost test, string fileName)
        {
            // The project is created at a full path inside the host's temporary folder, and later
            // steps read the file back through the same PathOf name.
            Project project = test.ProjectManager.CreateProject(test.PathOf(fileName));
            new LibraryElement { Name = "Alpha" }.TrySetOwner(project.RootPackage);
            new LibraryElement { Name = "Beta" }.TrySetOwner(project.RootPackage);
            // Saving writes both elements to disk, so a test that closes and reopens the file
            // finds Alpha then Beta under the root package.
            test.ProjectManager.Projects.Save(project);
            return project;
        }

        [Fact]
        public void SaveWritesTheChangeAndSaveAsMovesTheProject()
        {
            using (var test = new TestHost())
            {
                Project project = SavedProject(test, "demo.sdp");
                ((NamedEntity)project.RootPackage.Children[0]).Name = "Renamed";
                // Renaming one child is enough to mark the project dirty, and the Save command
                // follows that flag.
                Assert.True(Project.IsProjectDirty);
                Assert.True(test.Command("FileSaveProjectGuiCommand").Enabled);

                // After the save the file holds the new name and the Save command turns off again,
                // because the project is clean.
                Assert.True(test.ProjectManager.Projects.Save(project));
                Assert.Contains("Renamed", File.ReadAllText(test.PathOf("demo.sdp")));
                Assert.False(test.Command("FileSaveProjectGuiCommand").Enabled);

                // SaveAs gets a path without an extension; the test expects .sdp to be appended,
                // the project's File to move to the new path and the window caption to show it.
                Assert.True(test.ProjectManager.Projects.SaveAs(project, test.PathOf("copy"), true));
                Assert.Equal(test.PathOf("copy.sdp"), project.File);
                Assert.Contains("copy.sdp", test.Host.BarKeeper.ApplicationWindow.Caption);
                Assert.Contains("Renamed", File.ReadAllText(test.PathOf("copy.sdp")));
            }
        }

        [Fact]
        public void SaveRefusesAReadOnlyFileAndSaveAsAnEmptyPath()
        {
            using (var test = new TestHost())
            {
                Project project = SavedProject(test, "demo.sdp");
                // Making the file read-only (mode 444) drives Save into its refusal path: it
                // reports the file as not writable and asks whether to save under another name,
                // which the queued No declines, so Save returns false.
                NewProjectTests.Chmod(test.PathOf("demo.sdp"), "444");
                test.Answers.Enqueue(DialogResultCode.No);
                Assert.False(test.ProjectManager.Projects.Save(project));
                Assert.True(test.Submitted("FileIsNotWritableMessage"));
                Assert.True(test.Submitted("ProjectFileIsNotWritableSaveAsQuestionMessage"));

                // An empty target path is refused interactively with an info message rather than
                // an exception.
                Assert.False(test.ProjectManager.Projects.SaveAs(project, "", true));
                Assert.True(test.Submitted("SaveAsPathIsEmptyInfoMessage"));
                // In batch mode the automation variant throws InvalidOperationException for the
                // same empty path instead of showing anything.
                CommandLineManager.BatchMode = true;
                Assert.Throws<InvalidOperationException>(() => test.ProjectManager.Projects.SaveAsByAutomation(project, "", true));
            }
        }

        [Fact]
        public void OpenShowsTheSavedProjectClean()
        {
            using (var test = new TestHost())
            {
                SavedProject(test, "demo.sdp");
                // Closing without saving leaves no active project, so the open call starts from an
                // empty state.
                test.ProjectManager.Projects.CloseByAutomation(test.ProjectManager.ActiveProject(), false);

                Project project = test.ProjectManager.OpenProject(test.PathOf("demo.sdp"));

                Assert.Same(project, test.ProjectManager.ActiveProject());
                Assert.Equal(new[] { "Alpha", "Beta" }, project.RootPackage.Children.OfType<NamedEntity>().Select(e => e.Name));
                // The Project Explorer's first tree node wraps the opened project object itself.
                Assert.Same(project, ((EntityTreeNodeBase)NewProjectTests.TreeOf(test, "Project Explorer").Nodes[0]).Entity);
                // A freshly opened project is clean, so Save is off while Close is on.
                Assert.False(test.Command("FileSaveProjectGuiCommand").Enabled);
                Assert.True(test.Command("FileCloseProjectGuiCommand").Enabled);
            }
        }

        [Fact]
        public void OpenReportsEachFailureAndTheLicenceRefusal()
        {
            using (var test = new TestHost())
            {
                // Each bad path or file is opened interactively and must produce its own message:
                // missing file, missing folder, content that is not a project file, a too-high
                // version and an empty path.
                test.ProjectManager.OpenProject(test.PathOf("missing.sdp"));
                Assert.True(test.Submitted("FileNotFoundErrorMessage"));
                test.ProjectManager.OpenProject(test.PathOf("nofolder/p.sdp"));
                Assert.True(test.Submitted("DirectoryNotFoundErrorMessage"));
                File.WriteAllText(test.PathOf("text.sdp"), "just text");
                test.ProjectManager.OpenProject(test.PathOf("text.sdp"));
                Assert.True(test.Submitted("FileIsInvalidErrorMessage"));
                // A minimal project document with a fresh id; its version attribute is what
                // triggers the version-too-high error.
                File.WriteAllText(test.PathOf("new.sdp"), "<sdp version=\"9.0\"><e type=\"torneTec.SystemDesk.Entities.Projects.Project\" id=\"" + Guid.NewGuid() + "\" /></sdp>");
                test.ProjectManager.OpenProject(test.PathOf("new.sdp"));
                Assert.True(test.Submitted("ProjectVersionTooHighErrorMessage"));
                test.ProjectManager.OpenProject("");
                Assert.True(test.Submitted("OpenPathIsEmptyInfoMessage"));

                Project project = SavedProject(test, "ecu.sdp");
                // An element flagged FromSingleEcuImport makes the saved project one that opening
                // refuses: OpenProject returns null, nothing becomes active and the application
                // state falls back to IdleEmpty.
                new LibraryElement { Name = "Imported", FromSingleEcuImport = true }.TrySetOwner(project.RootPackage);
                test.ProjectManager.Projects.Save(project);
                test.ProjectManager.Projects.CloseByAutomation(project, false);
                Assert.Null(test.ProjectManager.OpenProject(test.PathOf("ecu.sdp")));
                Assert.Null(test.ProjectManager.ActiveProject());
                Assert.Equal(ProjectStateEnum.IdleEmpty, ApplicationStateManager.GetInstance().State);

                // In batch mode the automation open throws instead of reporting, both for a
                // missing file and for the refused project.
                CommandLineManager.BatchMode = true;
                Assert.Throws<InvalidOperationException>(() => test.ProjectManager.Projects.OpenByAutomation(test.PathOf("missing.sdp")));
                Assert.Throws<InvalidOperationException>(() => test.ProjectManager.Projects.OpenByAutomation(test.PathOf("ecu.sdp")));
            }
        }

        [Fact]
        public void CloseAsksToSaveChanges()
        {
            using (var test = new TestHost())
            {
                Project project = SavedProject(test, "demo.sdp");
                ((NamedEntity)project.RootPackage.Children[0]).Name = "Changed";

                // Cancel at the save-changes question keeps the project open and reports the
                // cancellation.
                test.Answers.Enqueue(DialogResultCode.Cancel);
                Assert.False(test.ProjectManager.Projects.Close(project));
                Assert.Same(project, test.ProjectManager.ActiveProject());
                Assert.True(test.Submitted("ClosingCanceledMessage"));

                // No closes without writing: the tree empties, the file still holds the old name
                // and Close turns off.
                test.Answers.Enqueue(DialogResultCode.No);
                Assert.True(test.ProjectManager.Projects.Close(project));
                Assert.Null(test.ProjectManager.ActiveProject());
                Assert.Equal(0, NewProjectTests.TreeOf(test, "Project Explorer").Nodes.Count);
                Assert.DoesNotContain("Changed", File.ReadAllText(test.PathOf("demo.sdp")));
                Assert.False(test.Command("FileCloseProjectGuiCommand").Enabled);

                project = test.ProjectManager.OpenProject(test.PathOf("demo.sdp"));
                ((NamedEntity)project.RootPackage.Children[0]).Name = "Kept";
                // Yes saves before closing, so the new name reaches the file.
                test.Answers.Enqueue(DialogResultCode.Yes);
                Assert.True(test.ProjectManager.Projects.Close(project));
                Assert.Contains("Kept", File.ReadAllText(test.PathOf("demo.sdp")));

                project = test.ProjectManager.OpenProject(test.PathOf("demo.sdp"));
                // With the project file deleted and a folder of the project's name beside it,
                // closing still succeeds, removes that folder and drops the path from the
                // recent-projects list.
                Directory.CreateDirectory(test.PathOf("demo"));
                File.Delete(test.PathOf("demo.sdp"));
                Assert.True(test.ProjectManager.Projects.Close(project));
                Assert.False(Directory.Exists(test.PathOf("demo")));
                Assert.DoesNotContain(test.PathOf("demo.sdp"), test.Host.BarKeeper.Menu.MenuItems.RecentProjectsItems.GetItems().Cast<string>());
            }
        }
    }
}

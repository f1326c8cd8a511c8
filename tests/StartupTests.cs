/*
 * Covers the recent-projects list and what happens at startup. The list is checked newest first
 * and opened by clicking its File menu entry, and a missing file there is reported and removed.
 * The recovery tests write a mark file in the application data folder naming a project as left
 * open, set a command-line project, and only then show the main window, since showing runs the
 * startup steps; the queued answer decides which project ends up active.
 */
using System.IO;
using System.Linq;
using torneTec.SystemDesk.Core;
using System.Windows.Forms;
using Xunit;

namespace ProjectManager.Tests
{
    /// <summary>The recent projects, the command-line project and crash recovery at start.</summary>
    public class StartupTests
    {
        [Fact]
        public void RecentProjectsListNewestFirstAndOpenOnClick()
        {
            using (var test = new TestHost())
            {
                test.ProjectManager.CreateProject(test.PathOf("first.sdp"));
                test.ProjectManager.CreateProject(test.PathOf("second.sdp"));
                IRecentProjectsItems recent = test.Host.BarKeeper.Menu.MenuItems.RecentProjectsItems;
                // Creating a project puts it at the top of the list, so second comes before first.
                Assert.Equal(new[] { test.PathOf("second.sdp"), test.PathOf("first.sdp") }, recent.GetItems().Cast<string>().Take(2));

                // A No is queued for the question that may come up while second is still the
                // active project.
                test.Answers.Enqueue(DialogResultCode.No);
                Click(test, test.PathOf("first.sdp"));
                Assert.Equal("first", test.ProjectManager.ActiveProject().Name);

                // Deleting the file behind a listed entry makes the click fail, and the entry must
                // then leave the list.
                File.Delete(test.PathOf("second.sdp"));
                Click(test, test.PathOf("second.sdp"));
                Assert.True(test.Submitted("FileNotFoundErrorMessage"));
                Assert.DoesNotContain(test.PathOf("second.sdp"), recent.GetItems().Cast<string>());
            }
        }

        /// <summary>Clicks the File menu's recent-projects entry of the path.</summary>
        private static void Click(TestHost test, string path)
        {
            var file = (ToolStripMenuItem)test.Host.Window.MainMenuStrip.Items["FileMenuItem"];
            var recent = (ToolStripMenuItem)file.DropDownItems["RecentProjectsMenuItem"];
            // Entries are matched by ending in a space plus the path, as the menu text carries a
            // prefix before it; Single fails the test if the entry is absent or doubled.
            recent.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text.EndsWith(" " + path)).PerformClick();
        }

        [Fact]
        public void RecoveryOffersTheProjectLeftOpenAndTheCommandLineProjectOpensOtherwise()
        {
            // show: false keeps the main window hidden so the mark file and command-line project
            // can be prepared before the startup steps run.
            using (var test = new TestHost(show: false))
            {
                ProjectFileTests.SavedProject(test, "crashed.sdp");
                test.ProjectManager.Projects.CloseByAutomation(test.ProjectManager.ActiveProject(), false);
                string mark = Path.Combine(EnvironmentManager.ApplicationDataPath, "open-project.mark");
                // The mark file holds the project path on its first line and a timestamp on its
                // second.
                File.WriteAllLines(mark, new[] { test.PathOf("crashed.sdp"), "2026-12-01T10:00:00" });
                ProjectFileTests.SavedProject(test, "other.sdp");
                test.ProjectManager.Projects.CloseByAutomation(test.ProjectManager.ActiveProject(), false);
                CommandLineManager.Project = test.PathOf("other.sdp");
                // The mark is written again after other.sdp has been saved and closed, so startup
                // finds it naming crashed.sdp.
                File.WriteAllLines(mark, new[] { test.PathOf("crashed.sdp"), "2026-12-01T10:00:00" });

                // Yes accepts recovery, so the crashed project wins over the command-line project.
                test.Answers.Enqueue(DialogResultCode.Yes);
                test.Show();
                Assert.Equal("crashed", test.ProjectManager.ActiveProject().Name);
                Assert.True(test.Submitted("RecoveringQuestionMessage"));
            }
        }

        [Fact]
        public void RecoveryAnsweredNoOpensTheCommandLineProjectAndBatchModeAsksNothing()
        {
            using (var test = new TestHost(show: false))
            {
                ProjectFileTests.SavedProject(test, "other.sdp");
                test.ProjectManager.Projects.CloseByAutomation(test.ProjectManager.ActiveProject(), false);
                string mark = Path.Combine(EnvironmentManager.ApplicationDataPath, "open-project.mark");
                // Here the mark names a file this test never saved; answering No to recovery lets
                // the command-line project open instead.
                File.WriteAllLines(mark, new[] { test.PathOf("crashed.sdp"), "2026-12-01T10:00:00" });
                CommandLineManager.Project = test.PathOf("other.sdp");

                test.Answers.Enqueue(DialogResultCode.No);
                test.Show();
                Assert.Equal("other", test.ProjectManager.ActiveProject().Name);

                CommandLineManager.BatchMode = true;
                // Called directly in batch mode, recovery asks nothing, returns false and submits
                // an automation recovery error instead.
                var recovering = new torneTec.SystemDesk.Components.Internal.RecoveringManager();
                Assert.False(recovering.handleRecovering(test.ProjectManager, test.Host.Pool, test.PathOf("other.sdp"), "now"));
                Assert.True(test.Submitted("AutomationRecoveryErrorMessage"));
            }
        }
    }
}

/*
 * Checks the state right after the component starts: the project manager service is found, only
 * New and Open are enabled, and the Project Explorer and Package View windows and the Project
 * preferences page exist.
 */
using System.Linq;
using torneTec.SystemDesk.Components;
using Xunit;

namespace ProjectManager.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartSetsUpServiceCommandsWindowsAndPreferencesPage()
        {
            using (var test = new TestHost())
            {
                Assert.NotNull(test.ProjectManager);
                Assert.True(test.Command("FileNewProjectGuiCommand").Enabled);
                Assert.True(test.Command("FileOpenProjectGuiCommand").Enabled);
                // Close, Save, Save As and the update-all command are off while no project is
                // open.
                Assert.False(test.Command("FileCloseProjectGuiCommand").Enabled);
                Assert.False(test.Command("FileSaveProjectGuiCommand").Enabled);
                Assert.False(test.Command("FileSaveProjectAsGuiCommand").Enabled);
                Assert.False(test.Command("UpdateAllSystemsGuiCommand").Enabled);
                var windows = test.Host.BarKeeper.Windows.Values.Select(window => window.Name).ToList();
                Assert.Contains("Project Explorer", windows);
                Assert.Contains("Package View", windows);
                Assert.NotNull(test.Host.Preferences.Page("Project"));
            }
        }
    }
}

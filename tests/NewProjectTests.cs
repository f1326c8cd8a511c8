/*
 * Checks creating a new project through the project manager. A valid path writes the file at once,
 * makes the project active and updates the explorer, the commands and the window caption. Blank,
 * invalid, too long, taken and unwritable paths each return null with their own message. The two
 * internal helpers are shared with the other test classes, which use TreeOf to reach the tree
 * inside a named dock window.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using Xunit;

namespace ProjectManager.Tests
{
    public class NewProjectTests
    {
        [Fact]
        public void CreateProjectShowsItUnsavedWithItsFile()
        {
            using (var test = new TestHost())
            {
                Directory.CreateDirectory(test.PathOf("sub"));
                var project = test.ProjectManager.CreateProject(test.PathOf("sub/demo.sdp"));

                Assert.Same(project, test.ProjectManager.ActiveProject());
                Assert.True(File.Exists(test.PathOf("sub/demo.sdp")));
                Assert.False(File.Exists(test.PathOf("demo.sdp")));
                Assert.Equal(test.PathOf("sub/demo.sdp"), project.File);
                // The project name is the file name without its extension, and the new project
                // gets a root package named root.
                Assert.Equal("demo", project.Name);
                Assert.Equal("root", project.RootPackage.Name);
                var explorer = TreeOf(test, "Project Explorer");
                Assert.Same(project, ((EntityTreeNodeBase)explorer.Nodes[0]).Entity);
                Assert.True(test.Command("FileSaveProjectGuiCommand").Enabled);
                Assert.True(test.Command("FileCloseProjectGuiCommand").Enabled);
                Assert.StartsWith("demo (", test.Host.BarKeeper.ApplicationWindow.Caption);
            }
        }

        [Fact]
        public void CreateProjectRefusesBadPathsWithTheirMessages()
        {
            using (var test = new TestHost())
            {
                Assert.Null(test.ProjectManager.CreateProject("   "));
                Assert.True(test.Submitted("CreatePathIsEmptyInfoMessage"));
                Assert.Null(test.ProjectManager.CreateProject(test.PathOf("50%.sdp")));
                Assert.True(test.Submitted("InvalidFileNameErrorMessage"));
                // 118 characters plus .sdp gives a file name of 122 characters, which the test
                // expects to be refused.
                Assert.Null(test.ProjectManager.CreateProject(test.PathOf(new string('a', 118) + ".sdp")));
                Assert.True(test.Submitted("FileNameLengthErrorMessage"));
                File.WriteAllText(test.PathOf("taken.sdp"), "x");
                // New with false on a path where a file already exists is expected to return null.
                Assert.Null(test.ProjectManager.Projects.New(test.PathOf("taken.sdp"), false));
                Assert.True(test.Submitted("CreatingProjectNotPossibleInfoMessage"));
                Directory.CreateDirectory(test.PathOf("locked"));
                // Mode 555 removes write permission from the directory, which also becomes the
                // working directory, so creating p.sdp inside it is expected to fail.
                Chmod(test.PathOf("locked"), "555");
                Environment.CurrentDirectory = test.PathOf("locked");
                Assert.Null(test.ProjectManager.CreateProject(test.PathOf("locked/p.sdp")));
                Assert.True(test.Submitted("FileIsNotWritableMessage"));
                Assert.Null(test.ProjectManager.ActiveProject());

                CommandLineManager.BatchMode = true;
                var error = Assert.Throws<InvalidOperationException>(() => test.ProjectManager.Projects.NewByAutomation(" ", true));
                // In batch mode the failure surfaces as an exception carrying the same resource
                // text the blank-path message uses.
                Assert.Equal(torneTec.SystemDesk.Components.Properties.Resources.CreatePathIsEmptyInfo, error.Message);
            }
        }

        /// <summary>
        /// Starts the chmod program and waits for it to finish; the quotes keep a path with spaces
        /// as one argument.
        /// </summary>
        internal static void Chmod(string path, string mode) =>
            System.Diagnostics.Process.Start("chmod", mode + " \"" + path + "\"").WaitForExit();

        /// <summary>
        /// Takes the window whose name matches exactly, searches its controls depth first and
        /// returns the first tree list found. It throws if the window is missing or holds no tree
        /// list.
        /// </summary>
        internal static DevExpress.XtraTreeList.TreeList TreeOf(TestHost test, string window) =>
            test.Host.BarKeeper.Windows.Values.Single(w => w.Name == window).Content.Controls.Cast<System.Windows.Forms.Control>()
                .SelectMany(Descendants).OfType<DevExpress.XtraTreeList.TreeList>().First();

        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control) =>
            new[] { control }.Concat(control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(Descendants));
    }
}

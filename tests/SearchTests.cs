/*
 * Drives the Project Explorer's search dialog through its named controls and reads the hits from
 * the result view window, checking how the whole-word and case options narrow a name search. Four
 * library elements are added, the dialog is opened from the explorer toolbar and limited to the
 * LibraryElement type, then the same text is searched three times with more options switched on.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using torneTec.SystemDesk.Components.Internal.FindUsagesResultView;
using torneTec.SystemDesk.Components.Internal.TreeViewSearch;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using Xunit;

namespace ProjectManager.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Finds a control by name anywhere in the form's control tree; Single throws if the name
        /// is missing or repeated, which fails the test.
        /// </summary>
        private static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static string[] Find(TestHost test, TreeViewSearch search, string text, bool wholeWord, bool caseSensitive)
        {
            Control<TextBox>(search, "textBoxSearchCriterium").Text = text;
            Control<CheckBox>(search, "checkBoxMatchWord").Checked = wholeWord;
            Control<CheckBox>(search, "checkBoxCaseSearch").Checked = caseSensitive;
            Control<Button>(search, "findButton").PerformClick();
            var view = test.Host.BarKeeper.Windows.Values.Single(window => window.Name == "ProjectManagerResultView").Content.Controls.OfType<FindUsagesResultView>().Single();
            // Hit names are sorted ordinally so the expected arrays do not depend on the view's
            // order; ordinal order puts uppercase before lowercase, hence Motor Speed, Motorway,
            // motor.
            return view.ResultTreeView.Nodes.Cast<TreeNode>().Select(node => node.Text).OrderBy(name => name, System.StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void SearchFindsNamesOfTheChosenTypeNarrowedByWholeWordAndCase()
        {
            using (var test = new TestHost())
            {
                Project project = test.ProjectManager.CreateProject(test.PathOf("demo.sdp"));
                foreach (string name in new[] { "Motor Speed", "motor", "Motorway", "Brake" })
                    new LibraryElement { Name = name }.TrySetOwner(project.RootPackage);
                TreeList tree = NewProjectTests.TreeOf(test, "Project Explorer");
                ProjectExplorerTests.Click(tree.Parent, "searchWithinProjectExplorerToolbarButton");
                TreeViewSearch search = Application.OpenForms.OfType<TreeViewSearch>().Single();
                Control<ComboBox>(search, "comboBoxAvailableTypes").SelectedItem = "LibraryElement";

                // A plain search matches motor in all three names but not Brake; whole word drops
                // Motorway; case sensitivity then leaves only the lowercase motor.
                Assert.Equal(new[] { "Motor Speed", "Motorway", "motor" }, Find(test, search, "motor", false, false));
                Assert.Equal(new[] { "Motor Speed", "motor" }, Find(test, search, "motor", true, false));
                Assert.Equal(new[] { "motor" }, Find(test, search, "motor", true, true));
                search.Close();
            }
        }
    }
}

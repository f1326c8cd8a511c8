/*
 * Checks the update-all-systems command against two system values of one project, one in sync and
 * one not. The command asks first: Cancel leaves the out-of-sync value alone and reports the
 * cancel text, while OK syncs it and reports the done text. Ticking the preference box and
 * applying the page makes later runs skip the question; the finally block resets that saved
 * setting so other tests see the question again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using torneTec.SystemDesk.Components.Properties;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.Systems;
using Xunit;

namespace ProjectManager.Tests
{
    public class SynchronizeTests
    {
        /// <summary>
        /// Takes the first parameter of the most recent SynchronizeInfo message; Last throws if
        /// none was submitted.
        /// </summary>
        private static string LastInfo(TestHost test) =>
            test.Messages.Last(message => message.GetType().Name == "SynchronizeInfo").Parameters[0].Text;

        [Fact]
        public void SynchronizeAllAsksCancelStopsAndThePreferenceHidesTheQuestion()
        {
            using (var test = new TestHost())
            {
                Project project = test.ProjectManager.CreateProject(test.PathOf("demo.sdp"));
                var inSync = new SystemValue { Name = "InSync" };
                var changed = new SystemValue { Name = "Changed" };
                inSync.TrySetOwner(project);
                changed.TrySetOwner(project);
                inSync.IsSystemValueInSync = true;
                changed.IsSystemValueInSync = false;
                IGuiCommand synchronize = test.Command("UpdateAllSystemsGuiCommand");

                test.Answers.Enqueue(DialogResultCode.Cancel);
                synchronize.CallPrimaryEventHandler(EventArgs.Empty);
                Assert.False(changed.IsSystemValueInSync);
                Assert.Equal(Resources.SynchronizeCancelText, LastInfo(test));

                test.Answers.Enqueue(DialogResultCode.OK);
                synchronize.CallPrimaryEventHandler(EventArgs.Empty);
                Assert.True(changed.IsSystemValueInSync && inSync.IsSystemValueInSync);
                Assert.Equal(Resources.SynchronizeDoneText, LastInfo(test));

                var page = test.Host.Preferences.Page("Project");
                page.Initialize();
                try
                {
                    ((CheckBox)page.Controls.Find("checkBoxShowSyncAllWarning", true).Single()).Checked = true;
                    // Ticking the box alone marks the preferences as modified before Apply is
                    // called.
                    Assert.True(test.Host.Preferences.PreferencesModified);
                    page.Apply();
                    changed.Name = "Changed again";
                    // The question count is taken before and after the run; an equal count shows
                    // no new question was asked, while the value still ends in sync.
                    int questions = test.Messages.Count(message => message.GetType().Name == "SynchronizeAllMessage");
                    synchronize.CallPrimaryEventHandler(EventArgs.Empty);
                    Assert.Equal(questions, test.Messages.Count(message => message.GetType().Name == "SynchronizeAllMessage"));
                    Assert.True(changed.IsSystemValueInSync);
                }
                finally
                {
                    // The setting is saved to the user settings file, so it is reset and saved
                    // even when an assertion fails.
                    Settings.Default.HideUpdateAllSystemsMessage = false;
                    Settings.Default.Save();
                }
            }
        }
    }
}

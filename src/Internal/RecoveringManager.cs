namespace torneTec.SystemDesk.Components.Internal
{
    using System.IO;
    using torneTec.SystemDesk.Components.Pool;
    using torneTec.SystemDesk.Components.ProjectManager.Messages;
    using torneTec.SystemDesk.Core;

    /// <summary>
    /// Offers to open again the project that was open when the last run ended without closing it.
    /// </summary>
    internal class RecoveringManager
    {
        /// <summary>
        /// In batch mode nobody can be asked: the automation message is submitted and nothing is
        /// opened. Otherwise only Yes opens the project; returns whether a project was opened.
        /// </summary>
        public bool handleRecovering(IProjectManager projectManager, IPoolProject pool, string projectPathName, string lastTimestamp)
        {
            if (CommandLineManager.BatchMode)
            {
                new AutomationRecoveryErrorMessage().Submit();
                return false;
            }

            DialogResultCode answer = new RecoveringQuestionMessage(Path.GetFileNameWithoutExtension(projectPathName), projectPathName)
                .Submit()
                .Display()
                .DialogResult;
            if (answer != DialogResultCode.Yes)
            {
                return false;
            }

            return projectManager.OpenProject(projectPathName) != null;
        }
    }
}

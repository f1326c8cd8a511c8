using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Info notice after a save completes; the project name is its only parameter.
    /// </summary>
    internal class SavedProjectInfoMessage : InfoMessage
    {
        #region methods

        internal SavedProjectInfoMessage(string projectName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1014;
            DialogFormat = DialogFormat.Details;
            AddParameter(projectName);
        }

        #endregion
    }
}

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Info notice after Save As completes; the project name is its only parameter.
    /// </summary>
    internal class SavedProjectAsInfoMessage : InfoMessage
    {
        #region methods

        internal SavedProjectAsInfoMessage(string projectName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1015;
            DialogFormat = DialogFormat.Details;
            AddParameter(projectName);
        }

        #endregion
    }
}

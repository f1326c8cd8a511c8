using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a failed update to the current version; code 1060, shown with details and
    /// without parameters.
    /// </summary>
    internal class UpdateToCurrentVersionFailedMessage : ErrorMessage
    {
        #region methods

        internal UpdateToCurrentVersionFailedMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1060;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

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
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1060;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

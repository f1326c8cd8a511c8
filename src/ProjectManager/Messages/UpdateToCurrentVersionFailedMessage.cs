using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a failed update to the current version; code 1059, shown with details and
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
            // SQLServerErrorMessage also uses 1059, so both classes resolve to the same message.
            MessageCode = 1059;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a property dialog that failed to show; code 1032, shown with details and
    /// without parameters.
    /// </summary>
    internal class ShowPropertyDialogFailedErrorMessage : ErrorMessage
    {
        #region methods

        internal ShowPropertyDialogFailedErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1032;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

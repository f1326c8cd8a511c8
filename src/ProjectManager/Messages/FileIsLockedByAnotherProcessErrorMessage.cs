using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a file locked by another process; code 1040, shown with details and without
    /// parameters.
    /// </summary>
    internal class FileIsLockedByAnotherProcessErrorMessage : ErrorMessage
    {
        #region methods

        internal FileIsLockedByAnotherProcessErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1040;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

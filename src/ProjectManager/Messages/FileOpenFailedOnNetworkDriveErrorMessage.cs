using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a file that failed to open on a network drive; code 1043, without
    /// parameters.
    /// </summary>
    internal class FileOpenFailedOnNetworkDriveErrorMessage : ErrorMessage
    {
        #region methods

        internal FileOpenFailedOnNetworkDriveErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1043;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

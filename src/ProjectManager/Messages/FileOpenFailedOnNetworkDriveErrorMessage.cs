/*
 * Defines the error message with code 1043 for a file that failed to open on a network drive; it
 * takes no parameters and is shown in the details dialog format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileOpenFailedOnNetworkDriveErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format, and neither
        /// drive nor file is named.
        /// </summary>
        internal FileOpenFailedOnNetworkDriveErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1043;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1040 for a file locked by another process; it carries no
 * parameters and is shown in the details dialog format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileIsLockedByAnotherProcessErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; the locking process and file are not
        /// recorded in the message.
        /// </summary>
        internal FileIsLockedByAnotherProcessErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1040;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

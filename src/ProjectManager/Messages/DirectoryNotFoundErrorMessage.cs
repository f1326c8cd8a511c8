/*
 * Defines the error message with code 1036 for a directory that was not found; it carries no
 * parameters, so the directory itself is not part of the message.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class DirectoryNotFoundErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and details format.
        /// </summary>
        internal DirectoryNotFoundErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1036;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1041 for a read-only file; it takes no parameters and is
 * shown in the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileIsReadOnlyErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format, and the file
        /// is not named.
        /// </summary>
        internal FileIsReadOnlyErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1041;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

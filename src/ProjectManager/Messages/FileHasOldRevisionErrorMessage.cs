/*
 * Defines the error message with code 1037 for a file with an old revision; it takes no parameters
 * and is shown in the details dialog format under the Project Manager module.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileHasOldRevisionErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format, independent
        /// of which file was involved.
        /// </summary>
        internal FileHasOldRevisionErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1037;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

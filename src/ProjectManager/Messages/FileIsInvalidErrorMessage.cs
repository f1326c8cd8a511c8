/*
 * Defines the error message with code 1039 for an invalid file; it takes no parameters and uses
 * the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileIsInvalidErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format whatever file
        /// caused it.
        /// </summary>
        internal FileIsInvalidErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1039;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

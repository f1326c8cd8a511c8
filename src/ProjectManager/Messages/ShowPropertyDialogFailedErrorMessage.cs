/*
 * Defines the error message with code 1032 for a property dialog that failed to show; it takes no
 * parameters and uses the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class ShowPropertyDialogFailedErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format, and the
        /// failing object is not named.
        /// </summary>
        internal ShowPropertyDialogFailedErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1032;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1046 for unauthorized access; it carries no parameters and
 * is shown in the details dialog format under the Project Manager module.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class UnauthorizedAccessErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format, and the
        /// denied resource is not named.
        /// </summary>
        internal UnauthorizedAccessErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1046;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

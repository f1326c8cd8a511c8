/*
 * Defines the error message with code 1042 for a file that was not found; it carries no parameters
 * and uses the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileNotFoundErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers come from
        /// ProjectManagerPart instead of literals.
        /// </summary>
        internal FileNotFoundErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1042;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1044 for when no path was specified; it carries no
 * parameters and is shown in the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class NoPathSpecifiedErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format.
        /// </summary>
        internal NoPathSpecifiedErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1044;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

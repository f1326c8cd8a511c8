/*
 * Defines the error message with code 1059 for an SQL Server error; it takes no parameters, so the
 * server's own error details are not part of the message.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SQLServerErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and details format.
        /// </summary>
        internal SQLServerErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1059;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1045 for a path that is too long; it carries no parameters,
 * so neither the path nor its length appears in the message.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class PathTooLongErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers are read from
        /// ProjectManagerPart.
        /// </summary>
        internal PathTooLongErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1045;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1035 for a project whose version is too high; it carries no
 * parameters, so neither version number appears in the message.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class ProjectVersionTooHighErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers come from
        /// ProjectManagerPart rather than literals.
        /// </summary>
        internal ProjectVersionTooHighErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1035;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

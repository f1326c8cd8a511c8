/*
 * Defines the info message with code 1020 for when the project is null; it takes no parameters and
 * is shown in the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class ProjectIsNullInfoMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format.
        /// </summary>
        internal ProjectIsNullInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1020;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the info message with code 1017 for an empty create path; it carries no parameters and
 * is shown in the details dialog format under the Project Manager module.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class CreatePathIsEmptyInfoMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format; nothing here
        /// depends on caller input.
        /// </summary>
        internal CreatePathIsEmptyInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1017;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

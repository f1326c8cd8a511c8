/*
 * Defines the info message with code 1007 shown while a project is being saved under a new name;
 * it carries no parameters and uses the details dialog format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SavingProjectAsInfoMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format.
        /// </summary>
        internal SavingProjectAsInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1007;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

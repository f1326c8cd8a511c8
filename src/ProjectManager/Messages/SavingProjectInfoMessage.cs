/*
 * Defines the info message with code 1008 shown while a project is being saved; it takes no
 * parameters and is shown in the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SavingProjectInfoMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers come from
        /// ProjectManagerPart.
        /// </summary>
        internal SavingProjectInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1008;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

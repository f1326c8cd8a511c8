/*
 * Defines the info message with code 1006 shown while a project is being opened; it takes no
 * parameters and uses the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class OpeningProjectInfoMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance has the same module, code and format, and the
        /// project is not named.
        /// </summary>
        internal OpeningProjectInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1006;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

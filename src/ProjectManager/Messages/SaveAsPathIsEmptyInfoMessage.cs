/*
 * Defines the info message with code 1023 for an empty save-as path; it carries no parameters and
 * uses the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SaveAsPathIsEmptyInfoMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Declared public, but the internal class still limits its use to this assembly; every
        /// instance is identical.
        /// </summary>
        public SaveAsPathIsEmptyInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1023;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the info message with code 1014 reporting that a project was saved, naming the project
 * as its one parameter in the details dialog format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SavedProjectInfoMessage : InfoMessage
    {
        #region methods

        internal SavedProjectInfoMessage(string projectName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1014;
            DialogFormat = DialogFormat.Details;
            // The name is passed on unchecked; a null or empty value is added as given and is the
            // only parameter.
            AddParameter(projectName);
        }

        #endregion
    }
}

/*
 * Defines the info message with code 1015 reporting that a project was saved under a new name,
 * which is given as its one parameter; it uses the details dialog format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SavedProjectAsInfoMessage : InfoMessage
    {
        #region methods

        internal SavedProjectAsInfoMessage(string projectName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1015;
            DialogFormat = DialogFormat.Details;
            // The project name is not checked, so null or empty is added as given; it is the only
            // parameter.
            AddParameter(projectName);
        }

        #endregion
    }
}

/*
 * Defines the question with code 1009 that asks whether to save changes, offering Yes, No and
 * Cancel and naming the project as its one parameter.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SaveChangesQuestionMessage : QuestionMessage
    {
        #region methods

        internal SaveChangesQuestionMessage(string projectName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1009;
            DialogFormat = DialogFormat.YesNoCancel;
            // The project name is passed on unchecked; a null or empty name reaches AddParameter
            // as given, and the caller must handle all three answers.
            AddParameter(projectName);
        }

        #endregion
    }
}

/*
 * Defines the question with code 1052 asked when a project file cannot be written; it offers Yes,
 * No and Cancel and names the file as its one parameter.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class ProjectFileIsNotWritableSaveAsQuestionMessage : QuestionMessage
    {
        #region methods

        internal ProjectFileIsNotWritableSaveAsQuestionMessage(string fileName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1052;
            // YesNoCancel leaves the caller three outcomes to handle; the file name that follows
            // is passed on unchecked, so null or empty is kept.
            DialogFormat = DialogFormat.YesNoCancel;
            AddParameter(fileName);
        }

        #endregion
    }
}

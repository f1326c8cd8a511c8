using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Question offered when the project file cannot be written, with Yes, No and Cancel.
    /// </summary>
    internal class ProjectFileIsNotWritableSaveAsQuestionMessage : QuestionMessage
    {
        #region methods

        internal ProjectFileIsNotWritableSaveAsQuestionMessage(string fileName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1052;
            DialogFormat = DialogFormat.YesNoCancel;
            // The file name is the only parameter and fills the first placeholder of the question
            // text.
            AddParameter(fileName);
        }

        #endregion
    }
}

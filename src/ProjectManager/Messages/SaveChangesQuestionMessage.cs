using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Question asked before changes are saved; Yes, No and Cancel are offered.
    /// </summary>
    internal class SaveChangesQuestionMessage : QuestionMessage
    {
        #region methods

        internal SaveChangesQuestionMessage(string projectName)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1009;
            DialogFormat = DialogFormat.YesNoCancel;
            // The project name is the only parameter and fills the first placeholder of the
            // question text.
            AddParameter(projectName);
        }

        #endregion
    }
}

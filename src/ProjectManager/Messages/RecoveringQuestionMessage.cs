/*
 * Defines the recovery question with code 1053; it offers Yes, No and Cancel and carries two
 * parameters, a name and a file.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class RecoveringQuestionMessage : QuestionMessage
    {
        #region methods

        internal RecoveringQuestionMessage(string name, string file)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1053;
            DialogFormat = DialogFormat.YesNoCancel;
            // Parameters are added name first, then file; keep this order if anything relies on
            // their positions, and note that neither is checked for null.
            AddParameter(name);
            AddParameter(file);
        }

        #endregion
    }
}

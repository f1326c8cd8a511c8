using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Question asking whether to synchronize all values; OK goes ahead, Cancel stops.
    /// </summary>
    internal class SynchronizeAllMessage : QuestionMessage
    {
        #region methods

        internal SynchronizeAllMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1062;
            DialogFormat = DialogFormat.OkCancel;
        }

        #endregion
    }
}

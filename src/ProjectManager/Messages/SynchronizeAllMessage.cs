using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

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
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1062;
            DialogFormat = DialogFormat.OkCancel;
        }

        #endregion
    }
}

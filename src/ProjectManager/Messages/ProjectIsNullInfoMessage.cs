using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Info notice shown when there is no project; code 1020, shown with details and without
    /// parameters.
    /// </summary>
    internal class ProjectIsNullInfoMessage : InfoMessage
    {
        #region methods

        internal ProjectIsNullInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1020;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

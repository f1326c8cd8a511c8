using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Progress notice while a save runs; code 1008, shown with details and without parameters.
    /// </summary>
    internal class SavingProjectInfoMessage : InfoMessage
    {
        #region methods

        internal SavingProjectInfoMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1008;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

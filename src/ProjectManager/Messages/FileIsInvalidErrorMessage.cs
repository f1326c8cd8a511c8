using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for an invalid project file; code 1039, shown with details and without
    /// parameters.
    /// </summary>
    internal class FileIsInvalidErrorMessage : ErrorMessage
    {
        #region methods

        internal FileIsInvalidErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1039;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a read-only project file; code 1041, shown with details and without
    /// parameters.
    /// </summary>
    internal class FileIsReadOnlyErrorMessage : ErrorMessage
    {
        #region methods

        internal FileIsReadOnlyErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1041;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

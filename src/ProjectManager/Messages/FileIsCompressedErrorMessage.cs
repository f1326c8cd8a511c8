using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a compressed project file; code 1038, shown with details and without
    /// parameters.
    /// </summary>
    internal class FileIsCompressedErrorMessage : ErrorMessage
    {
        #region methods

        internal FileIsCompressedErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1038;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

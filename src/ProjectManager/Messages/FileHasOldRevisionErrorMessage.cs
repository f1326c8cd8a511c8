using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a file with an old revision; code 1037, shown with details and without
    /// parameters.
    /// </summary>
    internal class FileHasOldRevisionErrorMessage : ErrorMessage
    {
        #region methods

        internal FileHasOldRevisionErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1037;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

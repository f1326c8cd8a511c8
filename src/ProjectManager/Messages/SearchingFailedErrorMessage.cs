/*
 * Defines the error message with code 1030 for a failed search; its one parameter is the current
 * log file path, with link info of kind url encoded from the same path.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SearchingFailedErrorMessage : ErrorMessage
    {
        #region methods

        internal SearchingFailedErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1030;
            DialogFormat = DialogFormat.Details;
            // The local keeps one read of LogFilePath, so the shown text and the link always
            // agree.
            var logFilePath = MessageForwarder.LogFilePath;
            var linkInfo = MessageForwarder.EncodeParameterLinkInfo("url", logFilePath);
            AddParameter(logFilePath, linkInfo);
        }

        #endregion
    }
}

/*
 * Defines the error message with code 1038 for a compressed file; the message carries no
 * parameters, so the affected file is not named in it.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileIsCompressedErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers are read from
        /// ProjectManagerPart rather than written as literals.
        /// </summary>
        internal FileIsCompressedErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1038;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

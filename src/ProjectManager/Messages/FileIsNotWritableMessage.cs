using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Error notice for a file that cannot be written; the file name is its only parameter.
    /// </summary>
    internal class FileIsNotWritableMessage : ErrorMessage
    {
        internal FileIsNotWritableMessage(string filename)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1054;
            DialogFormat = DialogFormat.Details;
            AddParameter(filename);
        }
    }
}

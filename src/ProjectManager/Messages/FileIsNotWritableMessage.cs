/*
 * Defines the error message with code 1054 for a file that cannot be written, naming the file as
 * its one parameter.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FileIsNotWritableMessage : ErrorMessage
    {
        internal FileIsNotWritableMessage(string filename)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1054;
            DialogFormat = DialogFormat.Details;
            // The file name is the only parameter and is passed on unchecked, so a null or empty
            // name reaches AddParameter as given.
            AddParameter(filename);
        }
    }
}

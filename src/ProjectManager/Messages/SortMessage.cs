/*
 * Defines the info message with code 1065 for sort output, carrying one caller-supplied text as
 * its parameter.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SortMessage : InfoMessage
    {
        internal SortMessage(string text)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1065;
            DialogFormat = DialogFormat.Details;
            // The text is added unchecked, so a null or empty string is kept as given.
            AddParameter(text);
        }
    }
}

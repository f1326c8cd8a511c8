/*
 * Defines the info message with code 1067 for find-usages output, carrying one caller-supplied
 * text as its parameter.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class FindUsagesMessage : InfoMessage
    {
        internal FindUsagesMessage(string text)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1067;
            DialogFormat = DialogFormat.Details;
            // The text is passed to AddParameter unchecked, so a null or empty string is kept as
            // given.
            AddParameter(text);
        }
    }
}

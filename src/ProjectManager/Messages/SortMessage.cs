using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Info notice for sorting; the given text is its only parameter.
    /// </summary>
    internal class SortMessage : InfoMessage
    {
        internal SortMessage(string text)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1065;
            DialogFormat = DialogFormat.Details;
            AddParameter(text);
        }
    }
}

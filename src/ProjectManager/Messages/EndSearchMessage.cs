/*
 * Defines the info message with code 1029 that marks the end of a search, the counterpart of the
 * code 1028 begin-search message, with no parameters and details format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class EndSearchMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers come from
        /// ProjectManagerPart.
        /// </summary>
        internal EndSearchMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1029;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

/*
 * Defines the info message with code 1028 that Project Manager raises when a search begins; it
 * takes no parameters and uses the details dialog format.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class BeginSearchMessage : InfoMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical, and the module numbers come from
        /// ProjectManagerPart rather than literals.
        /// </summary>
        internal BeginSearchMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1028;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

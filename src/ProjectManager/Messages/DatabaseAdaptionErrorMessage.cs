/*
 * Defines the error message with code 1058 for a failed database adaption; it takes no parameters
 * and is shown in the details dialog format under Project Manager.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class DatabaseAdaptionErrorMessage : ErrorMessage
    {
        #region methods

        /// <summary>
        /// Takes no arguments, so every instance is identical; module numbers are read from
        /// ProjectManagerPart instead of being repeated here.
        /// </summary>
        internal DatabaseAdaptionErrorMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1058;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

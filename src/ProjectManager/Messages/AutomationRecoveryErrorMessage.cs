using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class AutomationRecoveryErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
       /// <summary>
        /// Constructor.
        /// </summary>
        internal AutomationRecoveryErrorMessage()
            : base()
        {
            // The module numbers are shared by all Project Manager messages; only MessageCode
            // tells them apart.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1057;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.OKHelp;
        }
    }
}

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
            // Module numbers 93/100 are shared by all Project Manager messages; only MessageCode
            // tells them apart.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = 93;
            this.SubModuleNumber = 100;
            this.MessageCode = 1057;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.OKHelp;
        }
    }
}

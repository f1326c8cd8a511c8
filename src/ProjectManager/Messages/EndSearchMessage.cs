using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Info notice at the end of a search; code 1029 pairs with 1028 at its start.
    /// </summary>
    internal class EndSearchMessage : InfoMessage
    {
        #region methods

        internal EndSearchMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1029;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

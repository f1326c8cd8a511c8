using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Info notice at the start of a search; code 1028 pairs with 1029 at its end.
    /// </summary>
    internal class BeginSearchMessage : InfoMessage
    {
        #region methods

        internal BeginSearchMessage()
        {
            ModuleName = "Project Manager";
            MainModuleNumber = 93;
            SubModuleNumber = 100;
            MessageCode = 1028;
            DialogFormat = DialogFormat.Details;
        }

        #endregion
    }
}

namespace torneTec.SystemDesk.Components
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    /// <summary>
    /// Other components register message link objects here; the entity link menu of a message
    /// gets one item per callback of the objects that match the element.
    /// </summary>
    public interface IMessageLinkRegistry
    {
        void RegisterMessageLinkObject(IMessageLinkObject messageLink);

        List<ToolStripMenuItem> GetLinkToolStripMenuItems(IBaseElement entity);
    }
}

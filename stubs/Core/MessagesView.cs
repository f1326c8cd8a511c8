// Stand-in for the host's Messages window, written for this project: it lists every submitted
// message, indented by its context, and a right click on a message whose parameter carries link
// info opens the menu that the link type's manager fills.
using System;
using System.Linq;
using System.Windows.Forms;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Core
{
    public class MessagesView : ListView
    {
        public MessagesView()
        {
            View = View.Details;
            FullRowSelect = true;
            Dock = DockStyle.Fill;
            Columns.Add("Kind", 70);
            Columns.Add("Code", 60);
            Columns.Add("Message", 900);
            MessageForwarder.Submitted += (message, depth) => Invoke(() => Add(message, depth));
            MessageForwarder.Cleared += (s, e) => Invoke(() => Items.Clear());
        }

        private void Invoke(Action action)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(action);
            else action();
        }

        private void Add(RawMessage message, int depth)
        {
            var item = new ListViewItem(new[] { message.Kind, message.MessageCode.ToString(), new string(' ', 4 * depth) + string.Join(" | ", message.Parameters.Select(p => p.Text)) }) { Tag = message };
            Items.Add(item).EnsureVisible();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            var message = GetItemAt(e.X, e.Y)?.Tag as RawMessage;
            ContextMenuStrip menu = message == null ? null : CreateLinkMenu(message);
            if (menu != null && menu.Items.Count > 0) menu.Show(this, e.Location);
        }

        /// <summary>The menu of the message's first parameter with link info, made by its link type's manager.</summary>
        public static ContextMenuStrip CreateLinkMenu(RawMessage message)
        {
            IParameterListItem parameter = message.Parameters.FirstOrDefault(p => MessageForwarder.GetLinkManager(p.LinkInfo) != null);
            if (parameter == null) return null;
            var menu = new ContextMenuStrip();
            MessageForwarder.GetLinkManager(parameter.LinkInfo).AddContextMenuItems(message, parameter, menu);
            return menu;
        }
    }
}

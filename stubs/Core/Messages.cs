// Stand-in for the host's message service: written for this project so that the component's
// messages run outside the host. Every Submit() writes one line to standard output and the log
// file and reaches the Messages window; Display() shows a modal dialog with its format's buttons.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.SystemDesk.Core;

namespace torneTec.Common.MessageHandler
{
    /// <summary>A submitted message as the Messages window and the link managers see it.</summary>
    public interface IMessage
    {
        string Kind { get; }
        string ModuleName { get; }
        int MessageCode { get; }
        IList<IParameterListItem> Parameters { get; }
    }
}

namespace torneTec.SystemDesk.Core
{
    using torneTec.Common.MessageHandler;
    using torneTec.SystemDesk.Core.Messages;

    public enum DialogFormat { Ok, OK, OkCancel, OKHelp, YesNo, YesNoCancel, Abort, Details, Full, Information, LocalizedDialog, Text, Title }

    public enum DialogResultCode { None, OK, Cancel, Yes, No, Abort }

    /// <summary>One parameter of a message: its text and, for a link, the link info.</summary>
    public interface IParameterListItem
    {
        string Text { get; }
        string LinkInfo { get; }
    }

    /// <summary>Builds link info for one link type and the context menu of such a parameter.</summary>
    public interface IParameterLinkManager
    {
        bool SupportsLinkType(string linkType);
        string EncodeParameterLinkInfo(object linkObject);
        void AddContextMenuItems(IMessage message, IParameterListItem parameter, ContextMenuStrip contextMenuStrip);
    }

    public static class MessageForwarder
    {
        private static readonly List<IParameterLinkManager> linkManagers = new List<IParameterLinkManager>();
        private static int contextDepth;

        /// <summary>Answers for Display(), set only by a test; while set, no dialog is shown.</summary>
        public static Queue<DialogResultCode> PresetAnswers;

        public static event Action<RawMessage, int> Submitted;
        public static event EventHandler Cleared;

        public static string LogFilePath { get; } = Path.Combine(Path.GetTempPath(), "ProjectManagerHost", "messages.log");

        public static void AddParameterLinkManager(IParameterLinkManager manager) => linkManagers.Add(manager);

        /// <summary>Asks the manager registered for the link type; no manager gives no link.</summary>
        public static string EncodeParameterLinkInfo(string linkType, object linkObject)
        {
            IParameterLinkManager manager = linkManagers.FirstOrDefault(m => m.SupportsLinkType(linkType));
            return manager == null ? string.Empty : manager.EncodeParameterLinkInfo(linkObject);
        }

        /// <summary>The manager of the link type that the link info starts with ("&lt;entity&gt;...").</summary>
        public static IParameterLinkManager GetLinkManager(string linkInfo)
        {
            if (string.IsNullOrEmpty(linkInfo) || linkInfo[0] != '<' || linkInfo.IndexOf('>') < 0) return null;
            string linkType = linkInfo.Substring(1, linkInfo.IndexOf('>') - 1);
            return linkManagers.FirstOrDefault(m => m.SupportsLinkType(linkType));
        }

        internal static void Write(RawMessage message)
        {
            string line = new string(' ', 2 * contextDepth) + message.ToString();
            Console.WriteLine(line);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
            catch (IOException) { }
            Submitted?.Invoke(message, contextDepth);
        }

        internal static void PushContext() => contextDepth++;

        public static void RemoveContext()
        {
            if (contextDepth > 0) contextDepth--;
        }

        public static void ClearMessages()
        {
            contextDepth = 0;
            Cleared?.Invoke(null, EventArgs.Empty);
        }

        public static void RefreshMessageBrowser() => Application.DoEvents();
    }

    public class RawMessage : IMessage
    {
        private class Parameter : IParameterListItem
        {
            public string Text { get; set; }
            public string LinkInfo { get; set; }
        }

        private readonly List<IParameterListItem> parameters = new List<IParameterListItem>();
        private DialogResultCode defaultButton = DialogResultCode.None;
        private bool topMost;

        public RawMessage() { }

        public RawMessage(DialogFormat dialogFormat, string text)
        {
            DialogFormat = dialogFormat;
            AddParameter(text);
        }

        public virtual string Kind => "Message";
        public string ModuleName { get; set; } = string.Empty;
        public int MainModuleNumber { get; set; }
        public int SubModuleNumber { get; set; }
        public int MessageCode { get; set; }
        public DialogFormat DialogFormat { get; set; }
        public DialogResultCode DialogResult { get; private set; } = DialogResultCode.None;
        public IList<IParameterListItem> Parameters => parameters;

        public void AddParameter(string text) => AddParameter(text, string.Empty);

        public void AddParameter(string text, string linkInfo) => parameters.Add(new Parameter { Text = text, LinkInfo = linkInfo });

        public RawMessage Submit()
        {
            MessageForwarder.Write(this);
            return this;
        }

        public RawMessage SetAsContext()
        {
            MessageForwarder.PushContext();
            return this;
        }

        public RawMessage TopMost()
        {
            topMost = true;
            return this;
        }

        public RawMessage SetDefaultButton(DialogResultCode button)
        {
            defaultButton = button;
            return this;
        }

        /// <summary>Shows the message modally with its format's buttons and keeps the answer.</summary>
        public RawMessage Display()
        {
            DialogResultCode[] buttons = Buttons();
            if (MessageForwarder.PresetAnswers != null)
            {
                DialogResult = MessageForwarder.PresetAnswers.Count > 0 ? MessageForwarder.PresetAnswers.Dequeue()
                    : (defaultButton != DialogResultCode.None ? defaultButton : buttons[0]);
                return this;
            }
            using (Form form = new Form { Text = Kind + " - " + ModuleName, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, Size = new Size(480, 200), TopMost = topMost, MinimizeBox = false, MaximizeBox = false })
            {
                form.Controls.Add(new Label { Text = ToString(), Dock = DockStyle.Fill, Padding = new Padding(10) });
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                foreach (DialogResultCode code in buttons.Reverse())
                {
                    Button button = new Button { Text = code.ToString(), Tag = code };
                    button.Click += (s, e) => { DialogResult = (DialogResultCode)((Button)s).Tag; form.Close(); };
                    panel.Controls.Add(button);
                    if (code == defaultButton || (defaultButton == DialogResultCode.None && code == buttons[0])) form.AcceptButton = button;
                    if (code == DialogResultCode.Cancel) form.CancelButton = button;
                }
                form.Controls.Add(panel);
                form.Shown += (s, e) => ((Button)form.AcceptButton)?.Focus();
                form.ShowDialog();
            }
            if (DialogResult == DialogResultCode.None) DialogResult = buttons.Contains(DialogResultCode.Cancel) ? DialogResultCode.Cancel : buttons.Last();
            Console.WriteLine("  answer: " + DialogResult);
            return this;
        }

        private DialogResultCode[] Buttons()
        {
            switch (DialogFormat)
            {
                case DialogFormat.OkCancel: return new[] { DialogResultCode.OK, DialogResultCode.Cancel };
                case DialogFormat.YesNo: return new[] { DialogResultCode.Yes, DialogResultCode.No };
                case DialogFormat.YesNoCancel: return new[] { DialogResultCode.Yes, DialogResultCode.No, DialogResultCode.Cancel };
                case DialogFormat.Abort: return new[] { DialogResultCode.Abort };
                default: return new[] { DialogResultCode.OK };
            }
        }

        public override string ToString() =>
            string.Format("{0} [{1} {2}/{3}/{4}] {5}", Kind, ModuleName, MainModuleNumber, SubModuleNumber, MessageCode,
                string.Join(" | ", parameters.Select(p => p.Text)));
    }
}

namespace torneTec.SystemDesk.Core.Messages
{
    using torneTec.Common.MessageHandler;

    public class InfoMessage : RawMessage
    {
        public InfoMessage() { }
        public InfoMessage(DialogFormat dialogFormat, string text) : base(dialogFormat, text) { }
        public override string Kind => "Info";
    }

    public class WarningMessage : RawMessage
    {
        public WarningMessage() { }
        public WarningMessage(DialogFormat dialogFormat, string text) : base(dialogFormat, text) { }
        public override string Kind => "Warning";
    }

    public class QuestionMessage : RawMessage
    {
        public override string Kind => "Question";
    }

    public class ErrorMessage : RawMessage
    {
        public ErrorMessage() { }
        public ErrorMessage(string text) : base(DialogFormat.Ok, text) { }
        public ErrorMessage(DialogFormat dialogFormat, string text) : base(dialogFormat, text) { }
        public override string Kind => "Error";
    }
}

/*
 * Builds a fresh component host for each test and tears it down on Dispose. The constructor points
 * the working directory and application data path at a new temporary folder, clears the batch-mode
 * and command-line project values left by earlier tests, hooks the message forwarder so dialogs
 * take answers from the Answers queue and every submitted message is recorded, then starts the
 * host. Tests reach services, GUI commands and recorded messages through the members here; Dispose
 * closes any active project without saving, detaches the component and unhooks the forwarder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Host;

namespace ProjectManager.Tests
{
    /// <summary>
    /// Starts the component the way the start does (the host stand-in's services, the life cycle,
    /// the main window shown) in a temporary folder, with the answers to Display() preset.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        private readonly string oldDirectory = Environment.CurrentDirectory;
        private readonly List<RawMessage> submitted = new List<RawMessage>();

        public TestHost(bool show = true)
        {
            // A GUID folder name keeps repeated runs from sharing files.
            Folder = Path.Combine(Path.GetTempPath(), "pm-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            EnvironmentManager.ApplicationDataPath = Path.Combine(Folder, "appdata");
            CommandLineManager.BatchMode = false;
            CommandLineManager.Project = string.Empty;
            // Tests enqueue one answer before each call that shows a dialog; Dispose clears any
            // answer left unused.
            MessageForwarder.PresetAnswers = Answers;
            MessageForwarder.Submitted += OnSubmitted;
            // Runs before Start so the new host's component registers its link manager afresh.
            ResetLinkManager();
            Host = new HostApplication();
            Host.Start();
            if (show) Show();
        }

        public string Folder { get; }
        public HostApplication Host { get; }
        public Queue<DialogResultCode> Answers { get; } = new Queue<DialogResultCode>();
        public IEnumerable<RawMessage> Messages => submitted;
        /// <summary>
        /// The service is looked up again on every access through the host's component.
        /// </summary>
        public IProjectManager ProjectManager => (IProjectManager)Host.Component.PpProjectManager.GetService(typeof(IProjectManager));

        public string PathOf(string fileName) => Path.Combine(Folder, fileName);

        /// <summary>Shows the main window: the host then runs StartupCompleted and OnRunning.</summary>
        public void Show()
        {
            Host.Window.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Single fails the test if the command name is unknown or registered twice.
        /// </summary>
        public IGuiCommand Command(string name) => Host.BarKeeper.GuiCommands.Values.Single(command => command.Name == name);

        public bool Submitted(Type messageType) => submitted.Any(message => message.GetType() == messageType);

        public bool Submitted(string typeName) => submitted.Any(message => message.GetType().Name == typeName);

        private void OnSubmitted(RawMessage message, int depth) => submitted.Add(message);

        /// <summary>The component registers its entity link manager once a process; each test host registers its own.</summary>
        private static void ResetLinkManager()
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // Clears the private static self field and the forwarder's linkManagers list by
            // reflection; if either field is renamed, GetField returns null and this throws a
            // NullReferenceException.
            typeof(torneTec.SystemDesk.Components.ProjectManager.Internal.EntityParameterLinkManager).GetField("self", flags).SetValue(null, null);
            ((System.Collections.IList)typeof(MessageForwarder).GetField("linkManagers", flags).GetValue(null)).Clear();
        }

        public void Dispose()
        {
            MessageForwarder.Submitted -= OnSubmitted;
            Answers.Clear();
            // The open project is closed without saving before the component detaches, so no
            // dialog appears during teardown.
            if (ProjectManager.Projects.Active != null) ProjectManager.Projects.CloseByAutomation(ProjectManager.Projects.Active, false);
            Host.Component.Detach();
            Host.Window.Dispose();
            MessageForwarder.PresetAnswers = null;
            // Restores the working directory captured when the host was built.
            Environment.CurrentDirectory = oldDirectory;
        }
    }
}

// The start: a short program that plays the host application's part. It creates the host's
// stand-in services, puts them on the component's required ports, runs the component's life
// cycle in the host's order and shows the main window until it closes.
using System;
using System.IO;
using System.Windows.Forms;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Core;

namespace torneTec.SystemDesk.Host
{
    public class HostApplication
    {
        public HostApplication()
        {
            Window = new MainWindow();
            BarKeeper = new BarKeeper(Window);
            PropertyInspector = new PropertyInspector(BarKeeper);
            DialogManager = new DialogManager();
            Preferences = new Preferences(BarKeeper);
            Pool = new PoolComponent();
            BarKeeper.Windows.Create("Messages", "Messages", DockingState.Bottom, true).Content.Controls.Add(new MessagesView());
            Component = new ProjectManagerComponent();
        }

        public MainWindow Window { get; }
        public BarKeeper BarKeeper { get; }
        public PropertyInspector PropertyInspector { get; }
        public DialogManager DialogManager { get; }
        public Preferences Preferences { get; }
        public PoolComponent Pool { get; }
        public ProjectManagerComponent Component { get; }

        /// <summary>Creates and connects the component and prepares it; the rest follows the main window.</summary>
        public void Start()
        {
            Component.Create();
            Component.RpGuiServices.AddService(typeof(IBarKeeper), BarKeeper);
            Component.RpGuiServices.AddService(typeof(IDialogManager), DialogManager);
            Component.RpBasicServices.AddService(typeof(IPreference), Preferences);
            Component.RpPropertyInspector.AddService(typeof(IPropertyInspector), PropertyInspector);
            Component.RpPersistenceServices.AddService(typeof(IPoolComponent), Pool);
            Component.Connect();
            Component.PrepareToStart();
            Window.Shown += (s, e) =>
            {
                Component.StartupCompleted();
                Component.OnRunning();
            };
            Window.FormClosing += (s, e) => e.Cancel = !Component.ShutDownRequest();
            Window.FormClosed += (s, e) => Component.StartShutDown();
        }

        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            if (args.Length > 0) CommandLineManager.Project = Path.GetFullPath(args[0]);
            var host = new HostApplication();
            host.Start();
            Application.Run(host.Window);
            return 0;
        }
    }
}

/*
 * Hosts the project manager as a component. It creates internal parts, declares ports to other
 * services, wires the parts to each other and to those services, and then responds to lifecycle
 * events. At startup it builds the project tree, the package view and the preference page. When
 * running it either recovers a crashed session or opens a project given on the command line. At
 * shutdown it offers to close a dirty project and saves the recent-projects list. Project events
 * pump pending UI messages, and opening an old project runs migrations. The parts and ports are
 * created by CreateParts and CreateMultiPorts, and the connect and lifecycle methods depend on
 * those fields already being set.
 */
namespace torneTec.SystemDesk.Components
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;                
#region torneTec Namespaces 

	using torneTec.SystemDesk.ComponentFoundation;
	using torneTec.SystemDesk.Components.Internal;
	using torneTec.SystemDesk.Components.Internal.Migration;
	using torneTec.SystemDesk.Components.Pool;
	using torneTec.SystemDesk.Components.Pool.Exceptions;
	using torneTec.SystemDesk.Components.Properties;
	using torneTec.SystemDesk.Components.ProjectManager.Internal;
	using torneTec.SystemDesk.Components.ProjectManager.Messages;
	using torneTec.SystemDesk.Core;
	using torneTec.SystemDesk.Entities.EntityFoundation.Core;
	using torneTec.SystemDesk.Entities.Projects;
	using torneTec.SystemDesk.Entities.Systems;

#endregion
	/// <summary>
	/// Describes <c>ProjectManagerComponent</c> component.
	/// </summary>
	public class ProjectManagerComponent : ComponentBase
	{
		/// <summary>
		/// Static, so it is shared by every instance. ProjectClosedInternal saves the working
		/// directory here before moving it to the drive root, and SetLastCurrentDirectory restores
		/// it.
		/// </summary>
		private static String lastCurrentDirectory = String.Empty;

		/// <summary>
		/// Each port is created in CreateMultiPorts and exposed read-only below. ppProjectManager
		/// is the only port this component adds a service to; it only looks services up on the
		/// others.
		/// </summary>
		private MultiPort rpEcuConfigurationServices;
		private MultiPort rpBasicServices;
		private MultiPort rpRteGeneratorServices;
		private MultiPort rpSwSystemModellerServices;
		private MultiPort rpSystemModellerServices;
		private MultiPort rpPropertyInspector;
		private MultiPort rpGuiServices;
		private MultiPort ppProjectManager;
		private MultiPort rpPersistenceServices;
		private MultiPort rpSimulatorControlServices;

		/// <summary>
		/// Parts created by CreateParts; they stay null until that method runs.
		/// </summary>
		private PackageView packageView;
		private RecentProjectsManager recentProjectsManager;
		private OpenProjectsManager openProjectsManager;
		private RecoveringManager recoveringManager;
		private ProjectTreeView treeView;
		private ProjectManagerPart projectManager;

		#region Creation of Parts

		/// <summary>
		/// Create all parts of ProjectManager component.
		/// </summary>
		protected override void CreateParts()
		{
			packageView = this.CreateIncludedComponentPart<PackageView>();
			recentProjectsManager = this.CreateIncludedComponentPart<RecentProjectsManager>();
			openProjectsManager = this.CreateIncludedComponentPart<OpenProjectsManager>();
			recoveringManager = this.CreateIncludedComponentPart<RecoveringManager>();
			treeView = this.CreateIncludedComponentPart<ProjectTreeView>();
			projectManager = this.CreateIncludedComponentPart<ProjectManagerPart>();

		}

		#endregion
		#region Creation of MultiPorts

		/// <summary>
		/// Create all multiports of ProjectManager component.
		/// </summary>
		protected override void CreateMultiPorts()
		{
			// Each port gets a name, the runtime type name of this component as its owner, and an
			// interface given either as a string name or as a Type.
			this.rpEcuConfigurationServices = this.CreateMultiPort("rpEcuConfigurationServices", this.GetType().Name, "IEcuConfigurationServices");
			this.rpBasicServices            = this.CreateMultiPort("rpBasicServices"           , this.GetType().Name, "IBasicServices");
			this.rpRteGeneratorServices       = this.CreateMultiPort("rpRteGeneratorServices", this.GetType().Name, "IRteGeneratorServices");
			this.rpSwSystemModellerServices = this.CreateMultiPort("rpSwSystemModellerServices", this.GetType().Name, "ISwSystemModellerServices");
			this.rpSystemModellerServices   = this.CreateMultiPort("rpSystemModellerServices"  , this.GetType().Name, "ISystemModellerServices");
			this.rpPropertyInspector        = this.CreateMultiPort("rpPropertyInspector"       , this.GetType().Name, typeof(IPropertyInspector));
			this.rpGuiServices              = this.CreateMultiPort("rpGuiServices"             , this.GetType().Name, "IGuiServices");
			this.ppProjectManager           = this.CreateMultiPort("ppProjectManager"          , this.GetType().Name, typeof(IProjectManager));
			this.rpPersistenceServices      = this.CreateMultiPort("rpPersistenceServices"     , this.GetType().Name, "IPersistenceServices");
			this.rpSimulatorControlServices = this.CreateMultiPort("rpSimulatorControlServices", this.GetType().Name, "ISimulatorFrontend");
		}

		#endregion
		#region Connection of MultiPorts

		protected override void ConnectProvidedInternal()
		{
			// The part receives its collaborators before it is published on the port, so anyone
			// resolving IProjectManager gets a fully wired object.
			projectManager.RpPackageView = this.packageView;
            projectManager.RpRecentProjects = this.recentProjectsManager;
            projectManager.RpOpenProjects = this.openProjectsManager;
            this.openProjectsManager.RpProjectTreeView = this.treeView;

            // PrepareToStartImpl later resolves the project manager back from this port instead of
            // using the field directly.
            ppProjectManager.AddService(typeof(IProjectManager), this.projectManager);
            ppProjectManager.AddService(typeof(IProjectManager), this.projectManager);
        }

		protected override void ConnectRequiredInternal()
		{
            // Every lookup uses 'as'. If a service is missing or has another type, the part gets
            // null instead of an exception being thrown here.
            treeView.RpPropertyInspector = rpPropertyInspector.GetService(typeof(IPropertyInspector)) as IPropertyInspector;
            packageView.RpPropertyInspector = rpPropertyInspector.GetService(typeof(IPropertyInspector)) as IPropertyInspector;

            treeView.RpDialogManager = rpGuiServices.GetService(typeof(IDialogManager)) as IDialogManager;

            this.openProjectsManager.RpBarKeeper = rpGuiServices.GetService(typeof(IBarKeeper)) as IBarKeeper;
            this.treeView.RpBarKeeper = rpGuiServices.GetService(typeof(IBarKeeper)) as IBarKeeper;
            this.packageView.RpBarKeeper = rpGuiServices.GetService(typeof(IBarKeeper)) as IBarKeeper;
            this.packageView.RpDialogManager = rpGuiServices.GetService(typeof(IDialogManager)) as IDialogManager;
            
            // Looks up the service registered under IPoolComponent and uses it through
            // IPoolProject. It is null if that service does not implement IPoolProject.
            this.openProjectsManager.RpPool = this.rpPersistenceServices.GetService(typeof(IPoolComponent)) as IPoolProject;

            treeView.RpSimulatorControl = rpSimulatorControlServices.GetService(typeof(ISimulatorControl)) as ISimulatorControl;
        }
		#endregion

		#region Properties

		public MultiPort RpEcuConfigurationServices
		{
			get {return this.rpEcuConfigurationServices; }
		}
		
		public MultiPort RpBasicServices
		{
			get { return this.rpBasicServices; }
		}

		public MultiPort RpRteGeneratorServices
		{
			get { return this.rpRteGeneratorServices; }
		}

        public MultiPort RpSwSystemModellerServices
		{
            get { return this.rpSwSystemModellerServices; }
		}

		public MultiPort RpSystemModellerServices
		{
			get { return this.rpSystemModellerServices; }
		}

		public MultiPort RpPropertyInspector
		{
			get { return this.rpPropertyInspector; }
		}

		public MultiPort RpGuiServices
		{
			get { return this.rpGuiServices; }
		}

		public MultiPort PpProjectManager
		{
			get { return this.ppProjectManager; }
		}

		public MultiPort RpPersistenceServices
		{
			get { return this.rpPersistenceServices; }
		}

		public MultiPort RpSimulatorControlServices
		{
			get { return this.rpSimulatorControlServices; }
		}

		#endregion

		#region Implementation

		protected override void PrepareToStartImpl()
		{
            // The same services are resolved again here, so startup runs against whatever the
            // ports hold at this point.
            IPoolProject poolComponent = rpPersistenceServices.GetService(typeof(IPoolComponent)) as IPoolProject;
            IDialogManager dialogManager = rpGuiServices.GetService(typeof (IDialogManager)) as IDialogManager;
            IProjectManager projectManager = this.ppProjectManager.GetService(typeof(IProjectManager)) as IProjectManager;
            IPreference preferenceManager = rpBasicServices.GetService(typeof (IPreference)) as IPreference;

			// Initialized before the tree view is set up, using the pool, dialog and
			// project-manager services resolved just above.
			ProjectManager.Internal.EntityParameterLinkManager.Initialize(poolComponent, dialogManager, projectManager);

			// The preference manager and pool are assigned before the tree view builds its menus
			// and toolbar.
			this.treeView.RpPreferenceManager = preferenceManager;
			this.treeView.RpPool = poolComponent;
			this.treeView.CreateMenuAndToolbar();

			// Runs before embedding, so the tree view and package view already hold the combined
			// service provider and the open-projects and recovering managers.
			FillTreeNodesServiceProvider();

			this.treeView.EmbeddTreeView();
			this.treeView.RegisterContextMenuHandler();
			// Adds a "Project" page, backed by PreferenceUserControl, to the preferences tree.
			PreferenceUserControl preferenceUserControl = new PreferenceUserControl(preferenceManager);
			IPreferenceTreeNode projectPreference = preferenceManager.TreeNodeList.CreateTreeNode("Project", "Project", preferenceUserControl);
			preferenceManager.TreeNodeList.Add(projectPreference);

            packageView.CreateMenuAndToolbar();
			packageView.EmbeddedPackageView();
			// The tree view gets its package view reference only after the package view has been
			// embedded.
			this.treeView.PackageViewReference = packageView;
		}

	
		private void FillTreeNodesServiceProvider()
		{
			// Combines nine of this component's ports into one provider, so tree nodes can resolve
			// any of these services through a single object. The tree view and the package view
			// share the same instance.
			MultiPort treeNodesServiceProvider = new MultiPort("treeNodesServiceProvider", "ProjectManagerComponent", "TreeNodes");
			treeNodesServiceProvider.AddMultiPort(this.rpBasicServices);
			treeNodesServiceProvider.AddMultiPort(this.rpGuiServices);
			treeNodesServiceProvider.AddMultiPort(this.rpPropertyInspector);
			treeNodesServiceProvider.AddMultiPort(this.rpEcuConfigurationServices);
			treeNodesServiceProvider.AddMultiPort(this.rpSwSystemModellerServices);
			treeNodesServiceProvider.AddMultiPort(this.rpSystemModellerServices);
			treeNodesServiceProvider.AddMultiPort(this.RpRteGeneratorServices);
			treeNodesServiceProvider.AddMultiPort(this.ppProjectManager);
			treeNodesServiceProvider.AddMultiPort(this.rpSimulatorControlServices);

			this.treeView.TreeNodesServiceProvider = treeNodesServiceProvider;
			this.treeView.OpenProjectsManager = this.openProjectsManager;
			this.treeView.RecoveringManager = this.recoveringManager;
			this.packageView.TreeNodesServiceProvider = treeNodesServiceProvider;
		}

		protected override void StartupCompletedImpl()
		{
            // The list is filled from the saved setting at startup, with 10 passed as the second
            // argument, and ShutDownRequestImpl writes it back.
            this.treeView.RpBarKeeper.Menu.MenuItems.RecentProjectsItems.Initialize(Settings.Default.RecentOpenedProjects, 10);
			// The handler is attached after the list is filled.
			this.treeView.RpBarKeeper.Menu.MenuItems.RecentProjectsItems.RecentProjectClick += new EventHandler(this.RecentProjectsItems_RecentProjectClick);
		}

		/// <summary>
		/// The clicked item arrives as sender, and its ToString() is used as the project file path.
		/// Clicking the file of the already active project does nothing. Any exception thrown while
		/// opening is caught and discarded, so it never reaches the menu.
		/// </summary>
		private void RecentProjectsItems_RecentProjectClick(object sender, EventArgs e)
		{
			try
			{
				if (sender != null)
				{
					if (projectManager.Projects.Active != null)
					{						
						if (sender.ToString() != projectManager.Projects.Active.File)
						{
							CheckAndOpen(sender);
						}						
					}
					else // no active project, open
					{
						CheckAndOpen(sender);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// If the file still exists, it is opened. Otherwise a file-not-found message is shown and
		/// the path is removed from the recent list, so the dead entry cannot be clicked again.
		/// </summary>
		private void CheckAndOpen(object sender)
		{
			if (File.Exists(sender.ToString()))
			{
				this.projectManager.OpenProject(sender.ToString());
			}
			else
			{
				RawMessage rawMessage = new FileNotFoundErrorMessage();
				rawMessage.Submit().Display();
				this.treeView.RpBarKeeper.Menu.MenuItems.RecentProjectsItems.Remove(sender.ToString());
			}
		}

		protected override void OnRunningImpl()
		{
			// Uses the pool that PrepareToStartImpl assigned to the tree view.
			IPoolProject poolProject = this.treeView.RpPool;

			String projectPathName;
			String lastTimestamp;
			bool bRecoverOpened = false;
			// When the last session crashed, the pool reports the project path and timestamp, and
			// the recovering manager decides whether a project gets reopened.
			if (poolProject.IsLastSessionCrashed(out projectPathName, out lastTimestamp))
			{
				bRecoverOpened = this.recoveringManager.handleRecovering(projectManager, poolProject, projectPathName, lastTimestamp);	
			}

			// A command-line project is opened only when recovery did not already open one and the
			// command-line path is not empty.
			if (!bRecoverOpened &&  !(CommandLineManager.Project == String.Empty))
			{
				projectManager.OpenProject(CommandLineManager.Project);
			}

            base.OnRunningImpl();
        }

		#region Shutdown

		protected override bool ShutDownRequestImpl()
		{
			// Shutdown is allowed by default. It is refused only when the window was not closed by
			// automation, the project is dirty, and closing the active project returns false.
			bool bShutdownRequestReturnValue = true;
			if (!this.treeView.RpBarKeeper.ApplicationWindow.ClosedByAutomation && Project.IsProjectDirty)
			{
                bool bPersistenceProjectClosed = true;
                
                if (this.treeView.OpenProjectsManager.Active != null)
                {
                    bPersistenceProjectClosed = this.treeView.OpenProjectsManager.Close(this.treeView.OpenProjectsManager.Active);                    
                }

				if (!bPersistenceProjectClosed)
				{
				    bShutdownRequestReturnValue = false;						
				}
			}

			// The recent list is saved whether or not shutdown is allowed.
			Settings.Default.RecentOpenedProjects = this.treeView.RpBarKeeper.Menu.MenuItems.RecentProjectsItems.GetItems();
			Settings.Default.Save();
			return bShutdownRequestReturnValue;
		}




		/// <summary>
		/// Closes the active project in the pool between a closing-info context message and
		/// RemoveContext. If PoolCloseProjectFailedException is thrown, an error is displayed and
		/// Active stays set.
		/// </summary>
		protected override void StartShutDownImpl()
		{
			if (this.treeView.OpenProjectsManager.Active != null)
			{
				try
				{
					new ClosingProjectInfoMessage().Submit().SetAsContext();
					this.treeView.RpPool.CloseProject(this.treeView.OpenProjectsManager.Active);
					// The closed-project message names the project only when CheckGetName returns
					// true.
					if (this.treeView.OpenProjectsManager.Active.CheckGetName())
					{
						new ClosedProjectInfoMessage(this.treeView.OpenProjectsManager.Active.Name).Submit();
					}
					MessageForwarder.RemoveContext();
					this.treeView.OpenProjectsManager.Active = null;
                    // Licenses are released only after the project closed successfully and Active
                    // was cleared.
                    LMCouple.ReleaseAllExceptBaseLicense();
				}
				catch(PoolCloseProjectFailedException)
				{
					new ClosingProjectFailedErrorMessage().Submit().Display();
					MessageForwarder.RemoveContext();
				}
			}
		}
		#endregion Shutdown

        protected override void ProjectOpeningInternal()
        {
            // Processes pending window messages so the UI stays responsive before the base class
            // signals the event. The same pattern appears in the other project-event overrides.
            Application.DoEvents();
            base.ProjectOpeningInternal();
        }

        protected override void ProjectOpenedInternal()
        {
            Application.DoEvents();
            
            Project project = this.projectManager.ActiveProject();
            // A project flagged for migration gets the full systems and project migration.
            // Otherwise the steps depend on SDPVersion. For example, 3.1.3000 runs both blocks,
            // 3.1.4000 runs only the second, and 3.2.0 runs neither. Because an unset revision
            // compares as lower, 3.1.3564.1 counts as newer than 3.1.3564.
            if (project.MigrateProject)
            {
                MigrationHelper.MigrateSystems(this.projectManager.ActiveProject());
                SwaMigrationHelper.MigrateProject();
            }
            else
            {                    
                if (project.SDPVersion <= new Version(3, 1, 3564))
                {
                    SwaMigrationHelper.MigrateOpaqueDataTypes();
                    SwaMigrationHelper.CleanupScalings();
                }

                if (project.SDPVersion < new Version(3, 2))
                {
                    // The timestamps are reset before the ISignal-to-IPdu mapping migration runs.
                    foreach (SystemValue systemValue in project.SystemValues)
                    {
                        // reset the time stamp        
                        systemValue.LastConnectionAnalysisTimestamp = 0;
                    }
                    MigrationHelper.MigrateISignalToIPduMappings(project);
					MigrationHelper.SetEcuConfigurationDependencyFile(project);
                }
            }

            // The base notification runs only after migration, so other components see the project
            // in its migrated form.
            base.ProjectOpenedInternal();
            
        }

        protected override void ProjectSavingInternal()
        {
            Application.DoEvents();
            base.ProjectSavingInternal();
        }

        protected override void ProjectSavedInternal() 
        {
            Application.DoEvents();
            base.ProjectSavedInternal(); 
        }

        protected override void ProjectClosingInternal() 
        {
            Application.DoEvents();
            base.ProjectClosingInternal();             
        }

        protected override void ProjectClosedInternal() 
        {
             // The current directory is remembered and then moved to its root, for example from
             // C:\Work\Proj to C:\.
             lastCurrentDirectory = System.Environment.CurrentDirectory;

             //set CurrentDirectory to safe harbour: the root of the current directory
             System.Environment.CurrentDirectory = Path.GetPathRoot(lastCurrentDirectory);
            
             Application.DoEvents();
             base.ProjectClosedInternal();             
        }

        /// <summary>
        /// Static, so it can be called without a component instance. It restores the remembered
        /// directory only if one was saved and that directory still exists; otherwise it changes
        /// nothing.
        /// </summary>
        public static void SetLastCurrentDirectory()
        {
            if (!string.IsNullOrEmpty(lastCurrentDirectory))
            {
                if (Directory.Exists(lastCurrentDirectory))
                {
                    System.Environment.CurrentDirectory = lastCurrentDirectory;    
                }                
            }
        }
        #endregion
	}
}

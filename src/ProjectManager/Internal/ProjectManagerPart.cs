/*
 * Implements the project-manager service by forwarding each project operation to the open-projects
 * collection and the recent-projects source it is given through setters. It also owns one message
 * link registry for its whole lifetime. Help contexts are built from the two module constants plus
 * an optional context id. The owning component must assign RpOpenProjects and RpRecentProjects
 * before any project call, because the forwarding methods dereference those fields without checks.
 */
namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
	using torneTec.SystemDesk.Components.Internal;
	using torneTec.SystemDesk.Core;
	using torneTec.SystemDesk.Entities.PackageView;
	using torneTec.SystemDesk.Entities.Projects;

	/// <summary>
	/// Describes the Internal part of <c>ProjectManagerComponent</c>.
	/// </summary>
	class ProjectManagerPart : Components.IProjectManager
	{
		#region ModuleNuber
		/// <summary>
		/// The module number of the module.
		/// </summary>
		public const int MainModuleNumber = 93;
		/// <summary>
		/// The module number of the submodule (component).
		/// </summary>
		public const int SubModuleNumber = 100;
		#endregion

		#region Variable declaration

		/// <summary>
		/// Filled in through the setter properties by the owning component; each one is null until
		/// that happens.
		/// </summary>
		private IPackageView rpPackageView;
		private IRecentProjects rpRecentProjects;
		private IOpenProjectsCollection rpOpenProjects;
		private Components.Internal.ManageLinks.MessageLinkRegistry messageLinkRegistry;

		#endregion

		#region Constructor

		public ProjectManagerPart()
		{
			// Created once here, so every read of MessageLinkRegistry returns this same instance.
			this.messageLinkRegistry = new Components.Internal.ManageLinks.MessageLinkRegistry();
		}
		#endregion

		/// <summary>
		/// Create context help
		/// </summary>
		/// <param name="contextId">context id</param>

		public static IHelpContext CreateHelpContext(int contextId)
		{
			// The help context is keyed by this part's fixed module and submodule numbers, so
			// callers only supply the topic-specific id.
			return HelpManager.CreateHelpContext(ProjectManagerPart.MainModuleNumber,
				                                 ProjectManagerPart.SubModuleNumber,
				                                 contextId);
		}


		/// <summary>
		/// Overload without a context id, built from the same module and submodule pair.
		/// </summary>
		public static IHelpContext CreateHelpContext()
		{
			return HelpManager.CreateHelpContext(ProjectManagerPart.MainModuleNumber,
				                                 ProjectManagerPart.SubModuleNumber);
		}

		#region Properties

		/// <summary>
		/// Gets a reference to the PackageView.
		/// </summary>
		public IPackageView RpPackageView
		{
			get { return this.rpPackageView; }
			// Only code in this assembly can replace the reference, which the component does while
			// wiring its parts.
			internal set { this.rpPackageView = value; }
		}

		#endregion
		#region MultiPort

		#region Setter And Getter Methods

		/// <summary>
		/// Sets the recent projects.
		/// </summary>
		public IRecentProjects RpRecentProjects
		{
			// This property has only a setter. RecentProjects() calls through this field, so it
			// throws NullReferenceException if the field was never assigned.
			set { this.rpRecentProjects = value; }
		}

		public string[] RecentProjects()
		{
			// Returns whatever the injected source returns, with no copy or null handling.
			return this.rpRecentProjects.RecentProjects();
		}
		
		/// <summary>
		/// Sets the list of all open Projects.
		/// </summary>
		public IOpenProjectsCollection RpOpenProjects
		{
			// This property has only a setter; the value is read back through Projects.
			set { this.rpOpenProjects = value; }
		}

		public IOpenProjectsCollection Projects
		{
			get { return this.rpOpenProjects; }
		}

		#endregion

		#endregion

		#region IProjectManager Members

		public Project ActiveProject()
		{
			// Reads the collection's Active project each time, so the result follows whatever the
			// collection currently treats as active.
			return this.Projects.Active;
		}

		public Project CreateProject()
		{
			// The collection creates an unsaved project with no path.
			return this.Projects.New();
		}

		public Project CreateProject(string pathname)
		{
			// Passes true as the second argument to the collection's New overload alongside the
			// path.
			return this.Projects.New(pathname, true);
		}

		public Project OpenProject(string pathname)
		{
			// Opening is done entirely by the collection; this part adds no checks of its own.
			return this.Projects.Open(pathname);
		}

		public IMessageLinkRegistry MessageLinkRegistry
		{
			// Exposed through the interface type, so callers cannot replace the registry.
			get {return this.messageLinkRegistry;}
		}

		#endregion
	}

    /// <summary>
    /// The component creates this as a part and injects it into ProjectManagerPart as its
    /// IRecentProjects source.
    /// </summary>
    class RecentProjectsManager: IRecentProjects
	{
		#region Public Methods

		public string[] RecentProjects()
		{
			return null;
		} 
		
		public void AddProject(string name)
		{
			
		}

		#endregion

	}

}

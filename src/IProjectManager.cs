namespace torneTec.SystemDesk.Components
{
    using torneTec.SystemDesk.Entities.Projects;

    /// <summary>
    /// The project manager service that the component provides on its ppProjectManager port for
    /// the other components of the host and for automation.
    /// </summary>
    public interface IProjectManager
    {
        IOpenProjectsCollection Projects { get; }

        IMessageLinkRegistry MessageLinkRegistry { get; }

        Project ActiveProject();

        Project CreateProject();

        Project CreateProject(string pathname);

        Project OpenProject(string pathname);
    }
}

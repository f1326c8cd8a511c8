/*
 * Declares an internal contract for listing recent projects and adding one by name.
 */
namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
    internal interface IRecentProjects
    {
        string[] RecentProjects();
        void AddProject(string name);
    }
}

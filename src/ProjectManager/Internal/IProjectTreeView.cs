/*
 * An internal interface that repeats the selection properties, selection events, select methods
 * and GetElementByGuid of IOpenProjectsCollection with identical signatures. It adds
 * AddProject/RemoveProject, toolbar-button switches, UpdatePropertyInspector and a settable
 * PackageViewReference, which links the tree to an IPackageView.
 */
namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
    using System;
    using System.Collections.Generic;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;
    using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
    using torneTec.SystemDesk.Entities.Projects;

    /// <summary>
    /// The Project Explorer as the open-projects manager drives it.
    /// </summary>
    internal interface IProjectTreeView
    {
        /// <summary>
        /// Settable, so the tree can be linked to a Package View after both exist rather than at
        /// construction.
        /// </summary>
        IPackageView PackageViewReference { get; set; }

        /// <summary>
        /// The explicit false keeps uses of this member a compiler warning; true would turn them
        /// into errors.
        /// </summary>
        [Obsolete("Use SelectedEntities instead!", false)]
        BaseElement SelectedEntity { get; }

        IEnumerable<BaseElement> SelectedEntities { get; }

        bool EnableSearchWithinToolbarButton { get; set; }

        event EntitySelectionChangedEventHandler EntitySelectionChanged;

        event EventHandler ProjectManagerGotFocus;

        void AddProject(Project project);

        void RemoveProject(Project project);

        void SortButtonEnabled(bool enabled);

        void FindUnusedElementsButtonEnabled(bool enabled);

        void UpdatePropertyInspector();

        void SelectInProjectExplorer(BaseElement entity);

        void SelectInProjectExplorer(string pathInTreeView);

        void SelectTypeOfLibraryReferenceInProjectExplorer(TypeElement entity);

        bool SelectInProjectManager(string visibleQualifiedName);

        BaseElement GetElementByGuid(Guid uniqueIdentifier);
    }
}

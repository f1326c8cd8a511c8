/*
 * An interface with no behaviour of its own. The project calls return either the Project they act
 * on or a bool. Each of New, Open, Save, SaveAs and Close has a ...ByAutomation twin that takes
 * the parameters of its fullest overload, and CloseByAutomation adds a saveChanges flag. Selection
 * is offered for both the Project Explorer and the Package Manager, each as an obsolete
 * single-element property and as a sequence, with matching selection-changed and got-focus events.
 */
namespace torneTec.SystemDesk.Components
{
    using System;
    using System.Collections.Generic;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;
    using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
    using torneTec.SystemDesk.Entities.Projects;

    /// <summary>
    /// The open projects: the active one, creating, opening, saving and closing them, by the GUI
    /// or by automation, and selecting their elements in the Project Explorer and Package View.
    /// </summary>
    public interface IOpenProjectsCollection
    {
        Project Active { get; }

        /// <summary>
        /// Obsolete with only a message gives callers a compiler warning, not an error, so existing
        /// code still builds; new code should read SelectedEntities.
        /// </summary>
        [Obsolete("Use SelectedEntities instead!")]
        BaseElement SelectedEntity { get; }

        IEnumerable<BaseElement> SelectedEntities { get; }

        /// <summary>
        /// Same warning-only deprecation as SelectedEntity, here in favour of
        /// SelectedEntitiesInPackageManager.
        /// </summary>
        [Obsolete("Use SelectedEntitiesInPackageManager instead!")]
        BaseElement SelectedEntityInPackageManager { get; }

        IEnumerable<BaseElement> SelectedEntitiesInPackageManager { get; }

        event EntitySelectionChangedEventHandler EntitySelectionChanged;

        event EventHandler ProjectManagerGotFocus;

        event EventHandler ProjectClosed;

        event EntitySelectionChangedInPackageManagerEventHandler EntitySelectionChangedInPackageManager;

        event EventHandler PackageManagerGotFocus;

        Project New();

        Project New(string pathname, bool overwrite);

        Project NewByAutomation(string pathname, bool overwrite);

        Project Open();

        Project Open(string pathname);

        Project OpenByAutomation(string pathname);

        bool Save(Project toSave);

        bool SaveByAutomation(Project toSave);

        bool SaveAs();

        bool SaveAs(Project toSave, string newPathname, bool overwrite);

        bool SaveAsByAutomation(Project toSave, string newPathname, bool overwrite);

        bool Close(Project toClose);

        /// <summary>
        /// Unlike Close, this overload takes the save decision as an argument, so the call itself
        /// carries the choice about unsaved changes.
        /// </summary>
        bool CloseByAutomation(Project toClose, bool saveChanges);

        void SelectInProjectExplorer(BaseElement entity);

        void SelectInProjectExplorer(string pathInTreeView);

        void SelectTypeOfLibraryReferenceInProjectExplorer(TypeElement entity);

        bool SelectInProjectManager(string visibleQualifiedName);

        BaseElement GetElementByGuid(Guid uniqueIdentifier);

        void SelectPackageGroupReferenceInPackageView(PackageGroup entity);
    }
}

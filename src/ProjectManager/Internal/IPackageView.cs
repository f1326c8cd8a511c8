namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
    using System;
    using System.Collections.Generic;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    /// <summary>
    /// The Package View as the Project Explorer and the open-projects manager reach it.
    /// </summary>
    public interface IPackageView
    {
        BaseElement SelectedEntityInPackageView { get; }

        IEnumerable<BaseElement> SelectedEntitiesInPackageView { get; }

        event EntitySelectionChangedInPackageManagerEventHandler EntitySelectionChangedInPackageManagerEventHandler;

        event EventHandler PackageManagerGotFocus;

        void SelectPackageGroupReferenceInPackageView(PackageGroup entity);
    }
}

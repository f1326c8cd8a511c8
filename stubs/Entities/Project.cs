// Stand-in for the host's model, written for this project: the project, its packages and
// package groups, its library and its systems.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Systems;

namespace torneTec.SystemDesk.Entities.Projects
{
    public class Project : NamedEntity
    {
        private static bool isProjectDirty;
        private string file = string.Empty;

        /// <summary>The version this model writes.</summary>
        public static readonly Version CurrentVersion = new Version(3, 3, 0);

        public Project() { }

        public Project(string name)
        {
            Name = name;
            new Package { Name = "RootPackage" }.TrySetOwner(this);
            new ProjectLibrary { Name = "Library" }.TrySetOwner(this);
        }

        /// <summary>Whether the open project has unsaved changes; every change raises the event.</summary>
        public static bool IsProjectDirty
        {
            get => isProjectDirty;
            set
            {
                isProjectDirty = value;
                ProjectStateChangedEventHandler?.Invoke(null, EventArgs.Empty);
            }
        }

        public static event EventHandler ProjectStateChangedEventHandler;

        /// <summary>A deep update of many elements; nothing in this model makes one.</summary>
        public event EventHandler UpdateStarted { add { } remove { } }
        public event EventHandler UpdateEnded { add { } remove { } }

        /// <summary>The project file, a full path.</summary>
        public string File
        {
            get => file;
            set
            {
                file = string.IsNullOrEmpty(value) ? string.Empty : System.IO.Path.GetFullPath(value);
                RaisePropertyChanged("File");
            }
        }

        public string ProjectFile => File;
        public Version SDPVersion { get; set; } = CurrentVersion;
        public bool MigrateProject { get; set; }

        /// <summary>Set while the pool reads the project, so that reading marks nothing unsaved.</summary>
        public bool Loading { get; set; }

        public Package RootPackage => Children.OfType<Package>().FirstOrDefault();
        public ProjectLibrary ProjectLibrary => Children.OfType<ProjectLibrary>().FirstOrDefault();

        public IEnumerable<SystemValue> SystemValues => GetAllSystemValues();

        public IList<SystemValue> GetAllSystemValues() => Descendants().OfType<SystemValue>().ToList();

        public IEnumerable<BaseElement> Descendants()
        {
            var stack = new Stack<BaseElement>(Children.Reverse());
            while (stack.Count > 0)
            {
                BaseElement element = stack.Pop();
                yield return element;
                foreach (BaseElement child in element.Children.Reverse()) stack.Push(child);
            }
        }

        public ElementCheckResult CheckSetFile(string newFile) =>
            string.IsNullOrWhiteSpace(newFile) ? ElementCheckResult.Refused("The project file must not be empty.") : ElementCheckResult.Ok;
    }

    public class ProjectLibrary : NamedEntity { }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    /// <summary>An element that a package group can list.</summary>
    public interface IPackageElement
    {
        PackageGroup PackageGroup { get; }
    }

    public class Package : NamedEntity { }

    /// <summary>Lists elements of the project (they stay where they are owned).</summary>
    public class PackageGroup : NamedEntity
    {
        private List<BaseElement> elements = new List<BaseElement>();

        public List<BaseElement> Elements => elements;

        public bool AllowsRemove { get; set; } = true;

        public ElementCheckResult CheckAddElementToPackageGroup(BaseElement element) =>
            element is IPackageElement && !Elements.Contains(element) ? ElementCheckResult.Ok : ElementCheckResult.Refused("The element can't be added to the package group.");

        public void AddElementToPackageGroup(BaseElement element)
        {
            if (!CheckAddElementToPackageGroup(element)) return;
            (element as IPackageElement)?.PackageGroup?.RemoveElementFromPackageGroup((IPackageElement)element);
            Elements.Add(element);
            Changed("Elements");
        }

        public ElementCheckResult CheckRemoveElementFromPackageGroup(IPackageElement element) =>
            AllowsRemove && Elements.Contains((BaseElement)element) ? ElementCheckResult.Ok : ElementCheckResult.Refused("The element can't be removed from the package group.");

        public void RemoveElementFromPackageGroup(IPackageElement element)
        {
            if (Elements.Remove((BaseElement)element)) Changed("Elements");
        }

        /// <summary>Orders the listed elements by name.</summary>
        public void SortElements()
        {
            elements.Sort((a, b) => StringComparer.OrdinalIgnoreCase.Compare((a as INamedEntity)?.Name, (b as INamedEntity)?.Name));
            Changed("Elements");
        }

        /// <summary>The copy lists the same elements in a list of its own.</summary>
        public override BaseElement DeepCopy()
        {
            var copy = (PackageGroup)base.DeepCopy();
            copy.elements = new List<BaseElement>(elements);
            return copy;
        }
    }
}

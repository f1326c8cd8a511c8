// Stand-in for the host's model foundation, written for this project: elements with an id, a
// name, an owner and owned children, references between elements, delete and deep copy, and the
// CheckGet.../TrySet... pairs that report a refusal as a message.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Entities.EntityFoundation.CustomAttributes;
using torneTec.SystemDesk.Entities.Projects;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    public interface IBaseElement
    {
        Guid Id { get; }
        bool IsDeleted { get; }
    }

    public interface IBrowsableEntity
    {
        bool IsBrowsableEntity { get; }
        VisibleQualifiedName VisibleQualifiedName { get; }
        object GetVisibleEntity();
    }

    public interface INamedEntity : IBaseElement
    {
        string Name { get; set; }
        bool IsFaulty { get; }
        VisibleQualifiedName VisibleQualifiedName { get; }
        ElementCheckResult CheckGetQualifiedName();
    }

    /// <summary>Plain import data that an import left on an element (an XML fragment).</summary>
    public interface IStorePlainImportData
    {
        string PlainImportData { get; set; }
    }

    /// <summary>The answer of a CheckGet.../CheckSet.../TrySet... call: true, or false with a message.</summary>
    public class ElementCheckResult
    {
        private readonly bool ok;

        private ElementCheckResult(bool ok, RawMessage message)
        {
            this.ok = ok;
            Message = message;
        }

        public static readonly ElementCheckResult Ok = new ElementCheckResult(true, null);

        public static ElementCheckResult Refused(string text) =>
            new ElementCheckResult(false, new ErrorMessage(DialogFormat.Ok, text) { ModuleName = "Model" });

        public RawMessage Message { get; }

        public static implicit operator bool(ElementCheckResult result) => result.ok;
    }

    /// <summary>The path of an element from its project down, separated by '/'.</summary>
    public class VisibleQualifiedName
    {
        public VisibleQualifiedName(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public static implicit operator string(VisibleQualifiedName name) => name.FullPath;

        public override string ToString() => FullPath;
    }

    public abstract class BaseElement : IBaseElement, INotifyPropertyChanged
    {
        private List<BaseElement> children = new List<BaseElement>();

        /// <summary>The pool of the open project.</summary>
        public static IPoolProject Pool { get; set; }

        protected BaseElement() => Id = Guid.NewGuid();

        public Guid Id { get; set; }
        [Browsable(false)]
        public BaseElement Owner { get; private set; }
        [Browsable(false)]
        public bool IsDeleted { get; private set; }
        [Browsable(false)]
        public IList<BaseElement> Children => children.ToArray();

        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public IEnumerable<StringAttribute> CustomStringAttributes => children.OfType<StringAttribute>().ToArray();

        public static Image DefaultImageOfElement<T>() => new Bitmap(16, 16);

        /// <summary>The project this element belongs to, if any.</summary>
        [Browsable(false)]
        public Project Project => this as Project ?? Owner?.Project;

        /// <summary>Moves the element under a new owner (null takes it out of the tree).</summary>
        public ElementCheckResult TrySetOwner(BaseElement newOwner)
        {
            for (BaseElement up = newOwner; up != null; up = up.Owner)
                if (up == this) return ElementCheckResult.Refused("An element can't be owned by itself or its children.");
            BaseElement oldOwner = Owner;
            oldOwner?.children.Remove(this);
            Owner = newOwner;
            newOwner?.children.Add(this);
            oldOwner?.Changed("Children");
            (newOwner ?? this).Changed("Children");
            return ElementCheckResult.Ok;
        }

        /// <summary>Puts the element at a new index among its owner's children.</summary>
        public void MoveTo(int index)
        {
            if (Owner == null) return;
            Owner.children.Remove(this);
            Owner.children.Insert(Math.Max(0, Math.Min(index, Owner.children.Count)), this);
            Owner.Changed("Children");
        }

        public void SortChildren()
        {
            var sorted = children.OrderBy(child => (child as INamedEntity)?.Name, StringComparer.OrdinalIgnoreCase).ToList();
            children.Clear();
            children.AddRange(sorted);
            Changed("Children");
        }

        public virtual void Delete()
        {
            if (IsDeleted) return;
            foreach (BaseElement child in Children) child.Delete();
            BaseElement owner = Owner;
            owner?.children.Remove(this);
            Owner = null;
            IsDeleted = true;
            owner?.Changed("Children");
        }

        /// <summary>A copy with new ids, its children copied too, owned by nobody.</summary>
        public virtual BaseElement DeepCopy()
        {
            var copy = (BaseElement)MemberwiseClone();
            copy.Id = Guid.NewGuid();
            copy.Owner = null;
            copy.PropertyChanged = null;
            var copiedChildren = children.Select(child => child.DeepCopy()).ToList();
            copy.children = new List<BaseElement>();
            foreach (BaseElement child in copiedChildren) child.TrySetOwner(copy);
            return copy;
        }

        public void RemoveCustomStringAttribute(StringAttribute attribute)
        {
            if (attribute.Owner == this) attribute.Delete();
        }

        /// <summary>Every change of the model makes the open project unsaved.</summary>
        protected internal void Changed(string property)
        {
            RaisePropertyChanged(property);
            if (Project != null && !Project.Loading) Project.IsProjectDirty = true;
            for (BaseElement up = Owner; up != null; up = up.Owner)
                if (up is torneTec.SystemDesk.Entities.Systems.SystemValue system) system.IsSystemValueInSync = false;
        }

        /// <summary>Tells the views of a change that is not a change of the model (it leaves the project saved).</summary>
        protected void RaisePropertyChanged(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));

        protected void Set<T>(ref T field, T value, string property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            Changed(property);
        }
    }

    public class NamedEntity : BaseElement, INamedEntity, IBrowsableEntity, IPackageElement
    {
        private string name = string.Empty;
        private string longName;

        public string Name
        {
            get => name;
            set => Set(ref name, value, "Name");
        }

        public string LongName
        {
            get => longName;
            set => Set(ref longName, value, "LongName");
        }

        [Browsable(false)]
        public bool IsFaulty => IsDeleted;

        [Browsable(false)]
        public PackageGroup PackageGroup => Project?.Descendants().OfType<PackageGroup>().FirstOrDefault(group => group.Elements.Contains(this));
        [Browsable(false)]
        public bool IsBrowsableEntity => true;
        public object GetVisibleEntity() => this;

        public VisibleQualifiedName VisibleQualifiedName
        {
            get
            {
                var names = new List<string>();
                for (BaseElement element = this; element != null; element = element.Owner)
                    names.Insert(0, (element as INamedEntity)?.Name ?? element.GetType().Name);
                return new VisibleQualifiedName(string.Join("/", names));
            }
        }

        public ElementCheckResult CheckGetQualifiedName() =>
            IsDeleted ? ElementCheckResult.Refused("The element is deleted.") : ElementCheckResult.Ok;

        public ElementCheckResult CheckGetName() => ElementCheckResult.Ok;

        /// <summary>A name may not be empty nor the name of a sibling of the same owner.</summary>
        public virtual ElementCheckResult CheckSetName(string newName)
        {
            if (string.IsNullOrWhiteSpace(newName)) return ElementCheckResult.Refused("The name must not be empty.");
            if (Owner != null && Owner.Children.OfType<INamedEntity>().Any(sibling => sibling != this && sibling.Name == newName))
                return ElementCheckResult.Refused(string.Format("The name \"{0}\" is used already.", newName));
            return ElementCheckResult.Ok;
        }

        public ElementCheckResult TrySetName(string newName)
        {
            ElementCheckResult result = CheckSetName(newName);
            if (result) Name = newName;
            return result;
        }

        public override string ToString() => Name;
    }

    public enum LibraryLinkStatusEnum { None, Linked }

    public static class Namespace
    {
        /// <summary>The name, or the name with 1, 2, ... appended, that no child of the owner has.</summary>
        public static string CreateNewDefaultName(BaseElement owner, string baseName, string name)
        {
            var used = new HashSet<string>(owner.Children.OfType<INamedEntity>().Select(child => child.Name));
            string candidate = name;
            for (int count = 1; used.Contains(candidate); count++) candidate = baseName + count;
            return candidate;
        }
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.CustomAttributes
{
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    public class StringAttribute : NamedEntity
    {
        private string value;

        public string StringAttributeValue
        {
            get => value;
            set => Set(ref this.value, value, "StringAttributeValue");
        }

        public string AttributeValue => StringAttributeValue;
    }
}

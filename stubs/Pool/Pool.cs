// Stand-in for the host's persistence pool, written for this project: it keeps the open
// project's element graph, writes it to and reads it from the .sdp file (a plain XML form of the
// stand-in model) and answers the queries the component asks of it from the model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using torneTec.SystemDesk.Components.Pool.Exceptions;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.Topology;

namespace torneTec.SystemDesk.Components.Pool
{
    public enum OpenProjectFailedReasonEnum
    {
        Unknown, DirectoryNotFound, FileHasOldRevision, FileIsCompressed, FileIsInvalid, FileIsLockedByAnotherProcess,
        FileIsReadOnly, FileIsTooSmall, FileNotFound, FileOpenFailed, NoPathSpecified, PathTooLong, UnauthorizedAccess, VersionIsNotSupported
    }

    public static class PredefinedOQLQueries
    {
        public const string GetElementsWithFilledPlainImportData = "elements with filled plain import data";
    }

    public struct SearchResultStruct
    {
        public BaseElement Element { get; set; }
        public string NameOfElement { get; set; }
        public string Description { get; set; }
        public Image DefaultImage { get; set; }
        public bool IsLibraryElement { get; set; }
        public bool ElementExists => Element != null && !Element.IsDeleted;
    }

    public interface IPoolComponent { }

    public interface IPoolProject : IPoolComponent
    {
        void CreateProject(string fileName, object options);
        void AddRootObjectToScope(Project project);
        object OpenProject(string pathName);
        void SaveProject(Project project);
        void SaveProjectAs(Project project, string pathName);
        void CloseProject(Project project);
        bool IsLastSessionCrashed(out string projectPathName, out string lastTimestamp);
        bool ProjectHasSingleEcuElements();
        bool ProjectHasMultipleEcu();
        IEnumerable<SearchResultStruct> GetReferences(BaseElement element);
        IEnumerable<SearchResultStruct> GetUnusedLibraryElements();
        IEnumerable<string> GetSearchableTypes();
        IEnumerable<SearchResultStruct> GetElementByName(IList<string> types, string text, bool caseSensitive, bool wholeWord);
        object GetObject(Type type, Guid id, bool includeDeleted);
        T GetObject<T>(Guid id, bool includeDeleted) where T : class;
        IList<T> GetObjects<T>(bool includeDerived);
        ICollection RunOQLQuery(string query, Type type);
    }

    public class PoolComponent : IPoolProject
    {
        private Project project;

        public PoolComponent() => BaseElement.Pool = this;

        private static string MarkFile => Path.Combine(EnvironmentManager.ApplicationDataPath, "open-project.mark");

        public void CreateProject(string fileName, object options)
        {
            var empty = new Project(Path.GetFileNameWithoutExtension(fileName));
            empty.RootPackage.Name = "root";
            try { Write(empty, fileName); }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                throw new PoolNewProjectFailedException(ex.Message, ex);
            }
        }

        public void AddRootObjectToScope(Project newProject)
        {
            project = newProject;
            Write(project, project.File);
            Mark();
        }

        public object OpenProject(string pathName)
        {
            if (string.IsNullOrEmpty(pathName)) throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.NoPathSpecified);
            string full;
            try { full = Path.GetFullPath(pathName); }
            catch (PathTooLongException) { throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.PathTooLong); }
            if (!Directory.Exists(Path.GetDirectoryName(full))) throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.DirectoryNotFound);
            if (!File.Exists(full)) throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileNotFound);
            XDocument document;
            try { document = XDocument.Load(full); }
            catch (XmlException) { throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileIsInvalid); }
            catch (UnauthorizedAccessException) { throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.UnauthorizedAccess); }
            catch (IOException) { throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileIsLockedByAnotherProcess); }
            XElement root = document.Root;
            if (root.Name != "sdp" || !Version.TryParse((string)root.Attribute("version"), out Version version) || root.Element("e") == null)
                throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileIsInvalid);
            if (version > Project.CurrentVersion) throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.VersionIsNotSupported);
            project = (Project)Read(root.Element("e"), version);
            project.SDPVersion = version;
            project.MigrateProject = (bool?)root.Attribute("migrate") ?? false;
            project.File = full;
            Mark();
            return project;
        }

        public void SaveProject(Project toSave)
        {
            try { Write(toSave, toSave.File); }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { throw new PoolSaveProjectFailedException(ex.Message, ex); }
        }

        public void SaveProjectAs(Project toSave, string pathName)
        {
            try { Write(toSave, pathName); }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException) { throw new PoolSaveAsProjectFailedException(ex.Message, ex); }
            toSave.File = pathName;
            Mark();
        }

        public void CloseProject(Project toClose)
        {
            if (toClose == project) project = null;
            if (File.Exists(MarkFile)) File.Delete(MarkFile);
        }

        /// <summary>A mark left by a run that ended with a project open; it is read once.</summary>
        public bool IsLastSessionCrashed(out string projectPathName, out string lastTimestamp)
        {
            projectPathName = lastTimestamp = string.Empty;
            if (!File.Exists(MarkFile)) return false;
            string[] lines = File.ReadAllLines(MarkFile);
            File.Delete(MarkFile);
            if (lines.Length < 2) return false;
            projectPathName = lines[0];
            lastTimestamp = lines[1];
            return true;
        }

        private void Mark()
        {
            Directory.CreateDirectory(EnvironmentManager.ApplicationDataPath);
            File.WriteAllLines(MarkFile, new[] { project.File, DateTime.Now.ToString("s") });
        }

        public bool ProjectHasSingleEcuElements() => Elements().OfType<ImportedElement>().Any(element => element.FromSingleEcuImport);

        public bool ProjectHasMultipleEcu() => Elements().OfType<EcuInstanceValue>().Count() > 1;

        /// <summary>The elements that refer to the element, through a reference or a list.</summary>
        public IEnumerable<SearchResultStruct> GetReferences(BaseElement element) =>
            Elements().Where(user => References(user).Contains(element)).Select(Result).ToList();

        public IEnumerable<SearchResultStruct> GetUnusedLibraryElements()
        {
            var used = new HashSet<BaseElement>(Elements().SelectMany(References));
            return Elements().OfType<LibraryElement>().Where(element => !used.Contains(element)).Select(Result).ToList();
        }

        public IEnumerable<string> GetSearchableTypes() =>
            typeof(NamedEntity).Assembly.GetTypes().Where(type => typeof(NamedEntity).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericType)
                .Select(type => type.Name).Distinct().ToList();

        public IEnumerable<SearchResultStruct> GetElementByName(IList<string> types, string text, bool caseSensitive, bool wholeWord)
        {
            string pattern = wholeWord ? @"\b" + Regex.Escape(text) + @"\b" : Regex.Escape(text);
            var regex = new Regex(pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            return Elements().OfType<NamedEntity>()
                .Where(element => types.Contains(element.GetType().Name) && regex.IsMatch(element.Name ?? string.Empty))
                .Select(Result).ToList();
        }

        public object GetObject(Type type, Guid id, bool includeDeleted) =>
            AllElements().FirstOrDefault(element => element.Id == id && type.IsInstanceOfType(element));

        public T GetObject<T>(Guid id, bool includeDeleted) where T : class => (T)GetObject(typeof(T), id, includeDeleted);

        public IList<T> GetObjects<T>(bool includeDerived) => AllElements().OfType<T>().ToList();

        public ICollection RunOQLQuery(string query, Type type)
        {
            if (query != PredefinedOQLQueries.GetElementsWithFilledPlainImportData) throw new PoolUnhandledException("Unknown query: " + query);
            return Elements().Where(type.IsInstanceOfType).OfType<IStorePlainImportData>()
                .Where(element => !string.IsNullOrEmpty(element.PlainImportData)).ToList();
        }

        private IEnumerable<BaseElement> Elements() => project == null ? Enumerable.Empty<BaseElement>() : project.Descendants().ToList();

        private IEnumerable<BaseElement> AllElements() => project == null ? Enumerable.Empty<BaseElement>() : new BaseElement[] { project }.Concat(Elements());

        private static SearchResultStruct Result(BaseElement element) => new SearchResultStruct
        {
            Element = element,
            NameOfElement = (element as INamedEntity)?.Name,
            Description = element.GetType().Name + ": " + (element as INamedEntity)?.VisibleQualifiedName.FullPath,
            DefaultImage = BaseElement.DefaultImageOfElement<BaseElement>(),
            IsLibraryElement = Ancestors(element).Any(owner => owner is ProjectLibrary),
        };

        private static IEnumerable<BaseElement> Ancestors(BaseElement element)
        {
            for (BaseElement owner = element.Owner; owner != null; owner = owner.Owner) yield return owner;
        }

        private static IEnumerable<BaseElement> References(BaseElement element) =>
            Properties(element.GetType()).SelectMany(property =>
            {
                object value = property.GetValue(element);
                return value is BaseElement single ? new[] { single } : (value as IEnumerable<BaseElement>)?.ToArray() ?? new BaseElement[0];
            }).Where(target => target != null && !target.IsDeleted);

        #region The file

        private static readonly string[] NotStored = { "Id", "Owner", "File", "Loading", "SDPVersion", "MigrateProject" };

        /// <summary>Values (settable properties of plain types), references and reference lists.</summary>
        private static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => !NotStored.Contains(property.Name) && property.GetIndexParameters().Length == 0 &&
                    (property.PropertyType == typeof(List<BaseElement>) || property.CanWrite && property.GetSetMethod() != null &&
                     (typeof(BaseElement).IsAssignableFrom(property.PropertyType) || IsValue(property.PropertyType))));

        private static bool IsValue(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string);

        private static void Write(Project toWrite, string pathName)
        {
            var root = new XElement("sdp", new XAttribute("version", Project.CurrentVersion), new XAttribute("migrate", false), ToXml(toWrite));
            new XDocument(root).Save(pathName);
        }

        private static XElement ToXml(BaseElement element)
        {
            var xml = new XElement("e", new XAttribute("type", element.GetType().FullName), new XAttribute("id", element.Id));
            foreach (PropertyInfo property in Properties(element.GetType()))
            {
                object value = property.GetValue(element);
                if (value == null) continue;
                if (value is BaseElement target) xml.Add(new XElement("r", new XAttribute("n", property.Name), target.Id));
                else if (value is List<BaseElement> list) xml.Add(new XElement("l", new XAttribute("n", property.Name), string.Join(" ", list.Select(item => item.Id))));
                else xml.Add(new XElement("p", new XAttribute("n", property.Name), Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
            }
            xml.Add(element.Children.Select(ToXml));
            return xml;
        }

        private static BaseElement Read(XElement xml, Version version)
        {
            var byId = new Dictionary<Guid, BaseElement>();
            var links = new List<Action>();
            Project loaded = null;
            BaseElement Create(XElement node, BaseElement owner)
            {
                Type type = typeof(BaseElement).Assembly.GetType((string)node.Attribute("type"))
                    ?? throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileIsInvalid);
                var element = (BaseElement)Activator.CreateInstance(type);
                if (loaded == null)
                {
                    loaded = element as Project ?? throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileIsInvalid);
                    loaded.Loading = true;
                }
                element.Id = (Guid)node.Attribute("id");
                byId[element.Id] = element;
                element.TrySetOwner(owner);
                foreach (XElement value in node.Elements())
                {
                    PropertyInfo property = type.GetProperty((string)value.Attribute("n") ?? string.Empty);
                    if (property == null) continue;
                    if (value.Name == "p")
                        property.SetValue(element, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value.Value)
                            : Convert.ChangeType(value.Value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                    else if (value.Name == "r")
                        links.Add(() => property.SetValue(element, byId.TryGetValue(Guid.Parse(value.Value), out var target) ? target : null));
                    else if (value.Name == "l")
                        links.Add(() => ((List<BaseElement>)property.GetValue(element)).AddRange(
                            value.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(id => byId.TryGetValue(Guid.Parse(id), out var target) ? target : null).Where(target => target != null)));
                }
                foreach (XElement child in node.Elements("e")) Create(child, element);
                return element;
            }
            try
            {
                Create(xml, null);
                links.ForEach(link => link());
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is MissingMethodException || ex is OverflowException)
            {
                throw new PoolOpenProjectFailedException(OpenProjectFailedReasonEnum.FileIsInvalid);
            }
            loaded.Loading = false;
            return loaded;
        }

        #endregion
    }
}

namespace torneTec.SystemDesk.Components.Pool.Exceptions
{
    public class PoolUnhandledException : Exception
    {
        public PoolUnhandledException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class PoolNewProjectFailedException : PoolUnhandledException
    {
        public PoolNewProjectFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class PoolOpenProjectFailedException : PoolUnhandledException
    {
        public PoolOpenProjectFailedException(OpenProjectFailedReasonEnum reason) : base("Opening the project failed: " + reason) => Reason = reason;

        public OpenProjectFailedReasonEnum Reason { get; }
    }

    public class PoolSaveProjectFailedException : PoolUnhandledException
    {
        public PoolSaveProjectFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class PoolSaveAsProjectFailedException : PoolUnhandledException
    {
        public PoolSaveAsProjectFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public class PoolCloseProjectFailedException : PoolUnhandledException
    {
        public PoolCloseProjectFailedException(string message) : base(message) { }
    }
}

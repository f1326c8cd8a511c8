/*
 * Checks what opening an older project file does. Each test builds a project, saves and closes it,
 * rewrites the version and migration flag in the saved text, and opens the file again. One test
 * expects two values to become typed properties: the bit count held in a data type's import data
 * and a TransferProperty custom attribute. The other expects the migration flag to remove a signal
 * mapping whose connection outputs to an element inside a software component, reset the flag and
 * submit an info message.
 */
using System.IO;
using System.Linq;
using torneTec.SystemDesk.Entities.Communication;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.CustomAttributes;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.SoftwareComponent;
using torneTec.SystemDesk.Entities.Systems;
using Xunit;

namespace ProjectManager.Tests
{
    public class MigrationTests
    {
        /// <summary>Saves the project, closes it and rewrites the file's version and migration flag.</summary>
        private static void SaveAsOld(TestHost test, Project project, string version, bool migrate)
        {
            test.ProjectManager.Projects.Save(project);
            test.ProjectManager.Projects.CloseByAutomation(project, false);
            // The replacement is literal and only takes effect when the save wrote exactly
            // version="3.3.0" migrate="false"; otherwise the file is written back unchanged. For
            // example, SaveAsOld(test, project, "3.1.0", false) turns it into version="3.1.0"
            // migrate="false".
            string text = File.ReadAllText(project.File).Replace("version=\"3.3.0\" migrate=\"false\"", "version=\"" + version + "\" migrate=\"" + (migrate ? "true" : "false") + "\"");
            File.WriteAllText(project.File, text);
        }

        [Fact]
        public void OldProjectGetsItsBitsAndTransferPropertyMigrated()
        {
            using (var test = new TestHost())
            {
                Project project = test.ProjectManager.CreateProject(test.PathOf("old.sdp"));
                // The bit count exists only inside the import data, here 8, and the test expects
                // reopening to move it into NumberOfBits as 8u.
                new DataType { Name = "Opaque", BaseType = BaseTypeEnum.Opaque, PlainImportData = "<X><NUMBER-OF-BITS>8</NUMBER-OF-BITS></X>" }.TrySetOwner(project.ProjectLibrary);
                var system = new SystemValue { Name = "Sys" };
                system.TrySetOwner(project);
                var folder = new CommunicationFolderValue { Name = "Network" };
                folder.TrySetOwner(system);
                var pdu = new SignalIPduValue { Name = "Pdu" };
                pdu.TrySetOwner(folder);
                var mapping = new ISignalToIPduMappingValue { Name = "Mapping" };
                mapping.TrySetOwner(pdu);
                // The attribute text pending is expected to become TransferPropertyType.Pending,
                // with the custom attribute itself removed from the mapping.
                new StringAttribute { Name = "TransferProperty", StringAttributeValue = "pending" }.TrySetOwner(mapping);
                SaveAsOld(test, project, "3.1.0", false);

                project = test.ProjectManager.OpenProject(test.PathOf("old.sdp"));

                var dataType = project.Descendants().OfType<DataType>().Single();
                Assert.Equal(8u, dataType.NumberOfBits);
                mapping = project.Descendants().OfType<ISignalToIPduMappingValue>().Single();
                Assert.Equal(TransferPropertyType.Pending, mapping.TransferProperty);
                Assert.Empty(mapping.CustomStringAttributes);
            }
        }

        [Fact]
        public void FlaggedProjectLosesTheMappingToAComponentOnNoEcu()
        {
            using (var test = new TestHost())
            {
                Project project = test.ProjectManager.CreateProject(test.PathOf("flagged.sdp"));
                var system = new SystemValue { Name = "Sys" };
                system.TrySetOwner(project);
                var component = new SoftwareComponentValue { Name = "Swc" };
                component.TrySetOwner(system);
                // Port and part are plain named entities, giving the chain component, port, part,
                // interface element that the connection's output points into.
                var port = new NamedEntity { Name = "Port" };
                port.TrySetOwner(component);
                var part = new NamedEntity { Name = "Part" };
                part.TrySetOwner(port);
                var element = new InterfaceElementValue { Name = "Element" };
                element.TrySetOwner(part);
                var connection = new ConnectionValue { Name = "Connection" };
                connection.Outputs.Add(element);
                connection.TrySetOwner(system);
                new SenderReceiverToSignalMappingValue { Name = "Bad", Connection = connection }.TrySetOwner(system);
                // Keeps the version a fresh save writes and only sets the migration flag to true.
                SaveAsOld(test, project, "3.3.0", true);

                project = test.ProjectManager.OpenProject(test.PathOf("flagged.sdp"));

                Assert.Empty(project.Descendants().OfType<SenderReceiverToSignalMappingValue>());
                Assert.False(project.MigrateProject);
                Assert.True(test.Submitted("InfoMessage"));
            }
        }
    }
}

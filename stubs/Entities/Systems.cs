// Stand-in for the host's model, written for this project: library and typed elements, systems
// and the communication, topology and ECU configuration classes that the migration code touches.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Entities.Communication;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.Topology;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    /// <summary>An element that can carry plain import data.</summary>
    public class ImportedElement : NamedEntity, IStorePlainImportData
    {
        private string plainImportData;

        public string PlainImportData
        {
            get => plainImportData;
            set => Set(ref plainImportData, value, "PlainImportData");
        }

        /// <summary>Marks an element read by a single-ECU import; such elements need a licence.</summary>
        public bool FromSingleEcuImport { get; set; }
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.TypedElements
{
    public class TypeElement : ImportedElement { }

    public class LibraryElement : TypeElement { }

    public class GenericArElement : LibraryElement { }

    /// <summary>A use of a library element inside another element.</summary>
    public class PartElement : ImportedElement
    {
        private TypeElement typeElement;

        public TypeElement TypeElement
        {
            get => typeElement;
            set => Set(ref typeElement, value, "TypeElement");
        }
    }

    public class LibraryFolder : NamedEntity
    {
        public IEnumerable<Unit> Units => Children.OfType<Unit>();

        public void AddUnit(Unit unit) => unit.TrySetOwner(this);
    }
}

namespace torneTec.SystemDesk.Entities.Systems
{
    using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;

    public class SystemValue : ImportedElement
    {
        private bool inSync = true;

        /// <summary>False once an element of the system changed after its last synchronization.</summary>
        public bool IsSystemValueInSync
        {
            get => inSync;
            set => Set(ref inSync, value, "IsSystemValueInSync");
        }

        public long LastConnectionAnalysisTimestamp { get; set; }

        /// <summary>The library elements that the system uses.</summary>
        public List<BaseElement> UsedElements { get; } = new List<BaseElement>();

        public IEnumerable<SenderReceiverToSignalMappingValue> SignalMappings => Children.OfType<SenderReceiverToSignalMappingValue>();
        public CommunicationFolderValue NetworkCommunication => Children.OfType<CommunicationFolderValue>().FirstOrDefault();
        public HardwareTopologyValue HardwareTopology => Children.OfType<HardwareTopologyValue>().FirstOrDefault() ?? new HardwareTopologyValue();

        public void SynchronizeValueLayer()
        {
            IsSystemValueInSync = true;
            LastConnectionAnalysisTimestamp = DateTime.Now.Ticks;
        }
    }

    public class SenderReceiverToSignalMappingValue : ImportedElement
    {
        private AbstractSignalValue signal;

        public ConnectionValue Connection { get; set; }

        public T GetSignalAs<T>() where T : AbstractSignalValue => signal as T;

        public ElementCheckResult TrySetSignal(AbstractSignalValue newSignal)
        {
            Set(ref signal, newSignal, "Signal");
            return ElementCheckResult.Ok;
        }

        public AbstractSignalValue Signal { get => signal; set => signal = value; }
    }

    public class SenderReceiverToSignalGroupMappingValue : SenderReceiverToSignalMappingValue { }

    /// <summary>A connection between software components; its output elements are interface elements.</summary>
    public class ConnectionValue : NamedEntity
    {
        public List<BaseElement> Outputs { get; } = new List<BaseElement>();

        public ElementList<IInterfaceElementValue> OutputInterfaceElements => new ElementList<IInterfaceElementValue>(Outputs);
    }

    public class ElementList<T>
    {
        private readonly IEnumerable<BaseElement> elements;

        public ElementList(IEnumerable<BaseElement> elements) => this.elements = elements;

        public IEnumerable<T> AliveTargets => elements.Where(element => !element.IsDeleted).OfType<T>().ToArray();
    }

    public interface IInterfaceElementValue
    {
        BaseElement Owner { get; }
    }

    public class InterfaceElementValue : NamedEntity, IInterfaceElementValue { }
}

namespace torneTec.SystemDesk.Entities.Systems.ConnectionAnalysis
{
    using torneTec.SystemDesk.Entities.Systems;

    /// <summary>Plain stand-in: an analysis stamps the system with its time.</summary>
    public static class ConnectionAnalyzer
    {
        public enum AnalysisType { Smart, SmartFull }

        public static bool compareToFull;

        public static void AnalyzeSystem(SystemValue system, AnalysisType type)
        {
            system.LastConnectionAnalysisTimestamp = DateTime.Now.Ticks;
            Console.WriteLine("  connection analysis of {0} ({1}{2})", system.Name, type, compareToFull ? ", compared to full" : string.Empty);
        }
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.SoftwareComponent
{
    using torneTec.SystemDesk.Entities.SoftwareSystems.Port;

    public class SoftwareComponentValue : NamedEntity
    {
        public EcuInstanceValue Ecu { get; set; }
    }

    public class SoftwareComponentType : NamedEntity
    {
        public IEnumerable<PortElement> Ports => Children.OfType<PortElement>();
    }
}

namespace torneTec.SystemDesk.Entities.Communication
{
    public enum TransferPropertyType { Undefined, Triggered, Pending, TriggeredWithoutRepetition }

    public class AbstractSignalValue : ImportedElement { }
    public class SystemSignalGroupValue : AbstractSignalValue { }
    public class MultiplexedPartValue : ImportedElement { }
    public class IPduTiming : ImportedElement { }
    public class TriggeringValue : ImportedElement { }
    public class FibexElement : ImportedElement { }

    public class ISignalToIPduMappingValue : ImportedElement
    {
        private TransferPropertyType transferProperty;

        public TransferPropertyType TransferProperty
        {
            get => transferProperty;
            set => Set(ref transferProperty, value, "TransferProperty");
        }
    }

    public class SignalIPduValue : ImportedElement
    {
        public IEnumerable<ISignalToIPduMappingValue> SignalToPduMappings => Children.OfType<ISignalToIPduMappingValue>();
    }

    public class NmPduValue : SignalIPduValue { }

    public class CommunicationFolderValue : NamedEntity
    {
        public IEnumerable<SignalIPduValue> SignalIPdus => Children.OfType<SignalIPduValue>().Where(pdu => !(pdu is NmPduValue));
        public IEnumerable<NmPduValue> NmPdus => Children.OfType<NmPduValue>();
        public IEnumerable<CommunicationFolderValue> ContainingFolders => Children.OfType<CommunicationFolderValue>();
    }
}

namespace torneTec.SystemDesk.Entities.Topology
{
    public class HardwareTopologyValue : NamedEntity
    {
        public IEnumerable<EcuInstanceValue> Ecus => Children.OfType<EcuInstanceValue>();
    }

    public class EcuInstanceValue : NamedEntity
    {
        public IEnumerable<EcuConfiguration> EcuConfigurations => Children.OfType<EcuConfiguration>();
    }

    public class CommunicationConnectorValue : ImportedElement { }
    public class CommunicationControllerValue : ImportedElement { }
    public class PhysicalChannelValue : ImportedElement { }
}

namespace torneTec.SystemDesk.Entities.EcuConfigurations
{
    public class EcuConfiguration : ImportedElement
    {
        private string dependencyDescriptionFilename;

        public string DependencyDescriptionFilename
        {
            get => dependencyDescriptionFilename;
            set => Set(ref dependencyDescriptionFilename, value, "DependencyDescriptionFilename");
        }
    }

    public class ModuleConfiguration : ImportedElement { }
}

namespace torneTec.SystemDesk.Entities.EcuConfigurations.Core
{
    public class EcuConfigurationContainer : ImportedElement { }
}

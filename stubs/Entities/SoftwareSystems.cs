// Stand-in for the host's model, written for this project: the software-system classes that the
// migration code touches, holding the data it reads and writes.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.Interface;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.Port;

namespace torneTec.SystemDesk.Entities.SoftwareSystems
{
    public class SoftwareSystemToolDescription : ImportedElement { }
    public class XSoftwareSystemFile : ImportedElement { }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Datatype
{
    public enum BaseTypeEnum { Integer, Float, Boolean, Opaque }

    public class DataType : ImportedElement
    {
        public BaseTypeEnum BaseType { get; set; }

        private uint numberOfBits;

        public uint NumberOfBits
        {
            get => numberOfBits;
            set => Set(ref numberOfBits, value, "NumberOfBits");
        }
    }

    public class DataTypeValue : DataType { }

    public class Unit : ImportedElement
    {
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public double Ampere { get; set; }
        public double Candela { get; set; }
        public double Gradient { get; set; }
        public double Kelvin { get; set; }
        public double Kilogram { get; set; }
        public double Meter { get; set; }
        public double Mole { get; set; }
        public double Offset { get; set; }
        public double Second { get; set; }
    }

    public class ScalingValue : ImportedElement
    {
        public LibraryLinkStatusEnum LibraryLinkStatus { get; set; }
        public Unit Unit { get; set; }

        public ElementCheckResult TrySetUnit(Unit unit)
        {
            Unit = unit;
            Changed("Unit");
            return ElementCheckResult.Ok;
        }
    }

    public class ScalingElement : ScalingValue { }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Variables
{
    using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;

    public class VariableValue : ImportedElement
    {
        public ScalingValue Scaling { get; set; }
        public DataType DataType { get; set; }

        public ElementCheckResult CheckGetScaling() => ElementCheckResult.Ok;
    }

    public class ConstantValueBase : ImportedElement { }
    public class ArrayConstantValuePortion : ConstantValueBase { }
    public class ComplexConstantValuePortion : ConstantValueBase { }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Implementation
{
    public class CodeDescriptor : ImportedElement { }
    public class CompilerDescription : ImportedElement { }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Interface
{
    public enum InterfaceClass { Required, Provided }

    public class ApplicationError : ImportedElement { }

    public class ModeSwitchInterfaceType : ImportedElement
    {
        public IEnumerable<ModeDeclarationGroupPart> ModeDeclarationGroupInterfaceElements => Children.OfType<ModeDeclarationGroupPart>();
    }

    public class ModeSwitchInterfacePart : NamedEntity
    {
        public InterfaceClass InterfaceMode { get; set; }
        public BaseElement TypeElement { get; set; }
    }

    public class ModeDeclarationGroupType : ImportedElement
    {
        public IEnumerable<ModeDeclaration> ModeDeclarations => Children.OfType<ModeDeclaration>();
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements
{
    public class ModeDeclarationGroupPart : NamedEntity
    {
        public BaseElement TypeElement { get; set; }
    }

    public class ModeDeclaration : NamedEntity { }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Port
{
    public class PortElement : NamedEntity
    {
        public BaseElement InterfacePart { get; set; }
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour
{
    public enum DataFilterKind
    {
        DataCurrent, DataOlderEnough, DataReceived, DataReceivedAfterEvent, DataUpdated, DataUpdatedAfterEvent,
        ObserverForEventInDV, ObserverForUpdatedDataInDV, DataUpdatedInDV, DataUpdatedInDVAfterEvent,
        ObserverForEventInEvDV, ObserverForUpdatedDataInEvDV, Unknown
    }

    public class DataFilter : NamedEntity
    {
        private DataFilterKind filterKind;

        public DataFilterKind FilterKind
        {
            get => filterKind;
            set => Set(ref filterKind, value, "FilterKind");
        }
    }

    /// <summary>A runnable's event; a disabled mode is kept as a child that names port, part and mode.</summary>
    public class RteEvent : ImportedElement
    {
        public void AddNewDisabledMode(PortElement port, ModeDeclarationGroupPart part, ModeDeclaration mode) =>
            new DisabledMode { Name = mode.Name, Port = port, Part = part, Mode = mode }.TrySetOwner(this);
    }

    public class DisabledMode : NamedEntity
    {
        public PortElement Port { get; set; }
        public ModeDeclarationGroupPart Part { get; set; }
        public ModeDeclaration Mode { get; set; }
    }

    public class ExclusiveArea : ImportedElement { }
    public class PerInstanceMemory : ImportedElement { }
}

/*
 * Migrates a loaded project's elements in the element pool to a newer model. MigrateProject first
 * queries each listed element type for elements with filled plain import data. It moves a long
 * name, and for units a display name, out of that raw text into real properties. It then rewrites
 * data filter kinds and turns migration custom string attributes on RTE events and scalings into
 * disabled modes and unit links. Finally it gives zero-width opaque data types a bit count and
 * moves stray scalings under their variable. Tags are found by plain string search, not an XML
 * parser, and each extracted element is cut out of the stored text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Entities.Communication;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EcuConfigurations.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.CustomAttributes;
using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.SoftwareSystems;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.Implementation;
using torneTec.SystemDesk.Entities.SoftwareSystems.Interface;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour;
using torneTec.SystemDesk.Entities.SoftwareSystems.Port;
using torneTec.SystemDesk.Entities.SoftwareSystems.SoftwareComponent;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using torneTec.SystemDesk.Entities.Systems;
using torneTec.SystemDesk.Entities.Topology;

namespace torneTec.SystemDesk.Components.Internal.Migration
{
  internal static class SwaMigrationHelper
  {
    /// <summary>
    /// Entry point for the whole migration. The plain-import conversion runs first, so units still
    /// get their display name before MigrateUnits may delete them.
    /// </summary>
    internal static void MigrateProject()
    {
      // One query object is reused for every call; the type argument narrows each run to one
      // element type, so only the listed types are converted.
      var iStorePlainImportDataQuery = PredefinedOQLQueries.GetElementsWithFilledPlainImportData;

      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(AbstractSignalValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ISignalToIPduMappingValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(MultiplexedPartValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(IPduTiming)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(TriggeringValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(EcuConfigurationContainer)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(EcuConfiguration)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ModuleConfiguration)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(LibraryElement)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(PartElement)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(Unit)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(CodeDescriptor)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(CompilerDescription)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ApplicationError)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ExclusiveArea)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(PerInstanceMemory)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(SoftwareSystemToolDescription)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ArrayConstantValuePortion)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ComplexConstantValuePortion)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(ConstantValueBase)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(XSoftwareSystemFile)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(FibexElement)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(SystemValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(CommunicationConnectorValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(CommunicationControllerValue)));
      ConvertPlainImportData(BaseElement.Pool.RunOQLQuery(iStorePlainImportDataQuery, typeof(PhysicalChannelValue)));

      // These steps run after the raw-text conversion, so MigrateOpaqueDataTypes sees plain import
      // data that has already lost its long-name and display-name elements.
      MigrateDataFilters();
      MigrateDependentModes();
      MigrateUnits();
      MigrateOpaqueDataTypes();
      CleanupScalings();
    }

    /// <summary>
    /// Looks for variable values whose scaling is owned neither by the variable itself nor by its
    /// data type. Each such scaling is reparented to the variable, and the whole former owner
    /// element is deleted.
    /// </summary>
    internal static void CleanupScalings()
    {
      foreach (var v in BaseElement.Pool.GetObjects<VariableValue>(true))
      {
        if (v.CheckGetScaling() && v.Scaling != null && v.Scaling.Owner != v && v.Scaling.Owner != v.DataType)
        {
          // The old owner is captured here because, after TrySetOwner, v.Scaling.Owner refers to
          // v.
          var oldOwner = v.Scaling.Owner;
          v.Scaling.TrySetOwner(v);
          oldOwner.Delete();
        }
      }
    }

    internal static void MigrateOpaqueDataTypes()
    {
      foreach (var dataType in BaseElement.Pool.GetObjects<DataType>(true))
      {
        // Only opaque types with no width are touched. The width is read from the NUMBER-OF-BITS
        // element in the raw import text, and a result of 0 is raised to 1. For example, a parsed
        // "16" gives 16, while a parsed "0" ends as 1.
        if (dataType.BaseType == BaseTypeEnum.Opaque && dataType.NumberOfBits == 0)
        {
          var dataTypeBits = TryExtractNumberOfBits(dataType);
          if (dataTypeBits == 0)
            dataType.NumberOfBits = 1;
          else
            dataType.NumberOfBits = dataTypeBits;
        }
      }

      // Data type values have no extraction step, so a zero-width opaque value always ends with
      // exactly 1 bit.
      foreach (var dataTypeValue in BaseElement.Pool.GetObjects<DataTypeValue>(true))
      {
        if (dataTypeValue.BaseType == BaseTypeEnum.Opaque && dataTypeValue.NumberOfBits == 0)
          dataTypeValue.NumberOfBits = 1;
      }
    }

    /// <summary>
    /// Returns 1 when there is no raw text, no tag, or text that does not parse as an unsigned
    /// integer. It returns 0 only when the tag holds "0". Reading the tag also strips it from
    /// PlainImportData.
    /// </summary>
    private static uint TryExtractNumberOfBits(IStorePlainImportData data)
    {
      if (string.IsNullOrEmpty(data.PlainImportData))
        return 1;

      string dataTypeBitsString = ExtractAndStrip(data, "NUMBER-OF-BITS");

      uint result;
      if (uint.TryParse(dataTypeBitsString, out result))
        return result;
      return 1;
    }

    /// <summary>
    /// Both overloads look for the same migration attribute. Plain scaling elements go through the
    /// library-folder path, and scaling values go through the direct TrySetUnit path.
    /// </summary>
    private static void MigrateUnits()
    {
      foreach (var scaling in BaseElement.Pool.GetObjects<ScalingElement>(true)) 
        MigrateUnit(scaling);
      foreach (var value in BaseElement.Pool.GetObjects<ScalingValue>(true))
        MigrateUnit(value);
    }

    /// <summary>
    /// Skips values without custom string attributes and values whose LibraryLinkStatus is None.
    /// Only the first attribute with the migration name is handled.
    /// </summary>
    private static void MigrateUnit(ScalingValue scaling)
    {
      if (scaling.CustomStringAttributes == null ||
          scaling.LibraryLinkStatus == LibraryLinkStatusEnum.None)
        return;

      var unitStringAttribute = scaling.CustomStringAttributes.FirstOrDefault(item => item.Name == "Migration_30478e1fbaec4b22a79873874daecca8");
      if (unitStringAttribute == null)
        return;

      // The attribute is removed before the GUID is checked, so an unparsable value or an unknown
      // unit still consumes it.
      scaling.RemoveCustomStringAttribute(unitStringAttribute);
      Guid unitGuid;
      if (Guid.TryParse(unitStringAttribute.AttributeValue, out unitGuid))
      {
        var unit = BaseElement.Pool.GetObject<Unit>(unitGuid, true);
        if (unit != null)
        {
          // The value is pointed at the unit found by GUID, and that unit is deleted right after.
          scaling.TrySetUnit(unit);
          unit.Delete();
        }
      }
    }

    /// <summary>
    /// The scaling's owner must be a LibraryFolder, because the cast below throws otherwise. The
    /// unit found by GUID is placed into, or matched against, that folder.
    /// </summary>
    private static void MigrateUnit(ScalingElement scaling)
    {
      if(scaling.CustomStringAttributes == null)
        return;

      var unitStringAttribute = scaling.CustomStringAttributes.FirstOrDefault(item => item.Name == "Migration_30478e1fbaec4b22a79873874daecca8");

      if (unitStringAttribute == null)
        return;

      scaling.RemoveCustomStringAttribute(unitStringAttribute);
      if (Guid.TryParse(unitStringAttribute.AttributeValue, out var unitGuid))
      {
        var migratedUnit = BaseElement.Pool.GetObject<Unit>(unitGuid, true);
        if (migratedUnit != null)
          scaling.Unit = TryAddUnitToLibrary(migratedUnit, (LibraryFolder) scaling.Owner);
      }
    }

    /// <summary>
    /// Reuses a unit of the same name that also passes UnitsAreEqual, deleting the migrated one and
    /// returning the existing one. Otherwise the migrated unit gets a name that
    /// Namespace.CreateNewDefaultName builds for the folder, it is added, and it is returned. A
    /// same-named unit with different fields therefore leads to a second unit under another name.
    /// </summary>
    private static Unit TryAddUnitToLibrary(Unit unit, LibraryFolder libraryFolder)
    {
      var existingUnit = libraryFolder.Units.FirstOrDefault(item => item.Name == unit.Name);
      if (existingUnit != null && UnitsAreEqual(existingUnit, unit))
      {
        unit.Delete();
        return existingUnit;
      }

      unit.Name = Namespace.CreateNewDefaultName(libraryFolder, unit.Name, unit.Name);
      libraryFolder.AddUnit(unit);
      return unit;
    }

    /// <summary>
    /// Treats two units as equal only when name, description and all listed dimension, gradient and
    /// offset fields match. The string comparisons are culture-invariant.
    /// </summary>
    private static bool UnitsAreEqual(Unit existing, Unit unit)
    {
      return String.Equals(existing.Name, unit.Name, StringComparison.InvariantCulture) &&
             String.Equals(existing.Description, unit.Description, StringComparison.InvariantCulture) &&
             existing.Ampere == unit.Ampere &&
             existing.Candela == unit.Candela &&
             existing.Gradient == unit.Gradient &&
             existing.Kelvin == unit.Kelvin &&
             existing.Kilogram == unit.Kilogram &&
             existing.Meter == unit.Meter &&
             existing.Mole == unit.Mole &&
             existing.Offset == unit.Offset &&
             existing.Second == unit.Second;
    }

    private static void MigrateDependentModes()
    {
      foreach (var rteEvent in BaseElement.Pool.GetObjects<RteEvent>(true))
      {
        MigrateDependentModes(rteEvent);
      }
    }

    /// <summary>
    /// Each migration attribute holds the GUID of a mode declaration. The event's owner's owner
    /// must be a SoftwareComponentType, because the cast throws otherwise. Each match is added as a
    /// disabled mode. Attributes with a bad GUID, or with no match, are only removed.
    /// </summary>
    private static void MigrateDependentModes(RteEvent rteEvent)
    {
      if (rteEvent.CustomStringAttributes == null)
        return;

      var stringAttributes = rteEvent.CustomStringAttributes.Where(item => item.Name == "Migration_30478e1fbaec4b22a79873874daecca8");

      foreach (var stringAttribute in stringAttributes)
      {
        rteEvent.RemoveCustomStringAttribute(stringAttribute);
        Guid dependentModeGuid;
        if (!Guid.TryParse(stringAttribute.AttributeValue, out dependentModeGuid))
          continue;
        PortElement port;
        ModeDeclarationGroupPart part;
        ModeDeclaration mode;
        if (TryGetElementsForModeDeclaration((SoftwareComponentType)rteEvent.Owner.Owner, dependentModeGuid, out port, out part, out mode))
          rteEvent.AddNewDisabledMode(port, part, mode);
      }
    }

    /// <summary>
    /// Searches only provided mode-switch ports of the component, through each mode declaration
    /// group part and its declarations. The first declaration whose Id equals the GUID wins. On
    /// failure all three out values are null.
    /// </summary>
    private static bool TryGetElementsForModeDeclaration(SoftwareComponentType swc, Guid dependentModeGuid, out PortElement port, out ModeDeclarationGroupPart part, out ModeDeclaration mode)
    {
      foreach (var portElement in swc.Ports)
      {
        var modeSwitchPart = portElement.InterfacePart as ModeSwitchInterfacePart;
        if (modeSwitchPart != null && modeSwitchPart.InterfaceMode == InterfaceClass.Provided)
        {
          foreach (var modeDeclarationGroupPart in ((ModeSwitchInterfaceType)modeSwitchPart.TypeElement).ModeDeclarationGroupInterfaceElements)
          {
            foreach (var modeDeclaration in ((ModeDeclarationGroupType)modeDeclarationGroupPart.TypeElement).ModeDeclarations)
            {
              if (modeDeclaration.Id == dependentModeGuid)
              {
                port = portElement;
                part = modeDeclarationGroupPart;
                mode = modeDeclaration;
                return true;
              }
            }
          }
        }
      }

      port = null;
      part = null;
      mode = null;
      return false;
    }

    private static void MigrateDataFilters()
    {
      foreach (var dataFilter in BaseElement.Pool.GetObjects<DataFilter>(true))
      {
        MigrateDataFilter(dataFilter);
      }
    }

    /// <summary>
    /// Four kinds keep their value, and four are renamed to their DV or EvDV counterparts. Any
    /// other kind causes the filter itself to be deleted.
    /// </summary>
    private static void MigrateDataFilter(DataFilter dataFilter)
    {
      switch (dataFilter.FilterKind)
      {
        case DataFilterKind.DataCurrent:
        case DataFilterKind.DataOlderEnough:
        case DataFilterKind.DataReceived:
        case DataFilterKind.DataReceivedAfterEvent:
          // These filter types are unchanged.
          break;
        case DataFilterKind.DataUpdated:
          dataFilter.FilterKind = DataFilterKind.DataUpdatedInDV;
          break;
        case DataFilterKind.DataUpdatedAfterEvent:
          dataFilter.FilterKind = DataFilterKind.DataUpdatedInDVAfterEvent;
          break;
        case DataFilterKind.ObserverForEventInDV:
          dataFilter.FilterKind = DataFilterKind.ObserverForEventInEvDV;
          break;
        case DataFilterKind.ObserverForUpdatedDataInDV:
          dataFilter.FilterKind = DataFilterKind.ObserverForUpdatedDataInEvDV;
          break;
        default:
          // There is no sane way to migrate the remaining filter types.
          dataFilter.Delete();
          break;
      }
    }

    /// <summary>
    /// Every item in the query result must implement IStorePlainImportData, because the foreach
    /// cast throws otherwise.
    /// </summary>
    private static void ConvertPlainImportData(ICollection iCollection)
    {
      foreach (IStorePlainImportData storePlainImportData in iCollection)
      {
        ConvertPlainImportData(storePlainImportData);
      }
    }

    /// <summary>
    /// Elements that are not NamedEntity are skipped. The extracted text fills LongName or
    /// DisplayName only when those are empty. The tag is stripped from the raw text either way, so
    /// an existing name wins and the imported one is discarded.
    /// </summary>
    internal static void ConvertPlainImportData(IStorePlainImportData iStorePlainImportData)
    {
      var namedEntity = iStorePlainImportData as NamedEntity;

      if (namedEntity == null)
        return;

      var owner = namedEntity.Owner;

      //avoid copy of entity
      namedEntity.TrySetOwner(null);

      //long name
      string longName = ExtractAndStripLongName(iStorePlainImportData);
      if (String.IsNullOrEmpty(namedEntity.LongName))
        namedEntity.LongName = longName;

      //reset owner
      namedEntity.TrySetOwner(owner);

      //display name for units
      var unit = iStorePlainImportData as Unit;
      if (unit != null)
      {
        string displayName = ExtractAndStrip(unit, "DISPLAY-NAME");
        if (String.IsNullOrEmpty(unit.DisplayName))
          unit.DisplayName = displayName;
      }

    }

    /// <summary>
    /// Returns the text between the first opening tag and the first closing tag, and cuts both tags
    /// and their content out of PlainImportData. With elementName LONG-NAME (9 chars) in
    /// "&lt;X&gt;&lt;LONG-NAME&gt;ab&lt;/LONG-NAME&gt;&lt;/X&gt;", startIndex is 3 and endIndex is
    /// 16. The substring starts at 3+11 and is 16-3-11=2 long, giving "ab". The Remove count is
    /// 16-3+9+3=25, leaving "&lt;X&gt;&lt;/X&gt;".
    /// </summary>
    private static string ExtractAndStrip(IStorePlainImportData iStorePlainImportData, string elementName)
    {
      if (string.IsNullOrEmpty(iStorePlainImportData.PlainImportData))
        return null;

      int startIndex = iStorePlainImportData.PlainImportData.IndexOf("<" + elementName + ">", StringComparison.InvariantCulture);
      
      // An opening tag at index 0 fails the check, so the method returns null and leaves the text
      // unchanged.
      if (startIndex > 0)
      {
        int endIndex = iStorePlainImportData.PlainImportData.IndexOf("</" + elementName + ">", StringComparison.InvariantCulture);

        if (endIndex > 0)
        {
          string result = iStorePlainImportData.PlainImportData.Substring(startIndex + elementName.Length + 2, endIndex - startIndex - (elementName.Length + 2));
          // clean up:
          iStorePlainImportData.PlainImportData = iStorePlainImportData.PlainImportData.Remove(startIndex, endIndex - startIndex + elementName.Length + 3);

          //clean up for empty tag
          if (iStorePlainImportData.PlainImportData.Length == 5)
            iStorePlainImportData.PlainImportData = null;

          return result;
        }
      }
      return null;
    }

    /// <summary>
    /// Extracts the LONG-NAME element, then takes only the first language entry inside it. Null is
    /// returned when there is no raw text or nothing is found.
    /// </summary>
    internal static string ExtractAndStripLongName(IStorePlainImportData iStorePlainImportData)
    {
      if (string.IsNullOrEmpty(iStorePlainImportData.PlainImportData))
        return null;

      string longName = ExtractAndStrip(iStorePlainImportData, "LONG-NAME");

      return string.IsNullOrEmpty(longName) ? null : ExtractAndLongName(longName);
    }

    /// <summary>
    /// Takes the text after the first '&gt;' up to the next "&lt;/L-4". For example, &lt;L-4
    /// L="EN"&gt;Speed&lt;/L-4&gt; gives "Speed". With no '&gt;' the search starts at 0, and with
    /// no closing tag or empty text it returns null.
    /// </summary>
    private static string ExtractAndLongName(string longName)
    {
      int startIndex = longName.IndexOf('>') + 1;
      int endIndex = longName.IndexOf("</L-4", startIndex);
      if (startIndex < endIndex)
      {
        return longName.Substring(startIndex, endIndex - startIndex);
      }

      return null;
    }
  }
}

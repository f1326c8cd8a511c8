namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using torneTec.SystemDesk.Core;
  using torneTec.SystemDesk.Entities.Communication;
  using torneTec.SystemDesk.Entities.EcuConfigurations;
  using torneTec.SystemDesk.Entities.EntityFoundation.Core;
  using torneTec.SystemDesk.Entities.EntityFoundation.CustomAttributes;
  using torneTec.SystemDesk.Entities.Projects;
  using torneTec.SystemDesk.Entities.SoftwareSystems.SoftwareComponent;
  using torneTec.SystemDesk.Entities.Systems;
  using torneTec.SystemDesk.Entities.Systems.ConnectionAnalysis;
  using torneTec.SystemDesk.Entities.Topology;

  /// <summary>
  /// A helper methods for migrating projects.
  /// </summary>
  internal static class MigrationHelper
  {
    #region massaging: remove temporarily bad mappings, and fix some others
    /// <summary>
    /// Migrate Systems.
    /// </summary>
    /// <param name="activeProject">
    /// The active project.
    /// </param>
    internal static void MigrateSystems(Project activeProject)
    {
      // Order matters: connection analysis runs first, then bad mappings are removed, and the
      // group index reset runs on whatever mappings are left.
      if (activeProject.MigrateProject)
      {
        foreach (SystemValue system in activeProject.SystemValues)
        {
          MigrateCompositionSignalMappings(system);
          RemoveSignalMappingsWithUnmappedReceivers(system);
          InitializeGroupMappingIndexes(system);
        }
      }
    }

    /// <summary>
    /// Removes bad signal mappings. Some bad mappings were created without using an provider overload method.
    /// Attention: We do not conver the settings of the bad mapping to a new mapping, because the settings may be
    /// illegal anyway.
    /// </summary>
    /// <param name="system">
    /// The system to prcoess.
    /// </param>
    private static void RemoveSignalMappingsWithUnmappedReceivers(SystemValue system)
    {
      // Deletes mappings while iterating over SignalMappings. This relies on Delete not changing
      // that collection during enumeration.
      foreach (SenderReceiverToSignalMappingValue srMap in system.SignalMappings)
      {
        if (srMap.Connection != null && !srMap.Connection.IsDeleted && srMap.Connection.OutputInterfaceElements != null)
        {
          foreach (IInterfaceElementValue outIe in srMap.Connection.OutputInterfaceElements.AliveTargets)
          {
            if (outIe != null && outIe.Owner != null && outIe.Owner.Owner != null)
            {
              // Assumes the owner three levels above an output interface element is always a
              // software component, and the cast throws otherwise. Only two of those levels are
              // checked for null.
              SoftwareComponentValue swcValue = (SoftwareComponentValue)outIe.Owner.Owner.Owner;
              if (swcValue.Ecu == null)
              {
                // bad mapping is deleted.
                srMap.Delete();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Initialize the group mapping indexes.
    /// </summary>
    /// <param name="system">
    /// The system.
    /// </param>
    private static void InitializeGroupMappingIndexes(SystemValue system)
    {
      foreach (SenderReceiverToSignalMappingValue srMap in system.SignalMappings)
      {
        if (srMap is SenderReceiverToSignalGroupMappingValue)
        {
          SystemSignalGroupValue signal = srMap.GetSignalAs<SystemSignalGroupValue>();

          // attention: we unmap it and map it again. we might better set some internal index without
          // really mapping to the signal. 
          srMap.TrySetSignal((AbstractSignalValue)null);
          srMap.TrySetSignal(signal);
        }
      }
    }

    /// <summary>
    /// Migrates composition specific signal mappings. This method outsources the 
    /// low-level portion of the signal mapping migration.
    /// </summary>
    /// <param name="system">
    /// The system.
    /// </param>
    private static void MigrateCompositionSignalMappings(SystemValue system)
    {
      // The static flag changes how every analysis behaves while it is set. If AnalyzeSystem
      // throws, the flag is not reset.
      ConnectionAnalyzer.compareToFull = true;
      ConnectionAnalyzer.AnalyzeSystem(system, ConnectionAnalyzer.AnalysisType.SmartFull);
      ConnectionAnalyzer.compareToFull = false;
    }
    #endregion

    #region  Migrate TransferFlag, which is currently a custom attribute, into a proper fixed property
    /// <summary>
    /// Migrate the ISignalToIPduMapping for a project.
    /// </summary>
    /// <param name="activeProject">
    /// The active project.
    /// </param>
    internal static void MigrateISignalToIPduMappings(Project activeProject)
    {
      foreach (SystemValue system in activeProject.SystemValues)
      {
        if (system.NetworkCommunication != null)
        {
          MigrateISignalToIPduMappings(system.NetworkCommunication);
        }
      }
    }

    /// <summary>
    /// Migrates the ISignalToIPduMappings in a CommunicationFolder.
    /// </summary>
    /// <param name="folder">
    /// The folder.
    /// </param>
    internal static void MigrateISignalToIPduMappings(CommunicationFolderValue folder)
    {
      foreach (SignalIPduValue ipdu in folder.SignalIPdus)
      {
        var transferProperties = GetTransferProperties(ipdu.SignalToPduMappings);
        // PDUs whose mappings carry no non-empty TransferProperty attribute are left unchanged,
        // and their existing TransferProperty values are kept.
        if (transferProperties.Any())
        {
          // first: assign the default values
          foreach (ISignalToIPduMappingValue mapping in ipdu.SignalToPduMappings)
          {
            // Once a PDU has any such attribute, every mapping in it is reset to Undefined.
            // Mappings without the attribute therefore lose their current value.
            mapping.TransferProperty = TransferPropertyType.Undefined;
            StringAttribute value;
            if (transferProperties.TryGetValue(mapping, out value))
            {
              mapping.TransferProperty = ConvertTransferProperty(value);
            }
          }

          // second: remove all custom attributes, because they are no longer supported
          foreach (var pair in transferProperties)
          {
            pair.Key.RemoveCustomStringAttribute(pair.Value);
          }
        }
      }

      foreach (NmPduValue nmPdu in folder.NmPdus)
      {
        var transferProperties = GetTransferProperties(nmPdu.SignalToPduMappings);
        if (transferProperties.Any())
        {
          // first: assign the default values
          foreach (ISignalToIPduMappingValue mapping in nmPdu.SignalToPduMappings)
          {
            mapping.TransferProperty = TransferPropertyType.Undefined;
            StringAttribute value;
            if (transferProperties.TryGetValue(mapping, out value))
            {
              mapping.TransferProperty = ConvertTransferProperty(value);
            }
          }

          // second: remove all custom attributes, because they are no longer supported
          foreach (var pair in transferProperties)
          {
            pair.Key.RemoveCustomStringAttribute(pair.Value);
          }
        }
      }

      foreach (CommunicationFolderValue childFolder in folder.ContainingFolders)
      {
        MigrateISignalToIPduMappings(childFolder);
      }
    }

    /// <summary>
    /// Gets the transfer properties for a collection of mappings.
    /// </summary>
    /// <param name="mappings">
    /// The mappings to analyze.
    /// </param>
    /// <returns>
    /// A dictionary of mappings to their corresponding custom attributes.
    /// </returns>
    private static Dictionary<ISignalToIPduMappingValue, StringAttribute> GetTransferProperties(IEnumerable<ISignalToIPduMappingValue> mappings)
    {
      var result = new Dictionary<ISignalToIPduMappingValue, StringAttribute>();
      StringAttribute attr;
      foreach (ISignalToIPduMappingValue mapping in mappings)
      {
        if (mapping.CustomStringAttributes != null)
        {
          attr = mapping.CustomStringAttributes.FirstOrDefault(
            (StringAttribute attribute) =>
            {
              return "TransferProperty".Equals(attribute.Name, StringComparison.InvariantCulture);
            });
          // Empty attribute values are never added, so they stay on the mapping and are not
          // removed later.
          if (attr != null && !string.IsNullOrEmpty(attr.StringAttributeValue))
          {
            // Only the first attribute named TransferProperty is collected and removed. Duplicates
            // stay in place.
            result.Add(mapping, attr);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Convert the transfer property from the datatype from the old custom attributes into the new 
    /// value type, defaulting to Undefined.
    /// </summary>
    /// <param name="transferPropertyValueString">
    /// The transfer property value string.
    /// </param>
    /// <returns>
    /// The converted property
    /// </returns>
    private static TransferPropertyType ConvertTransferProperty(StringAttribute transferPropertyValueString)
    {
      // Matching ignores case. Three spellings map to TriggeredWithoutRepetition, and any unknown
      // text becomes Undefined.
      switch (transferPropertyValueString.StringAttributeValue.ToLowerInvariant())
      {
        case "triggered":
          return TransferPropertyType.Triggered;
        case "pending":
          return TransferPropertyType.Pending;
        case "triggeredonchange":
          return TransferPropertyType.TriggeredWithoutRepetition;
        case "triggeredonchangewithoutrepetition":
          return TransferPropertyType.TriggeredWithoutRepetition;
        case "triggeredwithoutrepetition":
          return TransferPropertyType.TriggeredWithoutRepetition;
      }

      return TransferPropertyType.Undefined;
    }
    #endregion

    #region set dependency files
    /// <summary>
    /// Sets the ecu configuration dependency file.
    /// Migrate the dependency file to Bswplugin's dependency file.
    /// </summary>
    /// <param name="activeProject">
    /// The active project.
    /// </param>
    internal static void SetEcuConfigurationDependencyFile(Project activeProject)
    {
      foreach (SystemValue system in activeProject.SystemValues)
      {
        foreach (EcuInstanceValue ecu in system.HardwareTopology.Ecus)
        {
          foreach (EcuConfiguration ecuConfig in ecu.EcuConfigurations)
          {
            // Only empty filenames are filled in, so paths the user has already set are kept.
            if (string.IsNullOrEmpty(ecuConfig.DependencyDescriptionFilename))
            {
              ecuConfig.DependencyDescriptionFilename =
                EnvironmentManager.ApplicationRoot + "\\BswPlugins\\torneTec.xdep";
            }
          }
        }
      }
    }
    #endregion
  }
}

using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
  /// <summary>
  /// Collects migration entries per migrated device, keyed by the device that was current when each
  /// entry was added.
  /// </summary>
  public class InfoManager
  {
    public InfoManager()
    {
      DeviceInfos = new Dictionary<Device, DeviceInfoEntry>();
    }

    /// <summary>
    /// Must be set before any Add call; every entry is filed under whichever device is current at
    /// that moment.
    /// </summary>
    public Device CurrentMigrationTarget { get; set; }
    public Dictionary<Device, DeviceInfoEntry> DeviceInfos { get; private set; }

    /// <summary>
    /// Throws when no target is set. Creates the device bucket on first use, so a device with no
    /// entries never appears in DeviceInfos.
    /// </summary>
    private void AddEntryForIdentifiable(Identifiable identifiable, InfoEntry infoEntry)
    {
      if (null == CurrentMigrationTarget)
      {
        throw new MigrationException("Migration target device not set");
      }
      if (!DeviceInfos.ContainsKey(CurrentMigrationTarget))
      {
        DeviceInfos[CurrentMigrationTarget] = new DeviceInfoEntry(CurrentMigrationTarget);
      }
      DeviceInfos[CurrentMigrationTarget].AddEntryForIdentifiable(identifiable, infoEntry);
    }

    /// <summary>
    /// Adds an Error info to the given identifiable
    /// </summary>
    /// <param name="identifiable">The identifiable to add the info.</param>
    /// <param name="textId">The text id for the info.</param>
    /// <param name="sourceIdentifiable">The objecct that was modified by this error (for logging purpose only).</param>
    public void AddError(Identifiable identifiable, string textId, Identifiable sourceIdentifiable = null)
    {
      AddEntryForIdentifiable(identifiable, new InfoEntry(MigrationInformationType.Error, textId, sourceIdentifiable));
    }

    /// <summary>
    /// Adds an Info to the given identifiable
    /// </summary>
    /// <param name="identifiable">The identifiable to add the info.</param>
    /// <param name="textId">The text id for the info.</param>
    /// <param name="sourceIdentifiable">The objecct that was modified by this info (for logging purpose only).</param>
    /// <param name="involvedObjects">The optional objects that are involved in the info definition</param>
    public void AddInfo(Identifiable identifiable, string textId, Identifiable sourceIdentifiable = null, string[] involvedObjects = null)
    {
      AddEntryForIdentifiable(identifiable, new InfoEntry(MigrationInformationType.Info, textId, sourceIdentifiable, involvedObjects));
    }

    /// <summary>
    /// Adds a logging change to the given identifiable
    /// </summary>
    /// <param name="identifiable">The identifiable to add the info.</param>
    /// <param name="sourceIdentifiable">The objecct that was modified by this logging (for logging purpose only).</param>
    public void AddLogging(Identifiable identifiable, Identifiable sourceIdentifiable)
    {
      // Logging entries carry an empty text id; they feed the migrated-modules list of the log and
      // are left out of InfoEntriesForIdentifiable.
      AddEntryForIdentifiable(identifiable, new InfoEntry(MigrationInformationType.Logging, string.Empty, sourceIdentifiable));
    }

    /// <summary>
    /// Adds an warning to the given identifiable
    /// </summary>
    /// <param name="identifiable">The identifiable to add the info.</param>
    /// <param name="textId">The text id for the info.</param>
    /// <param name="sourceIdentifiable">The objecct that was modified by this info (for logging purpose only).</param>
    public void AddWarning(Identifiable identifiable, string textId, Identifiable sourceIdentifiable = null)
    {
      AddEntryForIdentifiable(identifiable, new InfoEntry(MigrationInformationType.Warning, textId, sourceIdentifiable));
    }

    /// <summary>
    /// Gets the info entries for migrated device and identifiable.
    /// </summary>
    /// <param name="migratedDevice">The migrated device.</param>
    /// <param name="identifiable">The identifiable.</param>
    public IEnumerable<InfoEntry> InfoEntriesForIdentifiable(Device migratedDevice, Identifiable identifiable)
    {
      if (null == migratedDevice)
      {
        throw new MigrationException("Migrated device not specified");
      }
      // The Where is deferred, so entries added later to the same list show up when the result is
      // enumerated.
      return DeviceInfos.ContainsKey(migratedDevice) && DeviceInfos[migratedDevice].Infos.ContainsKey(identifiable)
        ? DeviceInfos[migratedDevice].Infos[identifiable].Where(entry => entry.Level != MigrationInformationType.Logging)
        : Enumerable.Empty<InfoEntry>();
    }

    public void Reset()
    {
      DeviceInfos.Clear();
    }

    /// <summary>
    /// Every item must be a Device, or Cast throws. Devices without entries are skipped.
    /// </summary>
    public void ResetForDevices(IEnumerable<Identifiable> identifiables)
    {
      foreach (var device in identifiables.Cast<Device>())
      {
        if (DeviceInfos.ContainsKey(device))
        {
          DeviceInfos.Remove(device);
        }
      }
    }
  }
}

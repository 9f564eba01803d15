/*
 * Renders the entries held by a shared InfoManager into a plain-text migration log encoded as
 * UTF-16. The log opens with the tool version, the current time, the source project name and the
 * number of devices that have entries. Each device then gets a bordered header, a section of
 * Logging entries shown as "source ==> target" pairs, and a section of the remaining entries with
 * localized texts. The same rendering goes to a file path, a caller's stream or a new memory
 * stream, and entries are read when writing happens, so later additions are not included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Reflection;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
  public class MigrationProtocol
  {
    private readonly InfoManager _infoManager;
    private readonly ISolutionGraph _sourceSolutionGraph;
    private readonly ITextAppComponent _textAppComponent;

    public MigrationProtocol(InfoManager infoManager, ISolutionGraph sourceSolutionGraph, ITextAppComponent textAppComponent)
    {
      _infoManager = infoManager;
      _textAppComponent = textAppComponent;
      _sourceSolutionGraph = sourceSolutionGraph;
    }

    #region private logging helpers for text creation

    /// <summary>
    /// Only Device and Article have a text form, and any other Identifiable type throws a
    /// MigrationException, so a new source type that reaches the log needs a branch here. A null
    /// source yields an empty string.
    /// </summary>
    private static string IdentifiableAsText(Identifiable source)
    {
      if (source == null)
      {
        return string.Empty;
      }
      var sourceInfo = string.Empty;
      if (source is Device)
      {
        sourceInfo = InfoTextForDevice((Device)source);
      }
      else if (source is Article)
      {
        sourceInfo = InfoTextForArticle((Article)source);
      }
      else
      {
        throw new MigrationException("Type of Identifiable not yet handled");
      }
      return sourceInfo;
    }

    private static string InfoTextForArticle(Article source)
    {
      // An article without a name shows its type in square brackets instead of its name in
      // parentheses, giving "Mlfb [Type]" rather than "Mlfb (Name)".
      return string.IsNullOrEmpty(source.Name) ? 
        string.Format("{0} [{1}]", source.Mlfb, source.Type) : 
        string.Format("{0} ({1})", source.Mlfb, source.Name);
    }

    private static string InfoTextForDevice(Device source)
    {
      // The format places argument 1 first, so the type id leads: a device named Line1 of type T
      // gives "T: 'Line1'".
      return string.Format("{1}: '{0}'", source.Name, source.DeviceTypeId);
    }

    #endregion

    public void MigrationInfosToLogFile(StreamWriter writer)
    {
      writer.WriteLine("TIA Selection Tool - Migrator (v{0})", AssemblyHelper.GetEntryAssembly().GetName().Version);
      writer.WriteLine(DateTime.Now);
      writer.WriteLine("--------------------------------------------------------------------------------");

      writer.WriteLine("{0}: {1}", _textAppComponent.GetText("MB.PM.Project"), _sourceSolutionGraph.GetSolution().Name);
      writer.WriteLine("{0}: {1}", _textAppComponent.GetText("Migration.Migrations"), _infoManager.DeviceInfos.Count);
      WriteSeparatorBlanks(writer);
      foreach (var deviceInformation in _infoManager.DeviceInfos)
      {
        WriteMigratedDeviceSectionHeader(writer, deviceInformation.Key);

        WriteLoggingInfosForDevice(writer, deviceInformation.Value.Infos);
        WriteMigrationInfosForDevice(writer, deviceInformation);
      }
      WriteSeparatorBlanks(writer);
    }

    public void WriteFile(string path)
    {
      // FileMode.Create replaces any existing file. The stream opened here is closed when the
      // StreamWriter in the other overload is disposed.
      var writer = File.Open(path, FileMode.Create);
      WriteFile(writer);
    }

    public void WriteFile(Stream stream)
    {
      // Disposing the StreamWriter also closes the stream passed in, so the caller cannot keep
      // using it afterwards.
      using (var writer = new StreamWriter(stream, Encoding.Unicode))
      {
        MigrationInfosToLogFile(writer);
      }
    }

    public struct Texts
    {
      public const string TopicBorder = "================================================================================";
      public const string Separator = "--------------------------------------------------------------------------------";
      public const string RightArrow = "==>";
    }

    private static void WriteHeader(StreamWriter writer, string headerText)
    {
      writer.WriteLine(Texts.TopicBorder);
      writer.WriteLine(headerText);
      writer.WriteLine(Texts.TopicBorder);
      writer.WriteLine();
    }

    private void WriteLoggingInfosForDevice(StreamWriter writer, Dictionary<Identifiable, List<InfoEntry>> infos)
    {
      writer.WriteLine();
      writer.WriteLine("{0}:", _textAppComponent.GetText("Migration.MigratedModules"));
      writer.WriteLine();
      foreach (var info in infos)
      {
        WriteLoggingInfoToLogFile(writer, info.Key, info.Value);
      }
    }

    private void WriteLoggingInfoToLogFile(StreamWriter writer, Identifiable key, IEnumerable<InfoEntry> infoEntries)
    {
      foreach (var infoEntry in infoEntries.Where(entry => entry.Level == MigrationInformationType.Logging))
      {
        // Logging entries without a source are dropped, since there is nothing to show to the left
        // of the arrow.
        if (infoEntry.SourceIdentifiable == null) continue;
        writer.WriteLine("  {0}  {1}  {2}", IdentifiableAsText(infoEntry.SourceIdentifiable), Texts.RightArrow, IdentifiableAsText(key));
        writer.WriteLine();
      }
    }

    private void WriteMigratedDeviceSectionHeader(StreamWriter writer, Device device)
    {
      writer.WriteLine(Texts.TopicBorder);
      var headerText = string.Format("{0} {1}", _textAppComponent.GetText("Migration.MigratedGeneratedDevice"), InfoTextForDevice(device));
      writer.WriteLine(headerText);
      writer.WriteLine(Texts.TopicBorder);
    }

    private void WriteMigrationInfosForDevice(StreamWriter writer, System.Collections.Generic.KeyValuePair<Device, DeviceInfoEntry> deviceInfoEntry)
    {
      writer.WriteLine();
      writer.WriteLine("{0}:", _textAppComponent.GetText("Migration.WarningsAndErrors"));
      writer.WriteLine();
      foreach (var info in deviceInfoEntry.Value.Infos)
      {
        WriteMigrationInfosToLogFile(writer, deviceInfoEntry.Key, info.Value);
      }
    }

    private void WriteMigrationInfosToLogFile(StreamWriter writer, Device device, IEnumerable<InfoEntry> infoEntries)
    {
      // When an entry has no InvolvedObjects, the device name and type id, in that order, become
      // the format arguments of its localized text.
      var devices = new[] { device.Name, device.DeviceTypeId }.Cast<object>().ToArray();
      // Each entry produces one line naming its source, or the device when it has none, then a
      // line with the level's enum name and the text, followed by two empty lines.
      infoEntries.Where(entry => entry.Level != MigrationInformationType.Logging).ToList().ForEach(
        infoEntry => writer.WriteLine("  {0} {1}{2}  {3}:  {4}{2}{2}", _textAppComponent.GetText("Migration.WhileMigrating"), infoEntry.SourceIdentifiable == null ? InfoTextForDevice(device) : IdentifiableAsText(infoEntry.SourceIdentifiable), writer.NewLine, infoEntry.Level,
        MigrationTextIdHelper.LocalizedFormattedText(new Cyravex.SelectionTool.Business.Rules.TextId(infoEntry.TextId, Cyravex.SelectionTool.Business.Rules.TextId.TextTypes.None), infoEntry.InvolvedObjects ?? devices, _textAppComponent)));
    }

    private static void WriteSeparatorBlanks(StreamWriter writer)
    {
      writer.WriteLine(Texts.Separator);
      writer.WriteLine();
      writer.WriteLine();
    }

    public Stream WriteStream()
    {
      var outStream = new MemoryStream();
      using (var ms = new MemoryStream())
      {
        using (var sw = new StreamWriter(ms, Encoding.Unicode))
        {
          MigrationInfosToLogFile(sw);
          // The flush pushes the writer's buffered text into ms before WriteTo copies it. The copy
          // into outStream keeps the result usable after ms is closed along with sw.
          sw.Flush();
          ms.WriteTo(outStream);
          ms.Flush();
        }
      }
      return outStream;
    }
  }
}

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
  /// <summary>
  /// Migration mappings of devices to their successors, read from the migration XML.
  /// </summary>
  public interface IDeviceMigrationService : IMigrationService
  {
  }
}

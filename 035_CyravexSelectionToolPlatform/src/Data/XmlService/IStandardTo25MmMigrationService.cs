namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
  /// <summary>
  /// Migration mappings from standard articles to their 25 mm variants, read from their own XML.
  /// </summary>
  public interface IStandardTo25MmMigrationService : IMigrationService
  {
  }
}

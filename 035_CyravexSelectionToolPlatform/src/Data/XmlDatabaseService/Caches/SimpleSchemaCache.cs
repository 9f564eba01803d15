namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Globalization;

  using Base.Services.Resources;


  /// <summary>
  /// A simple cache holding the contents of one XML schema.
  /// </summary>
  /// <typeparam name="TContainer">The element type specified in the schema.</typeparam>
  /// <seealso cref="Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches.XmlDatabaseServiceCache{TContainer}" />
  internal class SimpleSchemaCache<TContainer> : XmlDatabaseServiceCache<TContainer>
  {
    /// <summary>
    /// Holds the interned schema name, which selects the file that the base loader reads.
    /// </summary>
    private readonly string _schemaName;

    public SimpleSchemaCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService, string schemaName) : base(cultureInfo, xmlResourceService)
    {
      // InternOrNull allows a null schema name through, so a missing name only fails later, when
      // the content is loaded.
      _schemaName = schemaName.InternOrNull();
    }

    #region Overrides of XmlDatabaseServiceCache<TContainer>

    /// <summary>
    /// Returns the deserialized schema root as it is, with no interning and no indexing.
    /// </summary>
    protected override TContainer GetContent()
    {
      return LoadXmlSchemaFile<TContainer>(_schemaName);
    }

    #endregion
  }
}

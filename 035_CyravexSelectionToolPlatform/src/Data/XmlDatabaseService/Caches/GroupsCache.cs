namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Schemas;

  using GroupsCacheType = System.Collections.Generic.Dictionary<string, System.Collections.Generic.ISet<string>>;

  /// <summary>
  /// Provides access to the cache for groups from Groups.xml file.
  /// </summary>
  internal class GroupsCache : XmlDatabaseServiceCache<GroupsCacheType>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="GroupsCache"/> class.
    /// </summary>
    /// <param name="cultureInfo">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public GroupsCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
      : base(cultureInfo, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// The members of the <see cref="GroupsGroup"/> objects by group name.
    /// </returns>
    protected override GroupsCacheType GetContent()
    {
      // Reads the "Groups" schema file, one group and member pair per row.
      var groups = this.LoadXmlSchemaFile<Groups>("Groups");

      var cache = new GroupsCacheType();

      foreach (var group in groups.Group)
      {
        var groupName = GetInterned(group.GroupName);
        var groupMember = GetInterned(group.GroupMember);

        // The first row for a group creates its set, and later rows for the same group add to that
        // set.
        if (!cache.ContainsKey(groupName))
        {
          cache.Add(groupName, new HashSet<string>());
        }

        // A HashSet removes members that are listed twice for the same group. The order of members
        // is not kept.
        cache[groupName].Add(groupMember);
      }

      return cache;
    }
    #endregion
  }
}

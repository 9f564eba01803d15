/*
 * Inverts the "Groups" schema file, whose rows each pair a group name with one member, into a map
 * from every member to the set of group names that list it.
 */
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;
using System.Collections.Generic;
using System.Globalization;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class GroupsOfMemberCache : XmlDatabaseServiceCache<Dictionary<string, ISet<string>>>
    {
        public GroupsOfMemberCache(
            CultureInfo cultureInfo,
            IXmlResourceService xmlResourceService)
            : base(cultureInfo, xmlResourceService)
        { }

        protected override Dictionary<string, ISet<string>> GetContent()
        {
            var groups = LoadXmlSchemaFile<Groups>("Groups");

            var result = new Dictionary<string, ISet<string>>();
            foreach (var group in groups.Group)
            {
                var member = GetInterned(group.GroupMember);
                var groupName = GetInterned(group.GroupName);
                // The set is created on a member's first row. For example, rows (A,G1), (A,G2),
                // (B,G1) and (A,G1) yield A -> {G1, G2} and B -> {G1}, because the repeated pair
                // collapses in the HashSet.
                if (!result.ContainsKey(member))
                {
                    result.Add(member, new HashSet<string>());
                }
                result[member].Add(groupName);
            }
            return result;
        }
    }
}

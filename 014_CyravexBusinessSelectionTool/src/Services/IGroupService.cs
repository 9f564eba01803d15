/*
 * Answers membership queries in both directions: the members of a group and the groups of a
 * member. The params overloads take any number of names, including none.
 */
using System.Collections.Generic;

// ReSharper disable CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IGroupService
    {
        IEnumerable<string> GetGroupMembers(string groupName);

        IEnumerable<string> GetGroupNames(string groupMember);

        IEnumerable<string> GetIntersectGroupNames(params string[] groupMember);

        IEnumerable<string> GetIntersectGroupMembers(params string[] groupNames);

        IEnumerable<string> GetUnionGroupMembers(params string[] groupNames);

        bool IsMemberOfGroup(string groupMember, string groupName);
    }
}

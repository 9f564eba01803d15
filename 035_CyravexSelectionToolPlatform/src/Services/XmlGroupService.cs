/*
 * Answers group questions, such as which names a member belongs to or which members a group has,
 * by passing the single lookups to the product database service. The multi-argument methods build
 * on those lookups and combine their results as intersections or unions. A missing database
 * service is logged as an error and gives null. An empty or null argument list also gives null,
 * not an empty result.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;

namespace Cyravex.SelectionTool.Platform.Services
{
    public class XmlGroupService : IGroupService
    {
        private readonly IProductDatabaseService _databaseService;
        private readonly INonPersistentProductService _nonPersistentProductService;
        private readonly ILogger _logger;

        public XmlGroupService(IProductDatabaseService databaseService, INonPersistentProductService nonPersistentProductService, ILogger logger)
        {
            _databaseService = databaseService;
            _nonPersistentProductService = nonPersistentProductService;
            _logger = logger;
        }

        public IEnumerable<string> GetGroupMembers(string groupName)
        {
            return _databaseService.GetGroupMembers(groupName);
        }

        public IEnumerable<string> GetGroupNames(string groupMember)
        {
            if (string.IsNullOrEmpty(groupMember))
            {
                // An empty member is rejected here. An empty string inside the array given to
                // GetIntersectGroupNames therefore throws, rather than returning null.
                throw new XmlGroupServiceException("group member is null or empty.");
            }
            return _databaseService.GetGroupNames(groupMember).ToList();
        }

        public IEnumerable<string> GetIntersectGroupNames(params string[] groupMember)
        {
            if (_databaseService == null)
            {
                _logger.Error(new XmlGroupServiceException("database service is not set"), this);
                return null;
            }

            if (groupMember == null || !groupMember.Any())
            {
                return null;
            }

            // Each pass keeps only the names shared with the next member. For example, if a is in
            // {G1,G2} and b is in {G2,G3}, the result is {G2}. Intersect also removes duplicates.
            var result = new List<string>(GetGroupNames(groupMember[0]));
            for (var i = 1; i < groupMember.Length; i++)
            {
                // Once nothing is shared the result cannot grow again, so the remaining lookups
                // are skipped.
                if (!result.Any())
                {
                    break;
                }

                result = result.Intersect(GetGroupNames(groupMember[i])).ToList();
            }
            return result;
        }

        public IEnumerable<string> GetIntersectGroupMembers(params string[] groupNames)
        {
            if (_databaseService == null)
            {
                _logger.Error(new XmlGroupServiceException("database service is not set"), this);
                return null;
            }

            if (groupNames == null || !groupNames.Any())
            {
                return null;
            }

            // This works like the name intersection, applied to groups instead: only members found
            // in every listed group remain.
            var result = new List<string>(GetGroupMembers(groupNames[0]));
            for (var i = 1; i < groupNames.Length; i++)
            {
                if (!result.Any())
                {
                    break;
                }

                result = result.Intersect(GetGroupMembers(groupNames[i])).ToList();
            }
            return result;
        }

        public IEnumerable<string> GetUnionGroupMembers(params string[] groupNames)
        {
            if (_databaseService == null)
            {
                _logger.Error(new XmlGroupServiceException("database service is not set"), this);
                return null;
            }

            if (groupNames == null || !groupNames.Any())
            {
                return null;
            }

            // Union removes duplicates, so {x,y} joined with {y,z} gives {x,y,z}. With a single
            // group name the first list is returned as the database gave it. There is no early
            // exit, because a union can only grow.
            var result = new List<string>(GetGroupMembers(groupNames[0]));
            for (var i = 1; i < groupNames.Length; i++)
            {
                result = result.Union(GetGroupMembers(groupNames[i])).ToList();
            }

            return result;
        }

        public bool IsMemberOfGroup(string groupMember, string groupName)
        {
            return _databaseService.IsMemberOfGroup(groupMember, groupName);
        }
    }
}

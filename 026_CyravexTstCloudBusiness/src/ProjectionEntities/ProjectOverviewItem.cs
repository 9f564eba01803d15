/*
 * Flat row for a project overview. It holds the project's fields with IsShared and IsCollaborative
 * flags beside them and has no navigation properties.
 */
#region

using System;

#endregion

namespace Cyravex.TstCloud.Business.ProjectionEntities
{
    public class ProjectOverviewItem
    {
        public bool IsShared { get; set; }
        public string AccountId { get; set; }
        public bool IsCollaborative { get; set; }
        public string FolderId { get; set; }
        public string Id { get; set; }
        public DateTime LastModifyDate { get; set; }
        public int ProjectCount { get; set; }
        public int DeviceCount { get; set; }
        public string ProjectName { get; set; }
        public string UsedBySessionId { get; set; }
    }
}

using static Cyravex.TstCloud.Business.Web.Models.Enums;
using Cyravex.TstCloud.Business.Web.Models;

namespace Cyravex.SelectionTool.Platform.CloudNotification.Models
{
    /// <summary>
    /// Push about a cloud project between two users: asking for its release, telling that it was
    /// released, or asking who holds its lock.
    /// </summary>
    public class CloudProjectPush : Push
    {
        public CloudProjectActionType ActionType { get; set; }

        /// <summary>
        /// The project the push is about (its id and name).
        /// </summary>
        public WebBusinessObject BusinessObject { get; set; }
    }
}

/*
 * Announces the removal of one or more racks through the article-removal base and recovers them as
 * Rack values by cast or by type filter.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class RackRemovedMessage : ArticleRemovedMessage
    {
        public RackRemovedMessage(object sender, Rack rack) : base(sender, rack)
        {
        }

        public RackRemovedMessage(object sender, IEnumerable<Rack> racks) : base(sender, racks)
        {
        }

        /// <summary>
        /// Null unless Article is a Rack.
        /// </summary>
        public Rack Rack => Article as Rack;
        public IEnumerable<Rack> Racks => Identifiables.OfType<Rack>();
    }
}

/*
 * Defines creation and selection messages for racks. The created message reads its single rack
 * from the inherited Article, while the selected message reads the first identifiable.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class RackCreatedMessage : ArticleCreatedMessage
    {
        public RackCreatedMessage(object sender, Rack rack) : base(sender, rack) {}
        public RackCreatedMessage(object sender, IEnumerable<Rack> racks) : base(sender, racks) {}

        public Rack Rack { get { return Article as Rack; } }
        public IEnumerable<Rack> Racks { get { return Identifiables.OfType<Rack>(); } }
    }

    public class RackSelectedMessage : ArticleSelectedMessage
    {
        /// <summary>
        /// Wraps the single rack in a list and chains to the sequence constructor, so both
        /// overloads reach the base the same way.
        /// </summary>
        public RackSelectedMessage(object sender, Rack rack) : this(sender, new List<Rack> { rack }) { }
        public RackSelectedMessage(object sender, IEnumerable<Rack> racks) : base(sender, racks) {}

        /// <summary>
        /// First throws when an empty sequence was passed; the as-cast gives null for a non-Rack
        /// entry.
        /// </summary>
        public Rack Rack { get { return Identifiables.First() as Rack; } }

        public IEnumerable<Rack> Racks { get { return Identifiables.OfType<Rack>(); } }
    }
}

using System;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    /// <summary>
    /// One relation read from a device family XML: its key/value properties (Item1), its relation
    /// type (Item2) and the id of the text that describes it.
    /// </summary>
    public class RelationPropertyTuple : Tuple<IList<KeyValuePair<string, object>>, string>
    {
        public RelationPropertyTuple(IList<KeyValuePair<string, object>> properties, string relationType)
            : base(properties, relationType)
        {
        }

        public string TextId { get; set; }
    }
}

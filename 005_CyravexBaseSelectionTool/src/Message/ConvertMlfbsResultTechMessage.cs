/*
 * Reports the result of an Mlfbs conversion as the dictionary of invalid relations, exposed
 * read-only as key/value pairs. A null dictionary marks an aborted conversion, which
 * IsConverterAbort reports. An empty dictionary does not count as an abort.
 */
using Cyravex.Messaging;
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Message
{
    public class ConvertMlfbsResultTechMessage : Cyravex.Messaging.Message
    {
        public ConvertMlfbsResultTechMessage(object sender, Dictionary<string, object> invalidMlfbsRelations)
            : base(sender)
        {
            InvalidMlfbsRelations = invalidMlfbsRelations;
        }

        public IEnumerable<KeyValuePair<string, object>> InvalidMlfbsRelations { get; private set; }

        public bool IsConverterAbort
        {
            get { return InvalidMlfbsRelations == null; }
        }
    }
}

/*
 * Reports items modified while correcting a rule constraint violation as object pairs; the
 * sequence reference is stored as given and can be replaced through the public setter.
 */
using System.Collections.Generic;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class RuleConstraintViolationCorretedMessage : Message
    {
        public RuleConstraintViolationCorretedMessage(object sender, IEnumerable<KeyValuePair<object, object>> modifiedItems) : base(sender)
        {
            ModifiedItems = modifiedItems;
        }

        public IEnumerable<KeyValuePair<object, object>> ModifiedItems { get; set; }
    }
}

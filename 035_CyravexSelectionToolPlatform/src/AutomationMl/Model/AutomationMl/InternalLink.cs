/*
 * Internal link whose two partner references are each split at the colon into an id part and a
 * type part. Each getter splits the reference again and needs exactly two parts: "abc:Port" gives
 * id "abc" and type "Port", while a value with no colon, or with two colons, gives null for both.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    internal class InternalLink : SystemUnitClassTypeInternalLink, IInternalLink
    {
        private const char IdSeparator = ':';

        public string SourceId
        {
            get
            {
                // Side A supplies the source pair; side B supplies the target pair.
                var parts = RefPartnerSideA.Split(IdSeparator);
                return parts.Length == 2
                    ? parts.First()
                    : null;
            }
        }

        public string SourceType
        {
            get
            {
                var parts = RefPartnerSideA.Split(IdSeparator);
                return parts.Length == 2
                    ? parts[1]
                    : null;
            }
        }

        public string TargetId
        {
            get
            {
                var parts = RefPartnerSideB.Split(IdSeparator);
                return parts.Length == 2
                    ? parts.First()
                    : null;
            }
        }

        public string TargetType
        {
            get
            {
                var parts = RefPartnerSideB.Split(IdSeparator);
                return parts.Length == 2
                    ? parts[1]
                    : null;
            }
        }
    }
}

/*
 * Loads the SlotAssignments XML data and builds a lookup from RackInfoID to ModuleMlfb strings. It
 * does not hand all rows to AddToCache at once. Instead, each assignment is wrapped in a one-item
 * list holding its ModuleMlfb and added under its own RackInfoID.
 */
using System.Collections.Generic;
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class SlotAssignmentsByIdCache : XmlDatabaseServiceCache<Dictionary<int, IList<string>>>
    {
        public SlotAssignmentsByIdCache(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<int, IList<string>> GetContent()
        {
            var slotAssignments = LoadXmlSchemaFile<SlotAssignments>("SlotAssignments");
            Dictionary<int, IList<string>> dictionary = new Dictionary<int, IList<string>>();

            foreach (SlotAssignmentsSlotAssignment assignment in slotAssignments.SlotAssignment)
            {
                // The key selector ignores its argument and returns the RackInfoID of the current
                // assignment. Each foreach iteration has its own assignment variable, so the
                // lambda captures that iteration's row.
                AddToCache(dictionary, new List<string> {GetInterned(assignment.ModuleMlfb)}, exp => assignment.RackInfoID);
            }
            return dictionary;
        }
    }
}

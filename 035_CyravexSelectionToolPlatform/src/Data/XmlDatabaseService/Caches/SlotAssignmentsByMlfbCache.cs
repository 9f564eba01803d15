/*
 * Builds a lookup from each slot assignment's ModuleMlfb value to the RackInfoID values of every
 * assignment that carries it. The data is read once from SlotAssignments.xml and then held by the
 * thread-safe base cache.
 */
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    /// <summary>
    /// Is used for chaching the slot assignments by mlfb.
    /// The mlfb is used as key.
    /// </summary>
    internal class SlotAssignmentsByMlfbCache : XmlDatabaseServiceCache<Dictionary<string, IList<int>>>
    {
        #region Construction

        public SlotAssignmentsByMlfbCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
            : base(cultureInfo, xmlResourceService) { }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Example: entries ("X", 4) and ("X", 9) give cache["X"] = [4, 9]. Duplicate IDs are kept
        /// and stay in file order.
        /// </summary>
        protected override Dictionary<string, IList<int>> GetContent()
        {
            var slotAssignments = LoadXmlSchemaFile<Schemas.SlotAssignments>("SlotAssignments");
            var cache = new Dictionary<string, IList<int>>();

            foreach (var slotAssignment in slotAssignments.SlotAssignment)
            {
                var assignment = slotAssignment;

                // Each call adds a one-element list. The key selector ignores its argument and
                // uses the entry's interned ModuleMlfb, which makes string.Intern throw
                // ArgumentNullException for an entry without one.
                AddToCache(cache, new List<int> {assignment.RackInfoID}, p => GetInterned(assignment.ModuleMlfb));
            }

            return cache;
        }

        #endregion Methods
    }
}

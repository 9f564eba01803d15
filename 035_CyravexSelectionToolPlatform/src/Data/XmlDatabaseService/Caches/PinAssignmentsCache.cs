/*
 * Loads the PinAssignments XML data and builds a lookup from the Mlfb string to the pin assignment
 * rows carrying it. GetContent passes all five string fields of each row through GetInterned
 * before AddToCache files the rows under their key.
 */
using System.Collections.Generic;
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class PinAssignmentsCache : XmlDatabaseServiceCache<Dictionary<string, IList<PinAssignmentsPinAssignment>>>
    {
        public PinAssignmentsCache(System.Globalization.CultureInfo cultureInfo, IXmlResourceService xmlResourceService) : base(cultureInfo, xmlResourceService)
        {
        }

        protected override Dictionary<string, IList<PinAssignmentsPinAssignment>> GetContent()
        {
            var properties = LoadXmlSchemaFile<PinAssignments>("PinAssignments");
            Dictionary<string, IList<PinAssignmentsPinAssignment>> dictionary = new Dictionary<string, IList<PinAssignmentsPinAssignment>>();

            properties.PinAssignment.ForEach(InternalizeString);
            // Mlfb was already replaced by InternalizeString in the step before, so this
            // GetInterned call works on that replaced value. The key therefore comes from the same
            // GetInterned path as the stored field.
            AddToCache(dictionary, properties.PinAssignment, p => GetInterned(p.Mlfb));
            return dictionary;
        }

        private static void InternalizeString(PinAssignmentsPinAssignment pinAssignment)
        {
            pinAssignment.Mapping = GetInterned(pinAssignment.Mapping);
            pinAssignment.MappingValue = GetInterned(pinAssignment.MappingValue);
            pinAssignment.Mlfb = GetInterned(pinAssignment.Mlfb);
            pinAssignment.TablePosition = GetInterned(pinAssignment.TablePosition);
            pinAssignment.TablePositionText = GetInterned(pinAssignment.TablePositionText);
        }
    }
}

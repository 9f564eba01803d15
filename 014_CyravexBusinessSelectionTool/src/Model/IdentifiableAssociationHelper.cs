/*
 * Treats a self-loop association on a device, whose source and target are both the device itself,
 * as that device's selection extension, and lets callers find or create one. It also copies the
 * entries whose keys start with "GraphPath{" out of an association's property bag. It writes such
 * pairs back as well, turning values read from a graph file into concrete scalar-type
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
    public class IdentifiableAssociationHelper
    {
        public static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathProperties(
            IdentifiableAssociation association)
        {
            var result = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();

            // A null association yields an empty list rather than an exception.
            if (association == null)
            {
                return result;
            }

            foreach (var property in association.Properties.Where(p => p.Key.StartsWith("GraphPath{")))
            {
                result.Add(
                    new KeyValuePair<string, IScalarTypeDictionary<string, object>>(
                        property.Key,
                        property.Value as IScalarTypeDictionary<string, object>));
            }

            return result;
        }

        public static IdentifiableAssociation GetOrCreateSelectionExtension(ISolutionGraph solutionGraph, Device device)
        {
            // Reuses the extension already registered for the device when one exists, so repeated
            // calls share a single association.
            IdentifiableAssociation selectionExtension = DeviceHelper.GetDeviceExtension(solutionGraph, device);

            if (null != selectionExtension)
            {
                return selectionExtension;
            }

            // The device is both source and target, which is exactly what IsSelectionExtension
            // checks for.
            selectionExtension = SolutionFactory.CreateIdentifiableAssociation(device, device);
            DeviceHelper.AddDeviceExtension(solutionGraph, device, selectionExtension);

            return selectionExtension;
        }

        public static IdentifiableAssociation GetSelectionExtension(ISolutionGraph solutionGraph, Identifiable identifiable)
        {
            // Returns null when none of the outgoing associations is a self-loop.
            return solutionGraph.GetOutgoingAssociations(identifiable)
                .FirstOrDefault(association => IsSelectionExtension(identifiable, association));
        }

        public static bool IsSelectionExtension(IBusinessObject businessObject, IdentifiableAssociation edge)
        {
            // Casting to object forces a reference comparison, so only the very same instance
            // counts, regardless of any overloaded equality.
            return (object)edge.Source == businessObject && (object)edge.Target == businessObject;
        }

        public static void SetGraphPathProperties(
            IdentifiableAssociation association,
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues)
        {
            foreach (var value in graphPathValues)
            {
                // Each value must be non-null, since GetType is called on it.
                var canonicType = value.Value.GetType();

                if (canonicType.ImplementsGenericInterface(typeof(IScalarTypeDictionary<,>)))
                {
                    // If value is IScalarTypeDictionary, make up a conrete IScalarTypeDictionary<,>.
                    // This is necessary, because the value has been read from a graph file that does not know collections.
                    association.SetProperty(
                        value.Key,
                        value.Value.ToScalarTypeDictionary(),
                        true);
                }
                else if (canonicType.ImplementsGenericInterface(typeof(IScalarTypeList<>)))
                {
                    // If value is IScalarTypeList, make up a conrete IScalarTypeList<>
                    // This is necessary, because the value has been read from a graph file that does not know collections.
                    association.SetProperty(
                        value.Key,
                        value.Value.ToScalarTypeList(),
                        true);
                }
                else
                {
                    association.SetProperty(value.Key, value.Value, true);
                }
            }
        }
    }
}

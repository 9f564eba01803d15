/*
 * Holds one delivery element and a string-to-string table of its debug properties. Dump logs them
 * as an indented block headed by the element's name and type.
 */
using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Logging;

namespace Cyravex.Business.ProductDefinition.Debugging
{
    public class DeliveryElementDebugInfo
    {
        public DeliveryElementDebugInfo(DeliveryElement deliveryElement)
        {
            DeliveryElement = deliveryElement;

            Properties = new Dictionary<string, string>();
        }

        public DeliveryElement DeliveryElement { get; private set; }
        
        public Dictionary<string, string> Properties { get; private set; }

        public void AddPropertyWithValue(string propertyKey, string value)
        {
            // Assigns through the indexer, so adding an existing key replaces its value rather
            // than throwing. The option builders rely on this when a type-specific field reuses a
            // common key such as Description.
            Properties[propertyKey] = value;
        }

        public void Dump(ILogger logger)
        {
            logger.Info($" + DeliveryElementDebugInfo <{DeliveryElement.Name}>", this);
            logger.Info("\t - Type: " + DeliveryElement.Type, this);
            logger.Info("\t + Properties:", this);

            foreach (var pair in Properties)
            {
                logger.Info($"\t\t {pair.Key}: {pair.Value}", this);
            }
        }
    }
}

/*
 * Defines two print value objects: a description/value pair and a titled group of such pairs. A
 * group starts with an empty list, and AddPrintObject appends a new pair to it. PrintHelper fills
 * Title and the pairs, while IdentifiableText stays null unless set.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Printing.ValueObjects
{
    public class DevicePropertiesObject
    {
        public DevicePropertiesObject(string description, string value)
        {
            Description = description;
            Value = value;
        }

        public string Description { get; set; }
        public string Value { get; set; }
    }

    public class DevicePropertiesPrintObject
    {
        public string IdentifiableText { get; set; }
        public IList<DevicePropertiesObject> DevicePropertiesObjects { get; set; } = new List<DevicePropertiesObject>();
        public string Title { get; set; }

        public void AddPrintObject(string description, string value)
        {
            DevicePropertiesObjects.Add(new DevicePropertiesObject(description, value));
        }
        
    }
}

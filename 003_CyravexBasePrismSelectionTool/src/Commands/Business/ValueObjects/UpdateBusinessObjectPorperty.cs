/*
 * Describes one property update: the business object, the property key and the new value. All
 * three are set by the constructor, remain settable later, and appear in the debugger display.
 */
using System.Diagnostics;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    [DebuggerDisplay("BusinessObject={BusinessObject}, Key={PropertyKey}, Value={PropertyValue}")]
    public class UpdateBusinessObjectPorperty
    {
        public UpdateBusinessObjectPorperty(IIdentifiable<string> businessObject, string key, object value)
        {
            BusinessObject = businessObject;
            PropertyKey = key;
            PropertyValue = value;
        }
        public IIdentifiable<string> BusinessObject { get; set; }
        public string PropertyKey { get; set; }
        public object PropertyValue { get; set; }
    }
}

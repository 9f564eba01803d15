using System;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    /// <summary>
    /// Base of all navigation nodes. Type holds the concrete class name and Sort gives the display
    /// order.
    /// </summary>
    public class NavigationElement : XNode
    {
        protected NavigationElement(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected NavigationElement(string typeName, int sort)
        {
            Type = typeName;

            Sort = sort;
        }

        [Persistent]
        public NavigationItemLocations Location { get; set; }

        [Persistent] public int Sort { get; private set; }

        public override object Clone()
        {
            var clone = new NavigationElement(Type, Sort);

            CopyPropertiesTo(clone);

            return clone;
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Base data is written first so the loop below can skip names already stored.
            // SerializationInfo.AddValue throws on a duplicate name.
            base.GetObjectData(info, context);

            foreach (var kvp in GetProperties(true, BindingFlags.Instance | BindingFlags.Public))
            {
                bool serialized = false;

                // Linear scan, so the cost grows with properties times entries already stored.
                foreach (var item in info)
                {
                    if (item.Name == kvp.Key)
                    {
                        serialized = true;
                        break;
                    }
                }

                if (serialized == false)
                    info.AddValue(kvp.Key, kvp.Value);
            }
        }
    }
}

/*
 * Base class of the navigation nodes. It stores a type name and a Sort value, copies a node
 * through reflection and serializes its public properties. Clone rebuilds a subclass from its
 * public constructor, whose parameters must match its properties by name. Serialization adds only
 * the properties the base XNode didn't already write.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    public class NavigationElement : XNode
    {
        /// <summary>
        /// The deserialization path, which passes straight to XNode.
        /// </summary>
        protected NavigationElement(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected NavigationElement(string typeName, int sort)
        {
            // Subclasses pass their class name, such as "AppModule". This is the value the graph
            // factory later reads from the "Type" property.
            Type = typeName;

            Sort = sort;
        }

        [Persistent]
        public NavigationItemLocations Location { get; set; }

        [Persistent] public int Sort { get; private set; }

        public override object Clone()
        {
            NavigationElement clone;

            if (GetType() == typeof(NavigationElement))
            {
                clone = new NavigationElement(Type, Sort);
            }
            else
            {
                // Subclasses are rebuilt through their public constructor, each parameter taken from
                // the property of the same name (moduleId from ModuleId), so the clone keeps its type.
                var constructor = GetType().GetConstructors().First();
                // Each subclass shown has one public constructor, so First() has only one choice.
                // A parameter with no same-named public property makes GetProperty return null,
                // and the GetValue call then throws. For AppNavigation the argument list is empty.
                var arguments = constructor.GetParameters()
                    .Select(parameter => GetType()
                        .GetProperty(parameter.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase)
                        .GetValue(this, null))
                    .ToArray();

                clone = (NavigationElement)constructor.Invoke(arguments);
            }

            // Values the constructor already gave the clone are not set again: the private setter
            // of Sort can't be reached through a subclass.
            foreach (var property in GetProperties())
            {
                if (null != GetType().GetProperty(property.Key) && Equals(clone.GetProperty(property.Key), property.Value))
                {
                    continue;
                }

                // Reached for keys without a matching CLR property and for values that differ from
                // the clone's, such as a Location set after construction.
                clone.SetProperty(property.Key, property.Value);
            }

            return clone;
        }

        /// <summary>
        /// Unlike NavigationAssociation, this calls GetProperties with true and public instance
        /// flags. Names the base already wrote are skipped, because AddValue throws on a repeated
        /// name.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            foreach (var kvp in GetProperties(true, BindingFlags.Instance | BindingFlags.Public))
            {
                bool serialized = false;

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

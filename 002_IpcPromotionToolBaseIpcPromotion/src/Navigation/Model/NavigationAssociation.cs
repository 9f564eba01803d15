/*
 * The edge type that links navigation nodes, stamped with the type name "NavigationAssociation" so
 * the graph factory can recreate it.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.FrameworkExtension.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    [Serializable]
    [DebuggerDisplay("Type={Type}, Source(Id={Source.Id}, Type={Source.Type}), Target(Id={Target.Id}, Type={Target.Type})")]
    public class NavigationAssociation : XEdge
    {
        public NavigationAssociation()
        {
            Type = typeof(NavigationAssociation).Name;
        }

        /// <summary>
        /// After the base writes its entries, each property from GetProperties is added unless an
        /// entry with that name already exists, because SerializationInfo.AddValue throws on a
        /// duplicate name.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            foreach (var kvp in GetProperties())
            {
                bool serialized = false;

                // A linear scan over the entries written so far.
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

/*
 * A named product-family node, typed "DeviceFamily", that also carries a catalog position; for
 * .NET serialization it writes CatalogPosition after the base state and reads it back in the
 * protected constructor.
 */
using System;
using System.Runtime.Serialization;
using Cyravex.Business.Model;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    public class DeviceFamily : Identifiable, IProductFamily
    {
        public string CatalogPosition { get; set; }

        public DeviceFamily(string familyName)
        {
            Name = familyName;
            Type = "DeviceFamily";
        }

        /// <summary>
        /// Serialization constructor; the base class restores its own state, CatalogPosition is restored here.
        /// </summary>
        protected DeviceFamily(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Scanning the entries instead of calling GetString means a stream without this key
            // leaves CatalogPosition null rather than throwing.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "CatalogPosition")
                {
                    CatalogPosition = (string)entry.Value;
                }
            }
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The key must match the one the serialization constructor looks for, or the value is
            // silently lost on round-trip.
            info.AddValue("CatalogPosition", CatalogPosition);
        }
    }
}

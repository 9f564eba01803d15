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
            // The Type string identifies the node kind in the graph, just as other nodes use
            // "Article" or "Module".
            Type = "DeviceFamily";
        }

        /// <summary>
        /// Serialization constructor; all state is restored by the base class.
        /// </summary>
        protected DeviceFamily(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

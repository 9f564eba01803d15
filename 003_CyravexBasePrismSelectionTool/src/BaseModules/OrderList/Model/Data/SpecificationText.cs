/*
 * Data contracts for a specification text exchange. The request holds a language code and a list
 * of devices, each with an MLFB, a name and a quantity. The response holds two URL strings. Each
 * DataMember name equals its property name, so renaming a property does not change the serialized
 * key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Data
{
    [DataContract]
    public class SpecificationTextDevice
    {
        /// <summary>
        /// The constructor is for building requests in code. Deserialization fills the properties
        /// through their setters.
        /// </summary>
        public SpecificationTextDevice (string mlfb, string name, int quantity)
        {
            Mlfb = mlfb;
            Name = name;
            Quantity = quantity;
        }

        [DataMember(Name = "Mlfb")]
        public string Mlfb
        {
            get;
            set;
        }

        [DataMember (Name = "Name")]
        public string Name
        {
            get;
            set;
        }

        [DataMember (Name = "Quantity")]
        public int Quantity
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SpecificationText
    {
        /// <summary>
        /// This has no default, so Devices is null unless assigned or filled from input.
        /// </summary>
        [DataMember (Name = "Devices")]
        public IEnumerable<SpecificationTextDevice> Devices
        {
            get;
            set;
        }

        [DataMember (Name = "LanguageCode")]
        public string LanguageCode
        {
            get;
            set;
        }
    }
    [DataContract]
    public class SpecificationTextResponse
    {
        /// <summary>
        /// The two response URLs are plain strings, with no format check.
        /// </summary>
        [DataMember(Name = "ResolveDevicesUrl")]
        public string ResolveDevicesUrl
        {
            get;
            set;
        }

        [DataMember(Name = "WebsiteUrl")]
        public string WebsiteUrl
        {
            get;
            set;
        }
    }
}

/*
 * Holds commercial order data for one article, keyed by Mlfb. This covers the quantity unit and
 * its localized text, the package unit, the price quantity and the minimum proposed order
 * quantity. The numeric fields stay 0 until they are set.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    [DebuggerDisplay("Mlfb={Mlfb}, QuantityU.={QuantityUnit}, PriceQ.={PriceQuantity}")]
    public class WebCommercialInfo
    {
        public WebCommercialInfo()
        {
        }

        public WebCommercialInfo(string mlfb)
        {
            // An empty string is rejected the same way as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException(nameof(mlfb));
            }

            Mlfb = mlfb;
        }
        
        [DataMember(Name = "localizedQuantityUnit")]
        public string LocalizedQuantityUnit
        {
            get;
            set;
        }

        [DataMember(Name = "minProposedOrderQuantity")]
        public int MinProposedOrderQuantity
        {
            get;
            set;
        }

        /// <summary>
        /// Because the setter is private, Mlfb is filled only by the constructor or by
        /// deserialization; the parameterless constructor leaves it null.
        /// </summary>
        [DataMember(Name = "mlfb")]
        public string Mlfb
        {
            get;
            private set;
        }

        [DataMember(Name = "packageUnit")]
        public int PackageUnit
        {
            get;
            set;
        }

        [DataMember(Name = "priceQuantity")]
        public int PriceQuantity
        {
            get;
            set;
        }

        [DataMember(Name = "quantityUnit")]
        public string QuantityUnit
        {
            get;
            set;
        }
    }
}

/*
 * Defines the two Profinet modes, with and without Profinet, each tied to a text resource id.
 * Instances exist only as the two static fields, because the constructor is private.
 * GetProfinetPair picks one from a flag, GetProfinetList enumerates both in a fixed order, and
 * ToString yields the text id for display.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects
{
    internal class ProfinetPair
    {
        private ProfinetPair(bool hasProfinet, string textId)
        {
            HasProfinet = hasProfinet;
            TextId = textId;
        }

        #region properties

        public bool HasProfinet { get; private set; }
        public string TextId { get; private set; }

        #endregion properties

        #region equality

        /// <summary>
        /// Equality looks only at the HasProfinet flag, so TextId plays no part in comparisons.
        /// </summary>
        protected bool Equals(ProfinetPair other)
        {
            return HasProfinet.Equals(other.HasProfinet);
        }

        #endregion equality

        #region overridden methods

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so subclass instances never compare equal to these
            // pairs.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ProfinetPair)obj);
        }

        #endregion overridden methods

        #region static methods

        public static IEnumerable<ProfinetPair> GetProfinetList()
        {
            yield return ProfinetDcf;
            yield return ProfinetIPcf;
        }

        /// <summary>
        /// A false flag gives the DCF pair and a true flag gives the IPcf pair, so every call
        /// returns one of the two shared instances.
        /// </summary>
        public static ProfinetPair GetProfinetPair(bool hasProfinet)
        {
            if (!hasProfinet)
            {
                return ProfinetDcf;
            }

            return ProfinetIPcf;
        }

        #endregion static methods

        #region overridden methods

        /// <summary>
        /// The hash comes from the flag alone, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HasProfinet.GetHashCode();
        }

        /// <summary>
        /// Returning the text id lets bound controls show the resource key, which a text component
        /// can then localize.
        /// </summary>
        public override string ToString()
        {
            return TextId;
        }

        #endregion overridden methods

        #region readonly values

        public static readonly ProfinetPair ProfinetDcf = new ProfinetPair(false, ProfiNetProfinetDcf);

        public static readonly ProfinetPair ProfinetIPcf = new ProfinetPair(true, ProfiNetProfinetIPcf);

        #endregion readonly values

        #region ProfiNetProfinetDcf

        private const string ProfiNetProfinetDcf = "WlanDistanceCalculator.Properties.ProfinetDCF";

        #endregion ProfiNetProfinetDcf

        #region ProfiNetProfinetIPcf

        private const string ProfiNetProfinetIPcf = "WlanDistanceCalculator.Properties.ProfinetIPcf";

        #endregion ProfiNetProfinetIPcf
    }
}

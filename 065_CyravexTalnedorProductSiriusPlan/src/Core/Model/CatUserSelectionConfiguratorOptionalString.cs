/*
 * Adds a list of catalogue ids to an optional string, kept in the inherited Properties bag under
 * one key and checked on every write.
 */
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model
{
    /// <summary>
    ///     Represents the optional string
    /// </summary>

    class CatUserSelectionConfiguratorOptionalString : UserSelectionConfiguratorOptionalString
    {
        public const string CatIdsPropertyKey = "CatIds";

        public ScalarTypeList<string> CatIds
        {
            get
            {
                if (Properties.ContainsKey(CatIdsPropertyKey))
                {
                    // The `as` cast gives null if the stored object is of another type.
                    return Properties[CatIdsPropertyKey] as ScalarTypeList<string>;
                }

                // A fresh empty list is returned and not stored, so items added to it are lost.
                return new ScalarTypeList<string>();
            }
            set
            {
                if (value == null)
                {
                    throw new UserSelectionConfiguratorException(string.Format("{0} is null.", CatIdsPropertyKey));
                }

                // One null or empty entry rejects the whole list, and nothing is stored.
                if (value.Any(string.IsNullOrEmpty))
                {
                    throw new UserSelectionConfiguratorException(string.Format("A Value in {0} is null or empty.", CatIdsPropertyKey));
                }

                Properties[CatIdsPropertyKey] = value;
            }
        }
    }
}

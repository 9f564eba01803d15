using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories
{
    /// <summary>
    /// Works out accessories that are selected in advance for an MLFB from the current accessory
    /// selections. It covers the types listed in PreSetAccessoryTypes.
    /// </summary>
    public interface IAccessoryCalculator
    {
        #region public properties

        /// <summary>
        /// Gets the pre set accessory types.
        /// </summary>
        /// <value>The pre set accessory types.</value>
        IEnumerable<string> PreSetAccessoryTypes { get; }

        #endregion

        #region public methods

        /// <summary>
        /// Pres the set accessories.
        /// </summary>
        /// <param name="accessoriesSelections">The accessories selections.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <returns></returns>
        IEnumerable<string> PreSetAccessories(IDictionary<string, IEnumerable<string>> accessoriesSelections, string mlfb);

        #endregion
    }
}

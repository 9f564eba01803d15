using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Core
{
    /// <summary>
    /// A selection in the network view: the ids of the selected elements and the ids of the elements
    /// greyed out because they cannot be combined with the selection. A plugin never changes a
    /// selection; it returns a new one.
    /// </summary>
    public class Selection
    {
        public Selection(IEnumerable<string> selected, IEnumerable<string> inactive)
        {
            Selected = new HashSet<string>(selected);
            Inactive = new HashSet<string>(inactive);
        }

        public ISet<string> Selected { get; }

        public ISet<string> Inactive { get; }
    }
}

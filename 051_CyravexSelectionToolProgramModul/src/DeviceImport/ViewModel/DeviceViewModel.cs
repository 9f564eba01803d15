#region using

using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport.ViewModel
{
    /// <summary>
    /// Leaf of the import tree: one device, imported as a whole.
    /// </summary>
    public class DeviceViewModel : BaseViewModel
    {
        public DeviceViewModel(ISolutionGraph solutionGraph, Device device) : base(solutionGraph, device)
        {
        }

        protected override IEnumerable<BaseViewModel> GetChildren()
        {
            return Enumerable.Empty<BaseViewModel>();
        }
    }
}

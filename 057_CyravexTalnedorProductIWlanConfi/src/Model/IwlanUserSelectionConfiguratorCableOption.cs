/*
 * An optional-string option that also carries the names of a predecessor option and a successor
 * option, both public strings left unassigned by its constructor.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model
{
    public class IwlanUserSelectionConfiguratorCableOption : UserSelectionConfiguratorOptionalString
    {
        public IwlanUserSelectionConfiguratorCableOption()
        {
        }
        public string PredecessorOptionName { get; set; }
        public string SuccessorOptionName { get; set; }

        public void SetCableLength()
        {
        }
    }
}

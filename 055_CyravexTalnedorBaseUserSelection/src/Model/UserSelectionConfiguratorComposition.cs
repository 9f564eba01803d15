/*
 * Concrete configurator object that adds nothing to the shared string-backed base.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
	public class UserSelectionConfiguratorComposition : UserSelectionConfiguratorBusinessObject
	{}
}

/*
 * Gives device rules access to the globally registered calculation service locator, resolved on
 * each access.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseDeviceRule : PureBaseDeviceRule
    {
        protected ICalculationServiceLocator CalculationServiceLocator =>
            FactLocator.ResolveGlobal<ICalculationServiceLocator>();
    }
}

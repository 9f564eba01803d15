/*
 * Base class for migration rules. It marks each rule as an Info rule and exposes the shared
 * services and context through properties that look them up in FactLocator's global store on each
 * access.
 */
using System.Globalization;

using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.Business.SelectionTool.Migration.Rules
{
    public abstract class BaseMigrationRule : BaseRule
    {
        protected BaseMigrationRule()
        {
            // Set in the constructor, so every derived rule starts with this type.
            RuleType = "Info";
        }

        protected ICalculationServiceLocator CalculationServiceLocator
        {
            // Nothing is cached here, so each get calls ResolveGlobal again.
            get { return FactLocator.ResolveGlobal<ICalculationServiceLocator>(); }
        }
        protected CultureInfo CurrentCultureInfo
        {
            get { return FactLocator.ResolveGlobal<CultureInfo>(); }
        }
        protected IDeviceFactoryService DeviceFactoryService
        {
            get { return FactLocator.ResolveGlobal<IDeviceFactoryService>(); }
        }
        protected InfoManager MigrationInfoManager
        {
            get { return FactLocator.ResolveGlobal<InfoManager>(); }
        }
        protected ISolutionGraph SourceSolutionGraph
        {
            get { return FactLocator.ResolveGlobal<ISolutionGraph>(); }
        }
    }
}

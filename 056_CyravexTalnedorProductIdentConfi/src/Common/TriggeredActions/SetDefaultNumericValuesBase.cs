/*
 * Gives a count option a default of 1 once its matching article number option has a value. Counts
 * that already have a value are never overwritten.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using Business.SelectionTool.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;

    internal abstract class SetDefaultNumericValuesBase : CommonSystemTriggeredAction
    {
        protected void UpdateCountOption(UserSelectionConfiguratorOptionalValueBase moduleMlfbOption, UserSelectionConfiguratorOptionalInt moduleCountOption)
        {
            // Nothing is set while no article is chosen, so a count never gets a default ahead of
            // its module.
            if (!moduleMlfbOption.HasValue)
            {
                return;
            }

            if (!moduleCountOption.Visible)
            {
                // A hidden count still gets its default, but only for code reader, RFID and
                // handheld systems; for other system types it stays empty.
                if (IdentSystemType == IdentSystemType.CodeReaderSystems ||
                    IdentSystemType == IdentSystemType.RfidSystems ||
                    IdentSystemType == IdentSystemType.HandheldSystems)
                {
                    if (!moduleCountOption.HasValue)
                    {
                        moduleCountOption.Value = 1;
                    }
                }

                return;
            }

            // A visible count defaults to 1 for every system type. For example, choosing a module
            // with an empty count sets it to 1, while a count of 3 is kept.
            if (!moduleCountOption.HasValue)
            {
                moduleCountOption.Value = 1;
            }
        }

        public SetDefaultNumericValuesBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }
    }
}

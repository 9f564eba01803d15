/*
 * A configurator result that adds a settable sequence of overview rows, null until assigned.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
    using System.Collections.Generic;

    using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

    public class PlantConfiguratorResult : ConfiguratorResultBase
    {
        public IEnumerable<OverviewRow> OverviewRows { get; set; }
    }
}

using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Controls;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core
{
    /// <summary>
    /// Option attribute for attenuation options. It serves a text controll with unit
    /// </summary>
    internal class AttenuationOptionAttribute : UserSelectionTextOptionAttribute
    {
        /// <summary>
        /// Construct a option attribut with option name and display type
        /// </summary>
        /// <param name="optionName">option name</param>
        /// <param name="displayType">display type</param>
        public AttenuationOptionAttribute(string optionName, OptionStringDisplayTypes displayType)
            : base(optionName, displayType, false)
        {
        }

        /// <summary>
        /// Creates a text option with unit control configured for attenuation
        /// </summary>
        /// <param name="core">user selection configurator core</param>
        /// <param name="parent">parent composition</param>
        /// <returns>option with control model</returns>
        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent)
        {
            // Displays the text option with the decibel symbol as its unit.
            return new TextOptionWithUnitControlViewModel(core, parent, OptionName, Unit.Decibel.Symbol, DisplayType, NullableDefaultValue);
        }
    }

    /// <summary>
    /// Text option whose control shows the megabit-per-second symbol as its unit.
    /// </summary>
    internal class DataRateOptionAttribute : UserSelectionTextOptionAttribute
    {
        public DataRateOptionAttribute(string optionName, OptionStringDisplayTypes displayType)
            : base(optionName, displayType, false)
        {
        }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent)
        {
            return new TextOptionWithUnitControlViewModel(core, parent, OptionName, Unit.MegaBitPerSecond.Symbol, DisplayType, NullableDefaultValue);
        }
    }

    /// <summary>
    /// Text option whose control shows the metre symbol as its unit.
    /// </summary>
    internal class CableLengthOptionAttribute : UserSelectionTextOptionAttribute
    {
        public CableLengthOptionAttribute(string optionName, OptionStringDisplayTypes displayType)
            : base(optionName, displayType, false)
        {
        }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent)
        {
            return new TextOptionWithUnitControlViewModel(core, parent, OptionName, Unit.Meter.Symbol, DisplayType, NullableDefaultValue);
        }
    }
}

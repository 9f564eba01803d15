using System;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Attributes
{
    /// <summary>
    /// Marks a property as a text option, shown through a TextOptionViewModel; DisplayType chooses
    /// its display.
    /// </summary>
    public class UserSelectionTextOptionAttribute : UserSelectionOptionAttribute
    {
        public UserSelectionTextOptionAttribute(string optionName,
            OptionStringDisplayTypes displayType = OptionStringDisplayTypes.Default, bool isvisible = true,
            bool online = true, bool isConfiguratorOption = true) : base(optionName)
        {
            DisplayType = displayType;
            IsVisible = isvisible;
            Online = online;
            IsConfiguratorOption = isConfiguratorOption;
            NullableDefaultValue = string.Empty;
            MaxLength = Int32.MaxValue;
        }

        public OptionStringDisplayTypes DisplayType { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// False for an option that is only shown and never sent on.
        /// </summary>
        public bool Online { get; set; }

        /// <summary>
        /// False for an option of a row that belongs to its list rather than to the configurator.
        /// </summary>
        public bool IsConfiguratorOption { get; set; }

        public int MaxLength { get; set; }

        public string NullableDefaultValue { get; set; }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition parent)
        {
            return new TextOptionViewModel(core, parent, OptionName, DisplayType, NullableDefaultValue) { MaxLength = MaxLength };
        }
    }
}

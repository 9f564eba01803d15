/*
 * Declares enums used by the configuration wizard service: message kinds for SendMessage and
 * SubscribeMessage, option kinds for IsOptionType, group filters for GetGroups and text kinds for
 * GetLocaleText.
 */
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;
using Cyravex.Collections.Generic;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Messaging;
using Cyravex.Units;

namespace Cyravex.Base.Services
{
    public enum MessageTypes
    {
        GoNextMessage,
        WizardEndingMessage,
        GoToOrderListMessage,
        GoBackConfigurationToCreatingDevice,
        GoBackConfigurationToDeviceSummary,
        WizardEnded,
        ProductTypeChanged,
        ActivateOrderListView,
        /// <summary>
        /// Closes the view the message is sent with.
        /// </summary>
        Close,
    }

    /// <summary>
    /// Some names match OptionValueTypes but the numbers differ: Graphic is 14 here and 4 there,
    /// Article 24 here and 3 there, so convert between the two enums by name, not by cast.
    /// </summary>
    public enum OptionTypes
    {
        OptionList,
        ArticleOption,
        OptionNumber,
        OptionText,
        OptionBool,
        OptionHeader,
        OptionGraphic,
        OptionInformation,
        ArticleList,
        CheckboxList,
        Checkbox,
        TextInput,
        TextLabel,
        Header,
        Graphic,
        Information,
        IconOptionValue,
        Interval,
        ListOptionValue,
        ArticleOptionValue,
        GraphicOptionValue,
        Boolean,
        Number,
        List,
        Article
    }

    /// <summary>
    /// AllGroups is zero, the value default(ReturnGroupTypes) yields.
    /// </summary>
    public enum ReturnGroupTypes
    {
        AllGroups,
        OnlySubGroup,
        OnlySubGroupAndNoTemplate,
        OnlySubGroupAndTemplate,
        OnlyNormalGroup,
        OnlyNormalGroupAndNoTemplate,
        OnlyNormalGroupAndTemplate,
        AllGroupsAndNoTemplate,
        Normal,
        All,
        Subgroups,
        TemplateSubgroups,
        NormalSubgroups,
        Templates,
        TemplatesWithInstances,
        Instances,
        Both,
    }

    public enum TextTypes
    {
        Text,
        Description,
        Name,
        /// <summary>
        /// The explicit 3 equals the value it would get anyway after Text 0, Description 1 and Name
        /// 2, so later members keep counting on: Technical is 4, SummaryText 5.
        /// </summary>
        Application = 3,
        Technical,
        SummaryText,
        Value,
        BasicEquipment,
        TechnicalValue,
        MlfbText,
        OptionList,
        ListValue,
        IpcProperties,
        General,
        NamePlural,
        NameSingular,
        None,
        ToolTip,
        Hint,
        OptionValue,
        TechnicalText,
        TechnicalData,
        ShortDescription,
        LongText,
        ShortText,
        Local,
        MlfbConfig,
        ContentText,
        ScreenText,
        Resource,
    }
}

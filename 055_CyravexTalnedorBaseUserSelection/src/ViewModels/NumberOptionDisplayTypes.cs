/*
 * Lists the ways a number option can be displayed, with None first as the default value zero.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// How a number option is shown.
    /// </summary>
    public enum NumberOptionDisplayTypes
    {
        None,
        ComboBoxOptional,
        CustomSlider,
        Editbox,
        ErrorWarning,
        FactorWithoutButtons,
        HandleVisibleAsLabeledValue,
        Info,
        IntegerTextBox,
        Search,
        SlideAndTextbox,
        Slider,
        Spinner,
        /// <summary>
        /// TextBox and Textbox are separate members that differ only in case.
        /// </summary>
        TextBox,
        Textblock,
        Textbox,
        UpDown
    }
}

/*
 * Selects one of three numeric up-down styles, valued 0, 1 and 2.
 */
namespace Cyravex.Windows.Controls.NumericUpDown
{
    public enum NumericUpDownStyles
    {
        Normal,
        Simple,
        Limits,
    }
}

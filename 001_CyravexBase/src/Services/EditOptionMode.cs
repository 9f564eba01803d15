/*
 * Mode argument for EditOption by option name; DefaultValue is zero.
 */
namespace Cyravex.Base.Services
{
    public enum EditOptionMode
    {
        DefaultValue,
        UserValue,
        SelectValue,
        DirectStrings,
        DirectOptionsWithoutHardware
    }
}

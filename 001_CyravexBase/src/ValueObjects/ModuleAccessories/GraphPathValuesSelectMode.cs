/*
 * Modes for selecting graph path values; members take implicit values 0 to 4 in declaration order.
 */
namespace Cyravex.Base.ValueObjects.ModuleAccessories
{
    public enum GraphPathValuesSelectMode
    {
        UseUserValueAndDefaultValue,
        UseHasUserValue,
        SelectOptionsWithUserInputOrNonDefaultOptionValuesOnly,
        SelectExisting,
        SelectMode
    }
}

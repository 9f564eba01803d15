/*
 * Looks up text by id and culture, with an editions filter mode that defaults to Use.
 */
namespace Cyravex.Globalization
{
    using System.Globalization;

    public interface ILocaleTextProvider<in T>
    {
        string GetText(T textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use);
    }
}

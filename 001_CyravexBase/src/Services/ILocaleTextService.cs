using Cyravex.Globalization;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Looks up localized texts by text id and culture.
    /// </summary>
    public interface ILocaleTextService : ILocaleTextProvider<string>
    {
    }
}

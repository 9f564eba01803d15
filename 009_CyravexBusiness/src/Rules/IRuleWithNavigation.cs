/*
 * Exposes two read-only strings, ModuleName and TextId, to implementing types.
 */
namespace Cyravex.Business.Rules
{
    public interface IRuleWithNavigation
    {
        string ModuleName { get; }
        string TextId { get; }
    }
}

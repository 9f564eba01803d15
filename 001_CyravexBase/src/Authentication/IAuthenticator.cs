/*
 * Declares an authentication step that takes a provider of named string properties and a logger,
 * and returns one of three outcomes telling the caller how to proceed.
 */
using Cyravex.Logging;

namespace Cyravex.Base.Authentication
{
    public enum AuthenticationResult
    {
        Continue,
        Shutdown,
        OK
    }

    public interface IAuthenticator
    {
        AuthenticationResult StartAuthentication(IEditionSettingsProvider editionSettingsProvider, ILogger logger);
    }

    public interface IEditionSettingsProvider
    {
        string GetProperty(string property);

        void SetProperty(string property, string value);
    }
}

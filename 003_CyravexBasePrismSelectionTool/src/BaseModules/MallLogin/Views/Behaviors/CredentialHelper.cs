using System;
using System.Security.Cryptography;
using System.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.Views.Behaviors
{
  /// <summary>
  /// Encrypts and decrypts stored credentials with DPAPI, bound to the current Windows user and
  /// this entropy string.
  /// </summary>
  internal static class CredentialHelper
  {
    /// //////////////////////////////////////////////
    /// CAUTION: Do not change this string.
    /// If you do change this string all stored passwords will be invalid.
    /// //////////////////////////////////////////////
    private const string CredentialsKeys = "<CREDENTIALS_ENTROPY_KEY>";

    /// <summary>
    ///     This method decrypts already encrypted password hashes.
    /// </summary>
    /// <param name="text">The encode.</param>
    internal static string Decode(string text)
    {
      // Empty input is rejected like null, so an empty value can never be stored or read back.
      if (string.IsNullOrEmpty(text))
      {
        throw new ArgumentNullException("text");
      }

      // Throws FormatException for non-Base64 input, and Unprotect throws CryptographicException
      // for data protected by another user or different entropy.
      byte[] cryptBytes = Convert.FromBase64String(text);
      byte[] entropy = Encoding.UTF8.GetBytes(CredentialsKeys);

      // ///////////////////////////////////////
      // CAUTION: Do not change this instruction (changing DataProtectionScope.CurrentUser to either
      // DataProtectionScope.LocalMachine or DataProtectionScope.None) or your user will have to retype the credentials in each environment.
      byte[] bytes = ProtectedData.Unprotect(cryptBytes, entropy, DataProtectionScope.CurrentUser);
      // End of CAUTION
      // ///////////////////////////////////////
      return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    ///     This method encrypts password hashes.
    /// </summary>
    /// <param name="text">The encode.</param>
    internal static string Encode(string text)
    {
      // Empty passwords cannot be stored; callers must handle the exception.
      if (string.IsNullOrEmpty(text))
      {
        throw new ArgumentNullException("text");
      }

      byte[] bytes = Encoding.UTF8.GetBytes(text);
      byte[] entropy = Encoding.UTF8.GetBytes(CredentialsKeys);
      // Output is Base64 so the ciphertext can be stored as text; Decode reverses each step in
      // opposite order.
      return Convert.ToBase64String(ProtectedData.Protect(bytes, entropy, DataProtectionScope.CurrentUser));
    }
  }
}

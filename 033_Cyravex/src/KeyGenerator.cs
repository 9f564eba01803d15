using System;

namespace Cyravex
{
  /// <summary>
  ///   <para>Generates unique string keys from new GUIDs.</para>
  /// </summary>
  public class KeyGenerator : IKeyGenerator<string>
  {
    /// <summary>
    /// Static, so callers can get a key without an instance.
    /// </summary>
    public static string GenerateKey()
    {
      return Guid.NewGuid().ToString();
    }

    string IKeyGenerator<string>.GenerateKey()
    {
      return GenerateKey();
    }
  }
}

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

    /// <summary>
    /// A key of the given number of hexadecimal digits, taken from new GUIDs.
    /// </summary>
    public static string GenerateKey(int length)
    {
      var key = new System.Text.StringBuilder();
      while (key.Length < length)
      {
        key.Append(Guid.NewGuid().ToString("N"));
      }

      return key.ToString(0, length);
    }

    string IKeyGenerator<string>.GenerateKey()
    {
      return GenerateKey();
    }
  }
}

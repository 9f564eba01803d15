namespace Cyravex
{
  /// <summary>
  ///   <para>Checks objects that are expected to hold text.</para>
  /// </summary>
  public static class ObjectStringExtension
  {
    /// <summary>
    /// True for null and for the empty string; any other value, text or not, gives false.
    /// </summary>
    public static bool IsStringAndNullOrEmpty(this object value)
    {
      return value == null || string.Empty.Equals(value);
    }
  }
}

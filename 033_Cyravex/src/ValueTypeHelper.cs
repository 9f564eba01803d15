using System;

namespace Cyravex
{
  public static class ValueTypeHelper
  {
    /// <summary>
    ///   <para>Returns whether the given instance is null-table.</para>
    /// </summary>
    /// <typeparam name="T">The type to use the instance of.</typeparam>
    /// <param name="t">The instance to check.</param>
    /// <returns>True if the given instance is null-table.</returns>
    public static bool IsNullable<T>(T t)
    {
      // Overload resolution is compile-time, so a Nullable<T> argument picks the other overload.
      // Anything passed through a plain generic T reaches this one and returns false.
      return false;
    }

    /// <summary>
    ///   <para>Returns whether the given instance is null-table.</para>
    /// </summary>
    /// <typeparam name="T">The type to use the instance of.</typeparam>
    /// <param name="t">The instance to check.</param>
    /// <returns>True if the given instance is null-table.</returns>
    public static bool IsNullable<T>(Nullable<T> t) where T : struct
    {
      // True by declared type even when t holds no value.
      return true;
    }
  }
}

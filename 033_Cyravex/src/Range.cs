using System;
using System.Diagnostics;

using Cyravex;

namespace Cyravex
{
  /// <summary>
  ///   <para>Represents a <see cref="IComparable{T}"/> range with a minimum and a maximum value.</para>
  /// </summary>
  /// <typeparam name="T">The type of object that represents the minimum and maximum values of this instance.</typeparam>
  [DebuggerDisplay("Min={Min}, Max={Max}")]
  public struct Range<T> where T : IComparable<T>
  {
    /// <summary>
    ///   <para>Creates a new <see cref="Range{T}"/>, based on the specified minimum and maximum comparable values.</para>
    /// </summary>
    /// <param name="min">The minimum <see cref="IComparable{T}"/>.</param>
    /// <param name="max">The maximum <see cref="IComparable{T}"/>.</param>
    public Range(T min, T max)
    {
      // For value types T these checks never fire; they only guard reference types.
      if (min == null)
        throw new ArgumentNullException("min");
      if (max == null)
        throw new ArgumentNullException("max");

      // Min greater than Max is accepted; check IsValid where it matters.
      Max = max;
      Min = min;
    }

    #region Methods

    /// <summary>
    ///   <para>Returns true if the specified value is in range.</para>
    /// </summary>
    public bool IsInRange(T value)
    {
      // Both bounds are inclusive, e.g. Range(1, 5) accepts 1 and 5 and rejects 6. On a default
      // Range with reference T, Min is null and the call throws.
      return value.CompareTo(Min) >= 0 && value.CompareTo(Max) <= 0;
    }
    #endregion

    #region Properties

    /// <summary>
    ///   <para>Returns true if the minimum value is lower than or equal to the maximum value.</para>
    /// </summary>
    public bool IsValid
    {
      get
      {
        // Equal bounds count as valid: a one-value range.
        return Min.CompareTo(Max) <= 0;
      }
    }

    /// <summary>
    ///   <para>The maximum <see cref="IComparable{T}"/>.</para>
    /// </summary>
    public T Max { get; }
    /// <summary>
    ///   <para>The minimum <see cref="IComparable{T}"/>.</para>
    /// </summary>
    public T Min { get; }
    #endregion
  }
}

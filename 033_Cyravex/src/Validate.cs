/*
 * Guard helpers that throw the standard argument exceptions on bad input and otherwise return the
 * argument unchanged, so a call can sit inline in an assignment.
 */
using System;

using Cyravex;

namespace Cyravex
{
  public static class Validate
  {
    #region NoNegative

    public static long NotNegative(long parameter, string parameterName)
    {
      // Zero passes; only values below zero throw.
      if (parameter < 0)
      {
        throw new ArgumentOutOfRangeException(parameterName);
      }

      return parameter;
    }

    #endregion

    #region NotNull

    #region Internal Types

    /// <summary>
    /// An empty marker applied to the parameters of NotNull and NotEmpty.
    /// </summary>
    private sealed class ValidatedNotNullAttribute : Attribute
    {
    }

    #endregion

    public static T NotNull<T>([Validate.ValidatedNotNull]T parameter, string parameterName) where T : class
    {
      if (parameter == null)
      {
        throw new ArgumentNullException(parameterName);
      }

      return parameter;
    }

    public static string NotEmpty([Validate.ValidatedNotNull]string parameter, string parameterName)
    {
      if (parameter == null)
      {
        throw new ArgumentNullException(parameterName);
      }
      // After the null check only the empty string reaches this branch, which throws
      // ArgumentException with the parameter name as its message.
      if (String.IsNullOrEmpty(parameter))
      {
        throw new ArgumentException(parameterName);
      }

      return parameter;
    }

    #endregion
  }
}

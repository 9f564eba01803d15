/*
 * Exception type of the about/licence module. Besides the message constructor, it has the
 * protected serialization constructor that a [Serializable] exception uses when it is
 * deserialized.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense
{
  /// <summary>
  /// Raised by the about/licence module.
  /// </summary>
  [Serializable]
  public class AboutLicenseException : Exception
  {
    public AboutLicenseException(string message)
      : base(message)
    {
    }

    protected AboutLicenseException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}

/*
 * Serializable exception whose constructors only forward a message, an inner exception or
 * serialization data to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.ImageGenerator
{
  [Serializable]
  public class ArticleImageException : Exception
  {
    #region Construction

    public ArticleImageException()
    { }

    public ArticleImageException(string message)
      : base(message)
    {
    }

    public ArticleImageException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data, which the Serializable attribute relies on when
    /// an instance is deserialized.
    /// </summary>
    protected ArticleImageException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    #endregion
  }
}

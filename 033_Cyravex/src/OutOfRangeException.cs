/*
 * An exception that carries only a message.
 */
using System;

namespace Cyravex
{
  public class OutOfRangeException : Exception
  {
    public OutOfRangeException(string message) : base(message) { }
  }
}

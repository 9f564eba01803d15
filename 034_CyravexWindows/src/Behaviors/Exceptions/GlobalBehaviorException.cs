using System;

namespace Cyravex.Windows.Behaviors.Exceptions
{
    /// <summary>
    /// Thrown by a behavior when the element it is attached to is set up in a way the behavior cannot work with.
    /// </summary>
    [Serializable]
    public class GlobalBehaviorException : Exception
    {
        public GlobalBehaviorException(string message, string elementName, Type elementType)
            : base(string.Format("{0} (element '{1}' of type '{2}')", message, elementName, elementType))
        {
        }
    }
}

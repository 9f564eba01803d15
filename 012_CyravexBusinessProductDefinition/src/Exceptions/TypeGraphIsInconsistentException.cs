/*
 * Exception that pairs its message with a graph node the thrower names for removal, exposed
 * through the settable NodeToRemove property.
 */
using System;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Exceptions
{
    public class TypeGraphIsInconsistentException : Exception
    {
        public INode NodeToRemove { get; set; }

        public TypeGraphIsInconsistentException(string message, INode nodeToRemove) : base(message)
        {
            NodeToRemove = nodeToRemove;
        }
    }
}

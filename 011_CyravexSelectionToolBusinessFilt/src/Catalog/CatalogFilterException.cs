/*
 * Defines an exception type for catalog filter failures, with constructors that pass an optional
 * message and inner exception straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    [Serializable]

    public class CatalogFilterException : Exception
    {
        public CatalogFilterException()
        {
        }

        public CatalogFilterException(string message)
            : base(message)
        {
        }

        public CatalogFilterException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the Serializable attribute above relies on
        /// this constructor being present.
        /// </summary>
        protected CatalogFilterException(
            SerializationInfo info,
            StreamingContext context
            )
            : base(info, context)
        {
        }
    }
}

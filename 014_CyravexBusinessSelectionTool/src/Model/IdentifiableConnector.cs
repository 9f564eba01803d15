/*
 * Exposes the connector itself as its endpoint of type T and reports typeof(T) as the endpoint
 * type; the cast works only when the instance is a T.
 */
using System;

namespace Cyravex.Business.SelectionTool.Model
{
    public class IdentifiableConnector<T> : Identifiable, IIdentifiableConnector<T>, IEndToEndConnector<T> where T : Identifiable
    {
        public T Identifiable
        {
            get { return (T)(object)this; }
        }

        public Type EndPointType
        {
            get { return typeof(T); }
        }
    }
}

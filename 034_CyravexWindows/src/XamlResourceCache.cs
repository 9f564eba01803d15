/*
 * Loads XAML objects from the file path or URI given as id, and wraps any load failure in one
 * exception that names the id.
 */
namespace Cyravex.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Xaml;
    using System.Xml.Linq;

    public class XamlResourceCache : IDisposable
    {
        private readonly IDictionary<string, object> _cacheXaml;

        public XamlResourceCache()
        {
            this._cacheXaml = new Dictionary<string, object>();
        }

        public object GetXamlObject(string id)
        {
            return LoadXamlObject(id);
        }

        private object LoadXamlObject(string id)
        {
            try
            {
                // Parsing as XML first makes malformed markup fail before XAML loading. Either
                // failure ends in the wrapping exception below, which keeps the original as its
                // inner exception.
                XElement.Load(id);
                return XamlServices.Load(id);
            }
            catch (Exception e)
            {
                throw new Exception("Xaml-File (" + id + ") is incorrect.", e);
            }
        }

        public void Dispose()
        {
            this._cacheXaml.Clear();
        }
    }
}

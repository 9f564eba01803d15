/*
 * Implements IAutoSaveService. The AutoSaveDocumentsChanged event has empty add and remove
 * accessors, so subscribing stores nothing and no handler is ever invoked.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Services;

namespace Cyravex.TstCloud.Base.Services
{
    public class WebAutoSaveService : IAutoSaveService
    {
        #region Implementations of IAutoSaveService

        public IEnumerable<string> GetAutoSaveDocuments()
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAutoSaveDocument(params string[] documents)
        {
            throw new System.NotImplementedException();
        }

        public void Start()
        {
            throw new NotImplementedException();
        }

        public void Stop()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Subscribing and unsubscribing both succeed silently, even for a handler that was never
        /// added, because no handler list exists.
        /// </summary>
        public event Action AutoSaveDocumentsChanged
        {
            add { }
            remove { }
        }

        #endregion
    }
}

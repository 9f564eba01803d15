/*
 * Starts and stops auto-saving, lists and removes auto-saved documents by string, and signals
 * changes to that list.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Base.Services
{
    public interface IAutoSaveService
    {
        IEnumerable<string> GetAutoSaveDocuments();
        void RemoveAutoSaveDocument(params string[] documents);
        void Start();
        void Stop();

        event Action AutoSaveDocumentsChanged;
    }
}

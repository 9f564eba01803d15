/*
 * Collects signed lines reported by a ProcessInputReader and groups them by signature. When the
 * reader raises PropertyChanged with the name OutputTextChanged, its OutputText is kept only if it
 * starts with SIG= and contains an underscore. The part before that underscore becomes the key and
 * the rest becomes the value. Callers then query by key, test whether both Java transaction
 * markers have arrived, and remove entries once they are handled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Text;

namespace Cyravex.Base.SelectionTool.IO
{
    public class ProcessManager
    {
        private readonly ProcessInputReader _reader;
        private ObservableCollection<KeyValuePair<string, string>> _inputCollection;

        public ProcessManager(ProcessInputReader reader)
        {
            _reader = reader;
            _reader.PropertyChanged += OnInputReaderPropertyChanged;
        }

        public bool ExistSignature(string signature)
        {
            // Keys keep the SIG= prefix, so callers must pass the full signature, for example
            // SIG=42 rather than 42.
            return InputCollection.Any(keyValuePair => keyValuePair.Key == signature);
        }

        private string GetDataText(string inputText)
        {
            if (String.IsNullOrEmpty(inputText))
            {
                return null;
            }
            // With no underscore, IndexOf returns -1 and the whole text comes back. The handler
            // discards such lines anyway, because GetSignature returns null for them.
            return inputText.Substring(inputText.IndexOf("_", StringComparison.Ordinal) + 1);
        }

        /// <summary>
        /// Returns a deferred query over the live collection, so results reflect later additions.
        /// The false branch drops only JBEGIN and JCOMMIT values, not the .NET markers.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetDatasOfSignature(string signature, bool withTransactionDatas)
        {
            if (withTransactionDatas)
            {
                return InputCollection.Where(keyValuePair => keyValuePair.Key == signature);
            }
            return InputCollection.Where(keyValuePair => keyValuePair.Key == signature &&
                    keyValuePair.Value != GlobalConstants.CommercialCA01.TransactionJavaBegin &&
                    keyValuePair.Value != GlobalConstants.CommercialCA01.TransactionJavaCommit);
        }

        private String GetSignature(string inputText)
        {
            if (String.IsNullOrEmpty(inputText))
            {
                return null;
            }
            String retSig = null;
            if (inputText.StartsWith(GlobalConstants.CommercialCA01.Signature))
            {
                // Example: SIG=42_JBEGIN gives the signature SIG=42 and, through GetDataText, the
                // value JBEGIN. A line without an underscore yields null.
                int separatorIndex = inputText.IndexOf("_", StringComparison.Ordinal);
                if (separatorIndex < 0)
                {
                    return null;
                }
                String sig = inputText.Substring(0, separatorIndex);
                // The key must also split into exactly two parts on the equals sign via
                // SplitOnSeperator; otherwise the line is rejected.
                if (sig.SplitOnSeperator("=").Length != 2)
                {
                    return null;
                }
                retSig = sig;
            }
            return retSig;
        }

        public ObservableCollection<KeyValuePair<string, string>> InputCollection
        {
            get { return _inputCollection ?? (_inputCollection = new ObservableCollection<KeyValuePair<string, string>>()); }
        }

        public bool IsDataComplete(string signature)
        {
            if (ExistSignature(signature))
            {
                IEnumerable<KeyValuePair<string, string>> datas = GetDatasOfSignature(signature, true);
                bool begin = false;
                bool commit = false;
                foreach (var data in datas)
                {
                    if (data.Value == GlobalConstants.CommercialCA01.TransactionJavaBegin)
                    {
                        begin = true;
                    }
                    if (data.Value == GlobalConstants.CommercialCA01.TransactionJavaCommit)
                    {
                        commit = true;
                    }
                }
                // Non-short-circuit AND of two flags that can be set anywhere in the sequence, so
                // arrival order does not matter and duplicate markers do not change the result.
                return begin & commit;
            }
            return false;
        }

        private void OnInputReaderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OutputTextChanged":

                    var inputText = _reader.OutputText;

                    string signature = GetSignature(inputText);
                    string outputText = GetDataText(inputText);

                    if (String.IsNullOrEmpty(signature))
                    {
                        return;
                    }
                    // There is no duplicate check: repeated lines for the same signature each add
                    // an entry, in arrival order.
                    InputCollection.Add(new KeyValuePair<string, string>(signature, outputText));
                    break;
            }
        }

        public void RemoveAll()
        {
            InputCollection.Clear();
        }

        public void RemoveDatasOfSignature(string signature)
        {
            // ToList snapshots the deferred query first, because removing from the collection
            // while enumerating it would throw. Each Remove drops one equal key/value pair, so
            // duplicates are all removed.
            foreach (var inputKeyValues in GetDatasOfSignature(signature, true).ToList())
            {
                InputCollection.Remove(inputKeyValues);
            }
        }
    }
}

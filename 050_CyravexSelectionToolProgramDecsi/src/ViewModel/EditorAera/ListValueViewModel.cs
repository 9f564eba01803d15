/*
 * Wraps one key/value entry of a list option, with the number of identifiables that entry yields.
 * The entry is fixed at construction; the count can be updated later.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera
{
    public class ListValueViewModel : ViewModelBase
    {
        private int _identifiablesResultCount;

        public ListValueViewModel(KeyValuePair<string, object> keyValuePair, int identifiablesResultCount)
        {
            KeyValuePair = keyValuePair;
            _identifiablesResultCount = identifiablesResultCount;
        }

        public int IdentifiablesResultCount
        {
            get { return _identifiablesResultCount; }
            set
            {
                // Raises a notification only when the count actually differs, so recounts that
                // give the same result stay quiet.
                if (value == _identifiablesResultCount)
                {
                    return;
                }
                _identifiablesResultCount = value;
                RaisePropertyChanged(() => IdentifiablesResultCount);
            }
        }

        public string Key
        {
            get { return KeyValuePair.Key; }
        }

        public KeyValuePair<string, object> KeyValuePair { get; }

        public object Value
        {
            get { return KeyValuePair.Value; }
        }
    }
}

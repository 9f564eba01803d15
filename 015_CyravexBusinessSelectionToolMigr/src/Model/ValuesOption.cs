using Cyravex.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    /// <summary>
    /// Repräsentiert eine Auswahloption innerhalb eines Auswahlkriteriums, das benutzerdefinierte Werte hat.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ValuesOption<T> : Option
    {
        private ObservableCollection<T> _values;

        /// <summary>
        /// Erstellt eine neue Instanz von <see cref="ValuesOption{T}"/> mit der angegebenen Id und dem Text-Schlüssel.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="textId"></param>
        public ValuesOption(Ids id, string textId)
            : base(id, textId)
        {
        }

        /// <summary>
        /// Fügt die angegebenen Werte der Auswahloption zu.
        /// </summary>
        /// <param name="values"></param>
        public virtual void AddValues(params T[] values)
        {
            // Except skips values already present and also repeats within the argument, e.g. {1,
            // 2} plus (2, 3, 3) adds only 3. A null array throws.
            var valuesToAdd = values.Except(InternalValues);

            foreach (var valueToAdd in valuesToAdd)
            {
                // Each value is added on its own, so one change notice is raised per value.
                InternalValues.Add(valueToAdd);
            }
        }

        /// <summary>
        /// Gibt eine Liste mit allen festgelegten Werten zurück.
        /// </summary>
        public IEnumerable<T> Values => InternalValues;

        /// <summary>
        /// Stellt eine akkumulierende Liste der festgelegten Werten dar.
        /// </summary>
        protected IList<T> InternalValues
        {
            get
            {
                if (_values == null)
                {
                    _values = new ObservableCollection<T>();
                    // The handler is attached only once, when the list is first created.
                    _values.CollectionChanged += OnValuesChanged;
                }

                return _values;
            }
        }

        protected virtual void OnValuesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnObjectChanged(this, new ObjectChangedEventArgs(this, InternalValues, e));
        }

        /// <summary>
        /// Entfernt die angegebenen Werte aus der Auswahloption.
        /// </summary>
        /// <param name="values"></param>
        public virtual void RemoveValues(params T[] values)
        {
            // ToList builds the list before anything is removed, because removing while Intersect
            // is still reading the collection would throw. For example, {1, 2, 3} minus (2, 2, 4)
            // removes 2 once.
            var valuesToRemove = InternalValues.Intersect(values).ToList();

            foreach (var valueToRemove in valuesToRemove)
            {
                InternalValues.Remove(valueToRemove);
            }
        }
    }
}

using Cyravex.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    /// <summary>
    ///  Stellt eine Gruppe von Auswahloptionen innerhalb eines Auswahlkriteriums dar.
    /// </summary>
    public class OptionGroup : TextIdentifiable
    {
        #region F/P
        private ObservableCollection<TextIdentifiable> _identifiables;
        
        /// <summary>
        ///  Gibt die Liste aller Auswahloptionen in der Gruppe zurück.
        /// </summary>
        public IEnumerable<TextIdentifiable> Identifiables => InternalIdentifiables;
        #endregion F/P

        #region Ctor
        /// <summary>
        ///  Erstellt eine neue Instanz von <see cref="OptionGroup"/> mit der angegebenen Id und dem Text-Schlüssel.
        /// </summary>
        public OptionGroup(Ids id, string textId) : base(id, textId)
        {
        }
        #endregion Ctor

        #region Methods
        /// <summary>
        ///  Fügt der Gruppe die angegebene Option hinzu.
        /// </summary>
        /// <param name="textIdentifiable"></param>
        /// <param name="sort">
        /// Reihenfolge in der die Option in der Gruppe angezeigt wird. 
        /// Die Optionen werden aufsteigend anhand ihrer Reihefolge sortiert.
        /// Wird nichts angegeben, dann wird die Option als letztes angezeigt.
        /// </param>
        public void AddIdentifiable(TextIdentifiable textIdentifiable, int? sort = null)
        {
            // A null option is rejected before any lookup, so the group never holds or subscribes
            // to null.
            if (textIdentifiable == null)
            {
                throw new ArgumentNullException(nameof(textIdentifiable));
            }

            // Duplicates are detected by Equals, not by reference, so an equal but distinct
            // instance is rejected as well.
            if (InternalIdentifiables.Any(i => i.Equals(textIdentifiable)))
            {
                throw new ArgumentException("identifiable already exists");
            }

            // In an empty group the given sort is overridden with 0; this also keeps Max below
            // from running on an empty sequence, which would throw.
            if (!InternalIdentifiables.Any())
            {
                sort = 0;
            }

            if (sort == null)
            {
                // Without a sort the option goes last, e.g. existing sorts 0, 2, 5 give 6.
                sort = InternalIdentifiables.Max(item => item.Sort) + 1;
            }

            textIdentifiable.Sort = sort.Value;

            if (!InternalIdentifiables.Any())
            {
                InternalIdentifiables.Add(textIdentifiable);
            }
            else
            {
                // This assumes the list is already in ascending sort order. An equal sort is
                // placed before existing items with that sort, e.g. sorts 0, 2, 5 plus a new 2
                // inserts at index 1.
                var preceeding = InternalIdentifiables.LastOrDefault(item => item.Sort < sort);
                var index = preceeding == null ? -1 : InternalIdentifiables.IndexOf(preceeding);

                InternalIdentifiables.Insert(index + 1, textIdentifiable);
            }

            // The handler is attached after insertion, so only the collection notice reports the
            // add.
            textIdentifiable.ObjectChanged += OnIdentifiableChanged;
        }

        /// <summary>
        ///  Entfernt alle Auswahloptionen aus der Gruppe.
        /// </summary>
        public void Clear()
        {
            // The group owns its options: each one is unhooked and disposed before the list is
            // emptied.
            foreach (var identifiable in InternalIdentifiables)
            {
                identifiable.ObjectChanged -= OnIdentifiableChanged;
                identifiable.Dispose();
            }

            InternalIdentifiables.Clear();
        }

        public override void Dispose()
        {
            // Clearing first lets the reset notice go out while the collection handler is still
            // attached.
            this.Clear();

            InternalIdentifiables.CollectionChanged -= OnIdentifiablesChanged;

            base.Dispose();
        }

        private void OnIdentifiablesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnObjectChanged(this, new ObjectChangedEventArgs(this, InternalIdentifiables, e));
        }

        private void OnIdentifiableChanged(object sender, ObjectChangedEventArgs e)
        {
            OnObjectChanged(this, new ObjectChangedEventArgs(e));
        }

        /// <summary>
        ///  Entfernt die angegebene Auswahloption aus der Gruppe.
        /// </summary>
        /// <param name="textIdentifiable"></param>
        public void RemoveIdentifiable(TextIdentifiable textIdentifiable)
        {
            if (textIdentifiable == null)
            {
                throw new ArgumentNullException(nameof(textIdentifiable));
            }

            // Removing an option that is not in the group does nothing. Unlike Clear, removal does
            // not dispose the option.
            if (InternalIdentifiables.Any(g => g.Equals(textIdentifiable)))
            {
                textIdentifiable.ObjectChanged -= OnIdentifiableChanged;
                InternalIdentifiables.Remove(textIdentifiable);
            }
        }

        /// <summary>
        /// The collection is created lazily, so the handler is attached exactly once, on first
        /// access.
        /// </summary>
        protected ObservableCollection<TextIdentifiable> InternalIdentifiables
        {
            get
            {
                if (_identifiables == null)
                {
                    _identifiables = new ObservableCollection<TextIdentifiable>();
                    _identifiables.CollectionChanged += OnIdentifiablesChanged;
                }

                return _identifiables;
            }
        }
        #endregion Methods
    }
}

/*
 * Gives a composition's view models their options and lists and keeps them in step with the model.
 * The first Refresh reads the public instance properties of the derived type by reflection. For
 * each property marked with UserSelectionOptionAttribute it creates an option view model, and for
 * each marked with UserSelectionListAttribute an ObservableUserSelectionList, storing each both in
 * the property and in _options or _lists. Every Refresh then refreshes all of them and re-hooks
 * the composition's ObjectChanged, while Reset unhooks and resets them but keeps them. The
 * protected RefreshOption and ResetOption helpers let derived view models move an ObjectChanged
 * handler from a previous model object to the current child of a given name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// Base of the view models shown for one composition of the model. On Refresh it fills its
    /// properties marked with an option or list attribute from the composition's children and
    /// refreshes them; Reset releases them again.
    /// </summary>
    public abstract class CompositionViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled by CreateChildren only; while both lists are empty, Refresh treats the children
        /// as not yet created.
        /// </summary>
        private readonly List<ObservableUserSelectionList> _lists = new List<ObservableUserSelectionList>();
        /// <summary>
        /// Typed as ViewModelBase; HasErrors looks only at the entries that are
        /// OptionalValueViewModelBase.
        /// </summary>
        private readonly List<ViewModelBase> _options = new List<ViewModelBase>();

        protected CompositionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
        {
            Core = core;
            CompositionModel = compositionModel;
        }

        public UserSelectionConfiguratorComposition CompositionModel { get; }

        public IUserSelectionConfiguratorCore Core { get; }

        /// <summary>
        /// True when a visible option shown here is required and has no value.
        /// </summary>
        public virtual bool HasErrors => _options.OfType<OptionalValueViewModelBase>().Any(option => option.Option != null && option.Option.Visible && !option.Status);

        /// <summary>
        /// Re-raised whenever the composition raises ObjectChanged, as long as Refresh has the
        /// handler hooked.
        /// </summary>
        public virtual bool Visible => CompositionModel.Visible;

        protected virtual void OnCompositionObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            RaisePropertyChanged(() => Visible);
        }

        protected virtual void OnListChanged(ObservableUserSelectionList sender)
        {
        }

        protected virtual void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Option and list view models are created on the first call only and kept afterwards, so
        /// bindings to them stay valid.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            // Removing before adding keeps a single subscription however often Refresh runs;
            // removing a handler that is not attached does nothing.
            CompositionModel.ObjectChanged -= OnCompositionObjectChanged;
            CompositionModel.ObjectChanged += OnCompositionObjectChanged;

            // A derived type without marked properties leaves both lists empty, so this stays true
            // and the reflection in CreateChildren runs again on every Refresh.
            var created = _options.Count == 0 && _lists.Count == 0;
            if (created)
            {
                CreateChildren();
            }

            foreach (var option in _options)
            {
                option.Refresh();
            }

            foreach (var list in _lists)
            {
                list.Refresh();
            }

            if (created)
            {
                // Hooked once every option is refreshed, so a handler never reads an option not yet refreshed.
                _options.ForEach(option => option.PropertyChanged += OnOptionChanged);
            }
        }

        public override void Reset()
        {
            // Reset keeps _options and _lists and leaves OnOptionChanged hooked, so the next
            // Refresh reuses the same children without hooking them again.
            CompositionModel.ObjectChanged -= OnCompositionObjectChanged;

            foreach (var option in _options)
            {
                option.Reset();
            }

            foreach (var list in _lists)
            {
                list.Reset();
            }

            base.Reset();
        }

        /// <summary>
        /// Moves the handler from the previous list to the child list of that name and builds the
        /// row view models of its elements.
        /// </summary>
        protected UserSelectionConfiguratorList RefreshList(UserSelectionConfiguratorList list, ObservableCollection<ListElementViewModel> rows, string name, ObjectChangedEventHandler onListChanged)
        {
            // Passing the previous list unhooks onListChanged from it before the child of that
            // name is looked up and hooked.
            var newList = RefreshOption(list, name, onListChanged);
            RefreshRowViewModels(newList, rows);
            return newList;
        }

        /// <summary>
        /// Resets the previous row view models and creates and refreshes one for each element of
        /// the list, in list order.
        /// </summary>
        protected void RefreshRowViewModels(UserSelectionConfiguratorList list, ObservableCollection<ListElementViewModel> rows)
        {
            // Old rows are reset and removed first, so the collection ends with exactly one row
            // per current element; a list without elements leaves it empty.
            ClearRows(rows);
            foreach (var element in Core.GetChildren(list))
            {
                var row = Core.CreateNewListElementViewModel(element);
                rows.Add(row);
                // Each row is already in the collection when its Refresh runs.
                row.Refresh();
            }
        }

        protected UserSelectionConfiguratorList ResetList(UserSelectionConfiguratorList list, ObservableCollection<ListElementViewModel> rows, ObjectChangedEventHandler onListChanged)
        {
            // Returns null, so the caller can clear its list field in the same assignment.
            ClearRows(rows);
            return ResetOption(list, onListChanged);
        }

        protected UserSelectionConfiguratorOptionalBool RefreshOptionBool(UserSelectionConfiguratorOptionalBool option, string name, ObjectChangedEventHandler onOptionChanged)
        {
            // The typed wrappers only fix T; the cast inside RefreshOption throws
            // InvalidCastException when the child of that name has another type.
            return RefreshOption(option, name, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalDouble RefreshOptionDouble(UserSelectionConfiguratorOptionalDouble option, string name, ObjectChangedEventHandler onOptionChanged)
        {
            return RefreshOption(option, name, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalInt RefreshOptionInt(UserSelectionConfiguratorOptionalInt option, string name, ObjectChangedEventHandler onOptionChanged)
        {
            return RefreshOption(option, name, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalString RefreshOptionString(UserSelectionConfiguratorOptionalString option, string name, ObjectChangedEventHandler onOptionChanged)
        {
            return RefreshOption(option, name, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalBool ResetOptionBool(UserSelectionConfiguratorOptionalBool option, ObjectChangedEventHandler onOptionChanged)
        {
            // Always returns null, like every reset wrapper here.
            return ResetOption(option, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalDouble ResetOptionDouble(UserSelectionConfiguratorOptionalDouble option, ObjectChangedEventHandler onOptionChanged)
        {
            return ResetOption(option, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalInt ResetOptionInt(UserSelectionConfiguratorOptionalInt option, ObjectChangedEventHandler onOptionChanged)
        {
            return ResetOption(option, onOptionChanged);
        }

        protected UserSelectionConfiguratorOptionalString ResetOptionString(UserSelectionConfiguratorOptionalString option, ObjectChangedEventHandler onOptionChanged)
        {
            return ResetOption(option, onOptionChanged);
        }

        private static void ClearRows(ObservableCollection<ListElementViewModel> rows)
        {
            foreach (var row in rows)
            {
                // Each row is reset before the collection drops it.
                row.Reset();
            }

            rows.Clear();
        }

        private void CreateChildren()
        {
            // _options and _lists follow the order GetProperties returns, which reflection does
            // not promise to be the declaration order.
            foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var optionAttribute = property.GetCustomAttribute<UserSelectionOptionAttribute>();
                if (optionAttribute != null)
                {
                    var option = optionAttribute.CreateOption(Core, CompositionModel);
                    // SetValue needs a public setter of a matching type on the property, or it
                    // throws.
                    property.SetValue(this, option);
                    _options.Add(option);
                }

                // A property marked with both attributes is set twice and ends up holding the
                // list, while both children are kept and refreshed.
                var listAttribute = property.GetCustomAttribute<UserSelectionListAttribute>();
                if (listAttribute != null)
                {
                    var list = new ObservableUserSelectionList(Core, CompositionModel, listAttribute.ListName);
                    // The lambda captures this list, so OnListChanged always receives the list
                    // that changed, not the event's sender.
                    list.CollectionChanged += (sender, e) => OnListChanged(list);
                    property.SetValue(this, list);
                    _lists.Add(list);
                }
            }
        }

        /// <summary>
        /// Moves the handler from the previous option to the child of that name.
        /// </summary>
        private T RefreshOption<T>(T option, string name, ObjectChangedEventHandler onOptionChanged) where T : UserSelectionConfiguratorBusinessObject
        {
            // On the first call the previous option is null, so only the lookup and the hook take
            // place.
            ResetOption(option, onOptionChanged);
            // If no child is returned, newOption is null and the += below throws
            // NullReferenceException.
            var newOption = (T)Core.GetCompositionChild(CompositionModel, name);
            newOption.ObjectChanged += onOptionChanged;
            return newOption;
        }

        private static T ResetOption<T>(T option, ObjectChangedEventHandler onOptionChanged) where T : UserSelectionConfiguratorBusinessObject
        {
            if (option != null)
            {
                option.ObjectChanged -= onOptionChanged;
            }

            // Callers assign this null back to their field, which drops the old model in the same
            // statement.
            return null;
        }
    }
}

/*
 * Stops the Generic resource dictionary from taking in merged dictionaries at runtime, while
 * letting the designer load it normally. At runtime the constructor skips InitializeComponent and
 * uses reflection to swap ResourceDictionary's private _mergedDictionaries field for a shared
 * collection whose InsertItem discards items. Any later merge into this dictionary is therefore
 * dropped. In design mode the XAML content is loaded through InitializeComponent as usual.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace Cyravex.Base.UiResources.Modern
{
    public partial class Generic
    {
        /// <summary>
        /// Gets a value indicating whether this instance is in design-time.
        /// </summary>
        /// <value><see langword="true"/> if this instance is in design-time; otherwise, <see langword="false"/>.</value>
        private static Lazy<bool> IsInDesignTime
        {
            // Each get builds a new Lazy, so the design-mode check runs again on every access
            // instead of being cached.
            get
            {
                return new Lazy<bool>(() => DesignerProperties.GetIsInDesignMode(new DependencyObject()));
            }
        }

        /// <summary>
        /// Gets the merged dictionaries field information.
        /// </summary>
        /// <value>The merged dictionaries field information.</value>
        private static Lazy<FieldInfo> MergedDictionaryFieldInfo
        {
            get
            {
                // GetField returns null if ResourceDictionary has no instance field by this name,
                // and DisableMerge would then throw a NullReferenceException.
                return new Lazy<FieldInfo>(() => typeof(ResourceDictionary).GetField("_mergedDictionaries", BindingFlags.NonPublic | BindingFlags.Instance));
            }
        }

        public Generic()
        {
            if (!IsInDesignTime.Value)
            {
                this.DisableMerge(); 
            }
            else
            {
                InitializeComponent();
            }
        }

        private void DisableMerge()
        {
            MergedDictionaryFieldInfo.Value.SetValue(this, NoopMergedDictionaries);
        }

        /// <summary>
        /// One static instance is shared by every Generic dictionary, which works because it stores
        /// no items at runtime.
        /// </summary>
        private static readonly ObservableCollection<ResourceDictionary> NoopMergedDictionaries = new NoopObservableCollection<ResourceDictionary>();

        private class NoopObservableCollection<T> : ObservableCollection<T>
        {
            protected override void InsertItem(int index, T item)
            {
                // Outside design mode the item is ignored, so the collection stays empty.
                if (!IsInDesignTime.Value)
                {
                    return;
                }

                base.InsertItem(index, item);
            }
        }
    }
}

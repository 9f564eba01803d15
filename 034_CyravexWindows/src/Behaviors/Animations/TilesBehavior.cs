/*
 * Rotates the items of an ItemsControl like live tiles: one item is shown at a time, and on a
 * timer it fades out while the next one fades in, wrapping back to the first. Setting the attached
 * UpdateInterval (seconds) only hooks Loaded and Unloaded. Loaded creates a TileUpdater, which
 * immediately shows item 0, records it in the static ActiveTiles list and starts its
 * DispatcherTimer. Unloaded disposes it and drops it from the list. Each tick walks the item
 * containers, picks the one after the currently visible one, and starts a fade storyboard on every
 * container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Cyravex.Windows.Behaviors.Animations
{
    public class TilesBehavior
    {
        #region Constants

        /// <summary>
        /// Name of the Grid that the ItemsPanel template must define; ItemsControlLoaded throws if
        /// no element with this name is found in the panel.
        /// </summary>
        private const string TilesGrid = "GridTiles";

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the new updater first; its constructor already collapses every container except
        /// item 0. The list is walked from the end so RemoveAt does not skip entries. Disposed
        /// entries are purged along the way, and an existing updater for the same ItemsControl is
        /// disposed, which stops its timer, then replaced. The method returns as soon as it
        /// replaces an entry, so disposed entries at lower indices stay until a later call.
        /// </summary>
        private static TileUpdater AddTile(IList<TileUpdater> tiles, ItemsControl itemsControl, double updateInterval)
        {
            var tile = new TileUpdater(itemsControl, TimeSpan.FromSeconds(updateInterval));

            for (var i = tiles.Count - 1; i >= 0; i--)
            {
                if (tiles[i].IsDisposed)
                {
                    tiles.RemoveAt(i);
                    continue;
                }
                if (Equals(tiles[i].ItemsControl, itemsControl))
                {
                    tiles[i].Dispose();
                    tiles.RemoveAt(i);
                    tiles.Add(tile);
                    return tile;
                }
            }
            tiles.Add(tile);
            return tile;
        }

        private static void ItemsControlLoaded(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                return;
            }
            // The interval is read here, at load time, not when the property changes. The default
            // of 0, or any negative value, leaves the control unrotated.
            var updateInterval = GetUpdateInterval(itemsControl);
            if (updateInterval <= 0)
            {
                return;
            }

            var presenter = itemsControl.FindChild<ItemsPresenter>();
            // The panel template is searched with the ItemsPresenter as its templated parent,
            // because the panel instance lives inside the presenter.
            var p = itemsControl.ItemsPanel.FindName(TilesGrid, presenter);
            if (p == null)
            {
                throw new Exception($"The '{nameof(ItemsControl)}' needs a '{nameof(Grid)}' with name '{TilesGrid}' as '{nameof(ItemsControl.ItemsPanel)}'.");
            }
            AddTile(ActiveTiles, itemsControl, updateInterval)?.StartTimer();
        }

        private static void ItemsControlUnloaded(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                return;
            }
            RemoveTile(ActiveTiles, itemsControl);
        }

        /// <summary>
        /// Only wires Loaded and Unloaded; the new value itself takes effect the next time the
        /// control loads.
        /// </summary>
        private static void OnUpdateIntervalChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var itemsControl = depObject as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }

            itemsControl.RegistControlEvent(FrameworkElement.LoadedEvent, () => ItemsControlLoaded(itemsControl), true);
            itemsControl.RegistControlEvent(FrameworkElement.UnloadedEvent, () => ItemsControlUnloaded(itemsControl), true);
        }

        /// <summary>
        /// Disposes and removes only the first updater that belongs to this ItemsControl, then
        /// stops searching.
        /// </summary>
        private static void RemoveTile(IList<TileUpdater> tiles, ItemsControl itemsControl)
        {
            for (var i = 0; i < tiles.Count; i++)
            {
                if (!Equals(tiles[i].ItemsControl, itemsControl))
                {
                    continue;
                }
                tiles[i].Dispose();
                tiles.RemoveAt(i);
                break;
            }
        }

        #endregion

        #region UpdateInterval

        public static readonly DependencyProperty UpdateIntervalProperty = DependencyProperty.RegisterAttached("UpdateInterval",
            typeof(double), typeof(TilesBehavior), new PropertyMetadata(0.0, OnUpdateIntervalChanged));
        /// <summary>
        /// Shared by every ItemsControl that uses the behavior. It is only touched from Loaded and
        /// Unloaded handlers, so it is accessed on the UI thread.
        /// </summary>
        private static readonly List<TileUpdater> ActiveTiles = new List<TileUpdater>();

        public static double GetUpdateInterval(DependencyObject obj)
        {
            return (double)obj.GetValue(UpdateIntervalProperty);
        }

        public static void SetUpdateInterval(DependencyObject obj, double value)
        {
            obj.SetValue(UpdateIntervalProperty, value);
        }

        #endregion
    }

    /// <summary>
    /// Owns the timer and fade animations for a single ItemsControl. It is created by
    /// TilesBehavior.AddTile, started with StartTimer, and stopped by Dispose.
    /// </summary>
    internal class TileUpdater : IDisposable
    {
        #region Fields and Constructor

        /// <summary>
        /// Upper bound for the fade duration, however long the update interval is.
        /// </summary>
        private readonly TimeSpan _maxAnimationKeyTime = TimeSpan.FromSeconds(2);
        private readonly KeyTime _animationKeyTime;
        private readonly TimeSpan _updateInterval;
        private DispatcherTimer _updateTimer;

        public TileUpdater(ItemsControl itemsControl, TimeSpan updateInterval)
        {
            ItemsControl = itemsControl;
            _updateInterval = updateInterval;

            // The fade lasts a quarter of the interval, capped at two seconds. For example, a 4 s
            // interval gives a 1 s fade, and a 20 s interval gives 5 s, which is capped to 2 s.
            var animationKeyTime = TimeSpan.FromTicks(_updateInterval.Ticks / 4);
            if (animationKeyTime > _maxAnimationKeyTime)
            {
                animationKeyTime = _maxAnimationKeyTime;
            }
            _animationKeyTime = KeyTime.FromTimeSpan(animationKeyTime);

            // Shows item 0 right away, so the first tick moves on to item 1.
            UpdateChildrenVisibility(0);
        }
        #endregion

        /// <summary>
        /// AddTile reads this flag to purge stale updaters. The Display attribute keeps it out of
        /// fields generated from DataAnnotations metadata.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public bool IsDisposed { get; private set; }

        #region Private Methods

        public ItemsControl ItemsControl { get; private set; }

        #region Implementation of IDisposable

        /// <summary>
        /// Unhooks Tick so the timer no longer calls back into this instance, and clears
        /// ItemsControl. After this, the updater must not be started again.
        /// </summary>
        public void Dispose()
        {
            if (_updateTimer != null)
            {
                _updateTimer.Stop();
                _updateTimer.Tick -= OnUpdateTimerTick;
            }
            _updateTimer = null;
            ItemsControl = null;
            IsDisposed = true;
        }
        #endregion 

        /// <summary>
        /// Fades opacity from 1 to 0 over the key time. Visibility switches to Collapsed only at
        /// the end, so the fade-out stays visible.
        /// </summary>
        private Storyboard GetInvisibleStoryboard(FrameworkElement frameworkElement)
        {
            var storyboard = new Storyboard();

            var animation = new DoubleAnimationUsingKeyFrames();
            animation.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0)),
                Value = 1.0
            });
            animation.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = _animationKeyTime,
                Value = 0.0
            });
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(animation, frameworkElement);
            storyboard.Children.Add(animation);

            var objectanimation = new ObjectAnimationUsingKeyFrames();
            objectanimation.KeyFrames.Add(new DiscreteObjectKeyFrame
            {
                KeyTime = _animationKeyTime,
                Value = Visibility.Collapsed
            });
            Storyboard.SetTargetProperty(objectanimation, new PropertyPath(UIElement.VisibilityProperty));
            Storyboard.SetTarget(objectanimation, frameworkElement);
            storyboard.Children.Add(objectanimation);

            return storyboard;
        }

        /// <summary>
        /// Returns the index after the first Visible container, wrapping to 0. With three items, a
        /// visible item at index 2 gives 0, and one at index 0 gives 1. If no container is visible,
        /// it also returns 0. Because the fade takes at most a quarter of the interval, the
        /// previous transition has finished by the time the next tick reads Visibility.
        /// </summary>
        private int GetNextVisibleItemIndex(IList<DependencyObject> tileItems)
        {
            var visibleItem = tileItems.Cast<FrameworkElement>().FirstOrDefault(element => element != null && element.Visibility == Visibility.Visible);
            if (visibleItem == null)
            {
                return 0;
            }
            var currentVisibleIndex = tileItems.IndexOf(visibleItem);

            return currentVisibleIndex == tileItems.Count - 1 ? 0 : ++currentVisibleIndex;
        }

        /// <summary>
        /// Sets Visibility to Visible at time 0 so the element can be seen while its opacity rises
        /// from 0 to 1.
        /// </summary>
        private Storyboard GetVisibleStoryboard(FrameworkElement frameworkElement)
        {
            var storyboard = new Storyboard();

            var animation = new DoubleAnimationUsingKeyFrames();
            animation.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0)),
                Value = 0.0
            });
            animation.KeyFrames.Add(new EasingDoubleKeyFrame
            {
                KeyTime = _animationKeyTime,
                Value = 1.0
            });
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(animation, frameworkElement);
            storyboard.Children.Add(animation);

            var objectanimation = new ObjectAnimationUsingKeyFrames();
            objectanimation.KeyFrames.Add(new DiscreteObjectKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0)),
                Value = Visibility.Visible
            });
            Storyboard.SetTargetProperty(objectanimation, new PropertyPath(UIElement.VisibilityProperty));
            Storyboard.SetTarget(objectanimation, frameworkElement);
            storyboard.Children.Add(objectanimation);

            return storyboard;
        }

        private void OnUpdateTimerTick(object sender, EventArgs args)
        {
            // The timer is stopped while the containers are updated and restarted afterwards. With
            // exactly one item, the method returns before restarting, so rotation ends for this
            // updater.
            _updateTimer.Stop();
            if (ItemsControl.ItemContainerGenerator.Items.Count == 1)
            {
                return;
            }
            UpdateChildrenVisibility();
            _updateTimer.Start();
        }

        private void SetItemVisibility(IEnumerable<DependencyObject> tileItems, DependencyObject nextVisibleItem)
        {
            foreach (var tileItem in tileItems)
            {
                var item = tileItem as FrameworkElement;
                if (item == null)
                {
                    continue;
                }
                // Every container gets a storyboard: the chosen one fades in and all the others
                // fade out. Containers that are not FrameworkElements are skipped.
                var storyboard = Equals(tileItem, nextVisibleItem) ? GetVisibleStoryboard(item) : GetInvisibleStoryboard(item);
                item.BeginStoryboard(storyboard);
            }
        }

        public void StartTimer()
        {
            // Creates a fresh timer on each call, so it must run after construction; Dispose
            // detaches it again.
            _updateTimer = new DispatcherTimer { Interval = _updateInterval };
            _updateTimer.Tick += OnUpdateTimerTick;
            _updateTimer.Start();
        }

        /// <summary>
        /// Collects one container per item index. A given initial index is used as is; otherwise
        /// the next index is worked out from the current Visibility of the containers.
        /// </summary>
        private void UpdateChildrenVisibility(int? initalIndex = null)
        {
            var tileItems = new List<DependencyObject>();
            for (var i = 0; i < ItemsControl.Items.Count; i++)
            {
                tileItems.Add(ItemsControl.ItemContainerGenerator.ContainerFromIndex(i));
            }

            var nextVisibleItemIndex = initalIndex ?? GetNextVisibleItemIndex(tileItems);

            SetItemVisibility(tileItems, ItemsControl.ItemContainerGenerator.ContainerFromIndex(nextVisibleItemIndex));
        }

        #endregion
    }
}

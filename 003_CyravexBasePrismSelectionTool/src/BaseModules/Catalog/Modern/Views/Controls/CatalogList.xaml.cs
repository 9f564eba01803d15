/*
 * Code-behind for a WPF list control that exposes the catalog items, a select-item command, a
 * compare flag and a show-info command as dependency properties for XAML binding. When its list
 * box loads, it scrolls the first catalog item view model marked as pre-selected into view.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Controls
{
   using System.Collections;
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
   using Cyravex.Business.SelectionTool.Model;

   public partial class CatalogList
   {
      /// <summary/>
      public static readonly DependencyProperty CatalogItemsProperty = DependencyProperty.Register("CatalogItems",
                                                                                                  typeof(IEnumerable),
                                                                                                  typeof(CatalogList),
                                                                                                  new PropertyMetadata(null));

      /* Control dependency properties */

      /// <summary/>
      public static readonly DependencyProperty SelectItemCommandProperty =
         DependencyProperty.RegisterAttached("SelectItemCommand",
                                             typeof(ICommand),
                                             typeof(CatalogList),
                                             new PropertyMetadata(null));

      /// <summary>
      /// Registered as an attached property with a default of false, so an unset value reads as
      /// false rather than null.
      /// </summary>
      public static readonly DependencyProperty ShowCompareProperty = DependencyProperty.RegisterAttached("ShowCompare",
                                                                                                          typeof(bool),
                                                                                                          typeof(CatalogList),
                                                                                                          new PropertyMetadata(false));

      public static readonly DependencyProperty ShowInfoCommandProperty = DependencyProperty.RegisterAttached("ShowInfoCommand",
                                                                                                              typeof(ICommand),
                                                                                                              typeof(CatalogList),
                                                                                                              new PropertyMetadata(null));

      /// <summary/>
      public CatalogList()
      {
         // Loads the control's XAML markup; the named elements and the Loaded handler below depend
         // on this call.
         InitializeComponent();
      }

      /// <summary>Represents all items in the Catalog-Control (directly).</summary>
      public IEnumerable CatalogItems
      {
         // Defaults to null until a binding or caller sets it, so consumers of this property must
         // handle null.
         get { return (IEnumerable)GetValue(CatalogItemsProperty); }
         set { SetValue(CatalogItemsProperty, value); }
      }

      public ICommand SelectItemCommand
      {
         get { return (ICommand)GetValue(SelectItemCommandProperty); }
         set { SetValue(SelectItemCommandProperty, value); }
      }

      public bool ShowCompare
      {
         // The unboxing cast cannot fail on null because the registered default is false.
         get { return (bool)GetValue(ShowCompareProperty); }
         set { SetValue(ShowCompareProperty, value); }
      }

      public ICommand ShowInfoCommand
      {
         get { return (ICommand)GetValue(ShowInfoCommandProperty); }
         set { SetValue(ShowInfoCommandProperty, value); }
      }

      /// <summary>
      /// Handles the Loaded event of a list box; any sender that is not a ListBox is ignored.
      /// </summary>
      private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs args)
      {
         var listbox = sender as ListBox;
         if (null == listbox)
         {
            return;
         }

         // Walks the items in display order and stops at the first pre-selected one, so at most
         // one item is scrolled to. If none is flagged, the list keeps its scroll position.
         foreach (var item in listbox.Items)
         {
            // Items of other types are skipped because only CatalogItemViewModel carries the
            // IsPreSelect flag.
            var viewmodel = item as CatalogItemViewModel;
            if (null == viewmodel)
            {
               continue;
            }

            if (viewmodel.IsPreSelect)
            {
               listbox.ScrollIntoView(viewmodel);
               return;
            }
         }
      }
   }
}

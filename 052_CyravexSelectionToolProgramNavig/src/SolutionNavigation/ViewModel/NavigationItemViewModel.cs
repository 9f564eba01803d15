using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel
{
  /// <summary>
  /// Node of the solution tree wrapping one Identifiable. Children come from GetChildren and are
  /// rebuilt on Refresh; each node keeps its own selection flag.
  /// </summary>
  public abstract class NavigationItemViewModel : ViewModelBase
  {
    private ObservableCollection<NavigationItemViewModel> _children;
    private bool _isSelected;
    private string _name;
    private string _sortName;

    protected NavigationItemViewModel( SolutionNavigationModel model, Identifiable item )
    {
      Model = model;
      Item = item;
    }

    public virtual bool CanBeSelected
    {
      get { return true; }
    }

    public ObservableCollection<NavigationItemViewModel> Children
    {
      get { return _children ?? ( _children = new ObservableCollection<NavigationItemViewModel>() ); }
    }

    public virtual bool IsIndented
    {
      get { return true; }
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        if ( _isSelected == value )
          return;
        _isSelected = value;
        RaisePropertyChanged( () => IsSelected );
      }
    }

    public Identifiable Item { get; private set; }

    public string Name
    {
      get { return _name; }
      set
      {
        _name = value;
        RaisePropertyChanged( () => Name );
        RefreshSortName();
      }
    }

    public string SortName
    {
      get { return _sortName; }
      protected set
      {
        _sortName = value;
        RaisePropertyChanged( () => SortName );
      }
    }

    protected SolutionNavigationModel Model { get; private set; }

    /// <summary>
    /// Leads SortName; lower values sort first.
    /// </summary>
    protected virtual int SortPriority
    {
      get { return 9; }
    }

    /// <summary>
    /// This node first, then its descendants depth first.
    /// </summary>
    public IEnumerable<NavigationItemViewModel> GetAsFlatList()
    {
      yield return this;
      foreach ( NavigationItemViewModel child in Children.SelectMany( child => child.GetAsFlatList() ) )
        yield return child;
    }

    /// <summary>
    /// The nodes above the item, from this node down to its direct parent; empty when the item is
    /// not below this node.
    /// </summary>
    public IEnumerable<NavigationItemViewModel> GetParents( Identifiable item )
    {
      foreach ( NavigationItemViewModel child in Children )
      {
        if ( child.Item == item )
          return new[] { this };

        List<NavigationItemViewModel> parents = child.GetParents( item ).ToList();
        if ( parents.Any() )
          return new[] { this }.Concat( parents );
      }
      return Enumerable.Empty<NavigationItemViewModel>();
    }

    public override void Refresh()
    {
      Reset();
      foreach ( NavigationItemViewModel child in GetChildren() )
      {
        Children.Add( child );
        child.Refresh();
      }
      Name = Item.Name;
    }

    public override void Reset()
    {
      foreach ( NavigationItemViewModel child in Children )
        child.Reset();
      Children.Clear();
      base.Reset();
    }

    public void SelectItems( IEnumerable<Identifiable> items )
    {
      List<Identifiable> identifiables = items.ToList();
      if ( identifiables.Contains( Item ) )
        IsSelected = true;

      foreach ( NavigationItemViewModel child in Children )
        child.SelectItems( identifiables );
    }

    public void UnselectAll()
    {
      foreach ( NavigationItemViewModel item in GetAsFlatList() )
        item.IsSelected = false;
    }

    protected abstract IEnumerable<NavigationItemViewModel> GetChildren();

    /// <summary>
    /// Priority leads the key, name breaks ties, e.g. "1#####Plant".
    /// </summary>
    protected virtual void RefreshSortName()
    {
      SortName = SortPriority + "#####" + Name;
    }
  }
}

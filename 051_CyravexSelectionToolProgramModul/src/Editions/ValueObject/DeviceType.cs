/*
 * Models a named device-type node with child entries in SummaryItems, a nullable hidden flag and
 * an expanded flag that starts as true. Setting IsHidden pushes the same value to every child
 * through the child's own setter, so it repeats down the tree, then notifies listeners.
 */
using System;
using System.Collections.Generic;
using Cyravex.ComponentModel;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ValueObject
{
  class DeviceType : NotificationObject
  {
    #region Constructors

    public DeviceType(string name, bool? isHidden)
    {
      // The list must exist before IsHidden is assigned, because the IsHidden setter iterates it.
      SummaryItems = new List<DeviceType>();
      Name = name;
      IsHidden = isHidden;
      IsExpanded = true;
    }

    #endregion

    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        if (value.Equals(_isExpanded)) return;
        _isExpanded = value;
        OnPropertyChanged(() => IsExpanded);
      }
    }

    public bool? IsHidden
    {
      get { return _isHidden; }
      set
      {
        // There is no equality check, so every assignment, even of the current value, cascades to
        // the children and fires both the property change and IsHiddenChanged.
        _isHidden = value;

        foreach (var item in SummaryItems)
          item.IsHidden = value;

        OnPropertyChanged(() => IsHidden);
        IsHiddenChanged?.Invoke();
      }
    }

    public string Name
    {
      get;
      set;
    }

    public List<DeviceType> SummaryItems
    {
      get;
      set;
    }

    public event Action IsHiddenChanged;

    private bool _isExpanded;
    private bool? _isHidden;
  }
}

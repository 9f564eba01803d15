/*
 * Base for options whose choices are the OptionValue nodes reached through the option's outgoing
 * graph edges. It keeps two lists: Values, the current selection, whose members are flagged
 * Selected, and UserValues, the user's own choice, whose members are flagged UserSelected. Both
 * Value setters pass through AddValues, which ignores values that are not among the option's
 * targets and, in single-selection modes, clears the list first. ResetToUserOrDefault selects the
 * defaults or nothing, then reapplies any user-selected values; making the option visible again
 * also reapplies them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Attributes;

namespace Cyravex.Business.ProductDefinition.Model.Structure {
  [Serializable]
  public abstract class ListOptionBase : Option {

    private bool _allowEmptyItem;
    private int _count;
    private int _defaultCount;
    /// <summary>
    /// Cleared whenever a user value is set; when true, a reset selects nothing instead of the
    /// defaults.
    /// </summary>
    private bool _emptyUserSelection;
    /// <summary>
    /// Both lists are created lazily by their getters, so they are never null.
    /// </summary>
    private List<OptionValue> _userValues;
    private List<OptionValue> _values;

    protected ListOptionBase(string name)
      : base(name) {
    }

    protected ListOptionBase(string name, string typeName, bool initializeId)
      : base(name, typeName, initializeId) {
    }

    protected ListOptionBase(string name, bool active, bool visible)
      : base(name, active, visible) {
    }

    protected ListOptionBase(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }

    [Persistent]
    public bool AllowEmptyItem {
      get {
        return _allowEmptyItem;
      }
      set {
        SetPropertyValue(() => AllowEmptyItem, value, ref _allowEmptyItem);
      }
    }

    [Persistent(false)]
    [Variable]
    public int Count {
      get {
        return _count;
      }
      set {
        SetPropertyValue(() => Count, value, ref _count);
      }
    }

    [Persistent]
    public int DefaultCount {
      get {
        return _defaultCount;
      }
      set {
        SetPropertyValue(() => DefaultCount, value, ref _defaultCount);
      }
    }

    [Persistent(false)]
    public bool EmptyUserSelection {
      get {
        return _emptyUserSelection;
      }
      set {
        SetPropertyValue(() => EmptyUserSelection, value, ref _emptyUserSelection);
      }
    }

    /// <summary>
    /// DefaultValue is metadata only and does not initialise this auto-property.
    /// </summary>
    [Persistent]
    [DefaultValue(SelectionModes.Single)]
    public SelectionModes SelectionMode {
      get;
      set;
    }

    [Persistent(false)]
    public override Value UserValue {
      get {
        return UserValues;
      }
      // A user value also becomes the current selection: the second call adds it to Values and
      // flags it Selected.
      set {
        AddValues(UserValues, value, true);
        AddValues(Values, value, false);
      }
    }

    public List<OptionValue> UserValues {
      get {
        return _userValues ?? (_userValues = new List<OptionValue>());
      }
    }

    [Persistent(false)]
    [Variable]
    public override Value Value {
      get {
        return Values;
      }
      set {
        AddValues(Values, value, false);
      }
    }

    public List<OptionValue> Values {
      get {
        return _values ?? (_values = new List<OptionValue>());
      }
    }

    [Variable]
    [Persistent(false)]
    public override bool Visible {
      get {
        return base.Visible;
      }
      set {
        // Returning early on no change means RestoreUserSelection runs only on a change to
        // visible.
        if (base.Visible == value) {
          return;
        }
        base.Visible = value;
        if (base.Visible) {
          RestoreUserSelection();
        }
      }
    }

    private void AddValue(ICollection<OptionValue> list, OptionValue value, bool setByUser) {
      // Values that are not targets of this option's edges are dropped without being added or
      // flagged.
      if (!GetOptionValues().Contains(value)) {
        return;
      }

      // Duplicates are not re-added, but the flag is still set.
      if (!list.Contains(value)) {
        list.Add(value);
      }

      if (setByUser) {
        value.UserSelected = true;
      }
      else {
        value.Selected = true;
      }
    }

    private void AddValues(ICollection<OptionValue> list, Value value, bool setByUser) {
      if (value is null) {
        return;
      }

      if (setByUser) {
        EmptyUserSelection = false;
      }

      // In single modes the matching list is emptied first, so a new value replaces the old one
      // instead of joining it.
      if (IsSingleSelection()) {
        if (setByUser) {
          ClearUserSelection();
        }
        else {
          ClearSelection();
        }
      }

      // A single OptionValue takes precedence over ListValue; if both are null, only the clearing
      // above has any effect.
      if (null != value.OptionValue) {
        AddValue(list, value.OptionValue, setByUser);
      }
      else if (value.ListValue != null) {
        foreach (OptionValue val in value.ListValue) {
          AddValue(list, val, setByUser);
        }
      }
    }

    private void ClearSelection() {
      // Flags are reset before the list is emptied, so no value stays marked Selected once it has
      // left the list.
      foreach (OptionValue val in Values) {
        val.Selected = false;
      }

      Values.Clear();
    }

    private void ClearUserSelection() {
      foreach (OptionValue val in UserValues) {
        val.UserSelected = false;
      }

      UserValues.Clear();
    }

    protected IEnumerable<OptionValue> GetOptionValues() {
      // Non-OptionValue targets are filtered out by OfType.
      return GetOutgoingEdges(Graph.AggregationType.All).Select(edge => edge.Target).OfType<OptionValue>();
    }

    public bool IsSingleSelection() {
      // SingleCount is treated as single selection as well.
      return SelectionModes.Single == SelectionMode || SelectionModes.SingleCount == SelectionMode;
    }

    public override void ResetToUserOrDefault() {
      base.ResetToUserOrDefault();
      ClearSelection();

      if (EmptyUserSelection) {
        Value = new Value(new List<OptionValue>());
      }
      else {
        // With no defaults this yields an empty list, which still clears and sets the selection.
        List<OptionValue> values = GetOptionValues().Where(optionValue => optionValue.IsDefault()).ToList();
        Value = new Value(values);
      }

      // Runs after the defaults are applied; in single mode the Value setter clears first, so the
      // user's choice replaces the defaults.
      RestoreUserSelection();
      Count = DefaultCount;
    }

    private void RestoreUserSelection() {
      // Any null edge aborts the restore and leaves the current selection untouched.
      if (Edges.Any(localEdge => null == localEdge)) {
        return;
      }

      List<OptionValue> userValues = GetOptionValues().Where(optionValue => optionValue.UserSelected).ToList();

      // Without user-selected values the defaults chosen above stay in place.
      if (!userValues.Any()) {
        return;
      }

      Value = new Value(userValues);
    }

  }
}

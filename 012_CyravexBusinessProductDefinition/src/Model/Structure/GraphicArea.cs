/*
 * Describes a named area with four optional coordinates, a background colour and a hidden flag,
 * each persisted through SetPropertyValue. The hidden state has a persisted default,
 * DefaultIsHidden, and ResetToUserOrDefault copies that default into IsHidden after the base reset
 * has run.
 */
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Attributes;

namespace Cyravex.Business.ProductDefinition.Model.Structure {
  [Serializable]
  [DebuggerDisplay("Name={Name}, X1={X1}, Y1={Y1}, X2={X2}, Y2={Y2}, Selected={Selected}")]
  public class GraphicArea : OptionValue {

    private string _backgroundColor;
    private bool _defaultIsHidden;
    private bool _isHidden;
    /// <summary>
    /// Coordinates are nullable, so an unset coordinate stays null instead of reading as 0.
    /// </summary>
    private double? _x1;
    private double? _x2;
    private double? _y1;
    private double? _y2;

    public GraphicArea(string name)
      : base(name) {
      DefaultIsHidden = false;
    }

    public GraphicArea(string name, string typeName, bool initializeId)
      : base(name, typeName, initializeId) {
      DefaultIsHidden = false;
    }

    /// <summary>
    /// Does not assign DefaultIsHidden, so it keeps the field default of false.
    /// </summary>
    public GraphicArea(string name, bool active, bool visible)
      : base(name, active, visible) {
    }

    /// <summary>
    /// Chains to the three-argument constructor first, then overrides the default hidden state.
    /// </summary>
    public GraphicArea(string name, bool active, bool visible, bool isHidden)
      : this(name, active, visible) {
      // Only the default is set here; IsHidden itself stays false until ResetToUserOrDefault
      // copies this value into it.
      DefaultIsHidden = isHidden;
    }

    protected GraphicArea(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }

    [Persistent]
    public string BackgroundColor {
      get {
        // A null or empty stored colour reads as white, so the getter never returns null or empty;
        // assigning "" makes the area report "#ffffff" again.
        if (string.IsNullOrEmpty(_backgroundColor)) {
          return "#ffffff";
        }
        return _backgroundColor;
      }
      set {
        SetPropertyValue(() => BackgroundColor, value, ref _backgroundColor);
      }
    }

    [Persistent]
    public bool DefaultIsHidden {
      get {
        return _defaultIsHidden;
      }
      set {
        SetPropertyValue(() => DefaultIsHidden, value, ref _defaultIsHidden);
      }
    }

    [Persistent]
    [Variable]
    public bool IsHidden {
      get {
        return _isHidden;
      }
      set {
        SetPropertyValue(() => IsHidden, value, ref _isHidden);
      }
    }

    [Persistent]
    public double? X1 {
      get {
        return _x1;
      }
      set {
        SetPropertyValue(() => X1, value, ref _x1);
      }
    }

    [Persistent]
    public double? X2 {
      get {
        return _x2;
      }
      set {
        SetPropertyValue(() => X2, value, ref _x2);
      }
    }

    [Persistent]
    public double? Y1 {
      get {
        return _y1;
      }
      set {
        SetPropertyValue(() => Y1, value, ref _y1);
      }
    }

    [Persistent]
    public double? Y2 {
      get {
        return _y2;
      }
      set {
        SetPropertyValue(() => Y2, value, ref _y2);
      }
    }

    public override void ResetToUserOrDefault() {
      base.ResetToUserOrDefault();
      // Applied after the base reset so any hidden state from user interaction is replaced by the
      // default, e.g. DefaultIsHidden true hides the area again.
      IsHidden = DefaultIsHidden;
    }

  }
}

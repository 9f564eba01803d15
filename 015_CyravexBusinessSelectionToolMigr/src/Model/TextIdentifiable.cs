/*
 * A base for identifiable, observable model objects. Property setters call NotifyPropertyChanged,
 * which wraps the property name and old value into an ObjectChanged event. Subclasses can route
 * child events through OnObjectChanged. Both paths stay silent while RaiseEvents is false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Cyravex.ComponentModel;
using Cyravex.Reflection;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
  [DebuggerDisplay("Id={Id}, TextId={TextId}, Sort={Sort}, InvolvedObjects={InvolvedObjects}")]
  public abstract class TextIdentifiable : IIdentifiable, INotifyObjectChanged
  {
    private Ids _id;
    private string _textId;

    protected TextIdentifiable(Ids id, string textId)
    {
      // RaiseEvents still has its default of false here, so these assignments raise nothing.
      // Events are enabled only at the end.
      Id = id;
      TextId = textId;
      RaiseEvents = true;
    }


    public int Sort { get; set; }


    protected void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression,
      object oldValue)
    {
      if (RaiseEvents == false)
        return;

      // The name is taken from the lambda, as in () => Value giving "Value".
      var name = ReflectionHelper.GetPropertyName(propertyExpression);

      OnObjectChanged(this, new ObjectChangedEventArgs(this, new PropertyChangedEventArgs(name), oldValue));
    }

    protected virtual void OnObjectChanged(object sender, ObjectChangedEventArgs e)
    {
      // Checked again because subclasses forward child events here directly, bypassing
      // NotifyPropertyChanged.
      if (RaiseEvents == false)
        return;

      // Re-wraps the event args with this object as sender, so listeners see the outermost object.
      ObjectChanged?.Invoke(this, new ObjectChangedEventArgs(e));
    }

    public event ObjectChangedEventHandler ObjectChanged;

    public Ids Id
    {
      get { return _id; }
      set
      {
        var oldValue = _id;
        _id = value;

        NotifyPropertyChanged(() => Id, oldValue);
      }
    }

    public string TextId
    {
      get { return _textId; }
      set
      {
        var oldValue = _textId;
        _textId = value;
        NotifyPropertyChanged(() => TextId, oldValue);
      }
    }


    public virtual void Dispose()
    {
    }


    /// <summary>
    /// Identity is by Id alone. TextId and other state are ignored, and null never matches.
    /// </summary>
    public bool Equals(IIdentifiable<Ids> other)
    {
      if (other != null)
        return Id.Equals(other.Id);

      return false;
    }

    public IEnumerable<object> InvolvedObjects { get; set; }

    /// <summary>
    /// False suppresses both this object's own notifications and any events forwarded through it.
    /// </summary>
    public bool RaiseEvents { get; set; }
  }
}

/*
 * Makes a transition fire only when a caller hands it a trigger. FireTrigger runs the compiled
 * predicate and raises EventTriggered with this transition when the predicate passes. A predicate
 * is required, because the base constructor throws on null.
 */
using System;
using System.Linq.Expressions;

namespace Cyravex.State
{
  public class EventBasedTransition<TTrigger> : Transition<TTrigger>, IEventBasedTransition
  {
    public EventBasedTransition(IState source, IState target, Expression<Predicate<TTrigger>> predicate)
      : base(source, target, predicate)
    {
    }

    public event Action<ITransitionBase> EventTriggered;

    public override object Clone()
    {
       // The predicate expression is deep-cloned so that the copy does not share the original
       // expression tree.
       var predicate = ObjectExtension.DeepClone(this.Predicate, false) as Expression<Predicate<TTrigger>>;
       var transition = new EventBasedTransition<TTrigger>(this.Source, this.Target, predicate);

       this.CopyPropertiesTo(transition);

       return transition;
    }

    /// <summary>
    /// fire the trigger manually
    /// </summary>
    public void FireTrigger(TTrigger trigger)
    {
       if (this.Trigger.Execute(trigger))
       {
          // With no subscriber, a passing trigger does nothing and raises no error.
          if (this.EventTriggered != null)
          {
             this.EventTriggered(this);
          }
       }
   }
 }
}

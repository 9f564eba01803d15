using System;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace Cyravex.State
{
   /// <summary>
   /// transition from the source state, if the trigger is valid into the target state
   /// </summary>
   /// <typeparam name="TTrigger">transition type</typeparam>
   [DebuggerDisplay("Source={Source}, Target={Target}, Predicate={Predicate}, TriggerType={TriggerType}")]
   public class Transition<TTrigger> : TransitionBase, ITransition<TTrigger>
   {
      public Transition(IState source, IState target)
         : base(source, target)
      {
         // Without a predicate the trigger accepts everything. Predicate stays null, and Clone
         // then uses this constructor again.
         this.Trigger = new NormalizedPredicate<TTrigger>(trigger => true);
      }
    
      public Transition(IState source, IState target, Expression<Predicate<TTrigger>> predicate)
         :base(source, target)
      {
         if (predicate == null)
         {
             throw new ArgumentNullException("predicate");
         }

         this.Predicate = predicate;
         this.Trigger = new NormalizedPredicate<TTrigger>(predicate.Compile());
         this.Type = "TriggerTransition";
      }

      public override object Clone()
      {
         // The predicate is deep-cloned so the copy does not share the expression tree with the
         // original.
         var transition = this.Predicate == null
            ? new Transition<TTrigger>(this.Source, this.Target)
            : new Transition<TTrigger>(this.Source, this.Target, ObjectExtension.DeepClone(this.Predicate, false) as Expression<Predicate<TTrigger>>);

         this.CopyPropertiesTo(transition);

         return transition;
      }

      public Expression<Predicate<TTrigger>> Predicate
      {
         get;
         protected set;
      }

      public Type TriggerType
      {
         get
         {
          // The compile-time type argument, which may differ from the runtime type Process uses to
          // look up transitions.
          return typeof(TTrigger);
         }
      }

      /// <summary>
      /// transition from the transition source state into the transition target state if Trigger condition is valid
      /// </summary>
      public virtual NormalizedPredicate Trigger
      {
         get;
         protected set;
      }
   }
}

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
         // Without a predicate the trigger accepts everything. Predicate stays null, which Clone
         // then passes on to the checked constructor.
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
         var predicate = ObjectExtension.DeepClone(this.Predicate, false) as Expression<Predicate<TTrigger>>;
         var transition = new Transition<TTrigger>(this.Source, this.Target, predicate);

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

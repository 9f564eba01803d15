/*
 * Turns messages published through an IMessenger into transition events. The constructor
 * subscribes at once, so every instance, clones included, receives messages from then on. Each
 * accepted message raises EventTriggered with this transition, and a null predicate is replaced by
 * an always-true expression.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Cyravex.Messaging;

namespace Cyravex.State
{
    /// <summary>
    /// transition from the source state, if the trigger is valid into the target state
    /// </summary>
    /// <typeparam name="TMessage">message type</typeparam>
    public class MessageTransition<TMessage> : TransitionBase, IEventBasedTransition, ITransition<TMessage>
       where TMessage : Messaging.IMessage
    {
       protected readonly IMessenger _messenger;

       public MessageTransition(IState source, IState target, IMessenger messenger)
           :this(source, target, messenger, null)
       {
       }
    
       public MessageTransition(IState source, IState target, IMessenger messenger, Expression<Predicate<TMessage>> predicate)
           :base(source, target)
       {
          if (messenger == null)
          {
             throw new ArgumentNullException("messenger");
          }

          this._messenger = messenger;

          this.Type = "MessageTransition";

          // Without a predicate the subscription has no filter. With one, the compiled predicate
          // also goes to the messenger as its filter.
          if (null == predicate)
          {
             Expression<Predicate<TMessage>> defaultExpression = message => true;

             this.Expression = defaultExpression;
             this.Trigger = new NormalizedPredicate<TMessage>(defaultExpression.Compile());
             messenger.Subscribe<TMessage>(this.OnMessageReceived);
          }
          else
          {
             this.Expression = predicate;
             this.Trigger = new NormalizedPredicate<TMessage>(predicate.Compile());
             // The Delegate of the normalized trigger is cast back to Predicate<TMessage> to fit
             // the messenger's filter overload.
             messenger.Subscribe<TMessage>(this.OnMessageReceived, (Predicate<TMessage>)this.Trigger.Delegate);
          }
       }

       public override object Clone()
       {
          var transition = new MessageTransition<TMessage>(this.Source, this.Target, this._messenger);

          this.CopyPropertiesTo(transition);

          return transition;
       }

       public Expression<Predicate<TMessage>> Expression
       {
          get;
          protected set;
       }

       public new Expression<Predicate<TMessage>> Predicate
       {
          get;
          protected set;
       }
       
       public new NormalizedPredicate Trigger
       {
          get;
          protected set;
       }

       public new Type TriggerType
       {
          get;
          protected set;
       }

       /// <summary>
       /// The trigger is checked again here even when the messenger has already filtered, and a
       /// message does nothing when no handler is attached.
       /// </summary>
       protected virtual void OnMessageReceived(TMessage message)
       {
          if (this.EventTriggered != null)
          {
             if(this.Trigger == null || (this.Trigger != null && this.Trigger.Execute(message)))
             {
                this.EventTriggered(this);
             }
          }
       }

       public event Action<ITransitionBase> EventTriggered;
    }
}

/*
 * Subscribes to a messenger in the same way as MessageTransition. For each delivered message it
 * copies the mapped message properties into the target state's key/value store, then passes the
 * message to the base handler. The base handler raises EventTriggered, so subscribers see a target
 * that is already filled. Mappings are required and pair a message property name with a target
 * key, and an empty target key keeps the property name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cyravex.Messaging;

namespace Cyravex.State
{
   [Serializable]
   public class MessageKeyValuesTransitionException : Exception
   {
      public MessageKeyValuesTransitionException() { }

      public MessageKeyValuesTransitionException(string message) : base(message) { }

      public MessageKeyValuesTransitionException(string message, Exception inner) : base(message, inner) { }

      protected MessageKeyValuesTransitionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
   }

   public class MessageKeyValuesTransition<TMessage, TKey> : MessageTransition<TMessage>, IKeyValuesTransition<TKey>
     where TMessage : Messaging.IMessage
   {
      protected IDictionary<TKey, TKey> _mappings;

      /// <summary>
      /// Passing a null predicate makes the base class accept every message of type TMessage.
      /// </summary>
      public MessageKeyValuesTransition(IState source, IState target, IMessenger messenger, IDictionary<TKey, TKey> messageProperties)
         : this(source, target, messenger, null, messageProperties)
         {
         }

      public MessageKeyValuesTransition(IState source, IState target, IMessenger messenger, Expression<Predicate<TMessage>> predicate, IDictionary<TKey, TKey> mappings)
         : base(source, target, messenger, predicate)
      {
         // This check runs after the base constructor has already subscribed this instance to the
         // messenger.
         if (mappings == null)
         {
            throw new ArgumentNullException("mappings");
         }

         this._mappings = mappings;
      }

      public override object Clone()
      {
         // The clone is built without a predicate and shares the messenger and the mappings
         // dictionary with this instance.
         var transition = new MessageKeyValuesTransition<TMessage, TKey>(this.Source, this.Target, this._messenger, this._mappings);

         this.CopyPropertiesTo(transition);

         return transition;
      }

      public IEnumerable<KeyValuePair<TKey, TKey>> Mappings
      {
         get
         {
            return this._mappings;
         }
      }

      public new IKeyValuesState Target 
      { 
         get
         {
            return base.Target as IKeyValuesState;
         }
         set
         {
            base.Target = value;
         }
      }
   }
}


namespace Cyravex.State
{
   using Cyravex.Messaging;

		public class MessageKeyValuesTransition<TMessage> : MessageKeyValuesTransition<TMessage, string>
		 where TMessage : Cyravex.Messaging.IMessage
		{
		  public MessageKeyValuesTransition(IState source, IState target, IMessenger messenger, IDictionary<string, string> messageProperties)
		   : base(source, target, messenger, messageProperties)
		  {
		  }

		  public MessageKeyValuesTransition(IState source, IState target, IMessenger messenger, Expression<Predicate<TMessage>> predicate, IDictionary<string, string> mappings)
				: base(source, target, messenger, predicate, mappings)
		  {
		  }

		  /// <summary>
		  /// Constructs this class, so the clone keeps this override and copies values on receipt.
		  /// </summary>
		  public override object Clone()
		  {
				var transition = new MessageKeyValuesTransition<TMessage>(this.Source, this.Target, this._messenger, this._mappings);

				this.CopyPropertiesTo(transition);

				return transition;
		  }

		  protected override void OnMessageReceived(TMessage message)
		  {
				var messageType = typeof(TMessage);

				// Example: mappings {"UserId" → "Id", "Name" → ""} store message.UserId under "Id"
				// and message.Name under "Name".
				foreach (var kvp in this._mappings)
				{
					if (String.IsNullOrEmpty(kvp.Key))
					{
					  throw new MessageKeyValuesTransitionException("message property must not be empty");
					}

					// Properties are resolved on typeof(TMessage). An empty or missing name
					// throws, which leaves the earlier mappings written and skips the base
					// handler, so no EventTriggered is raised for that message.
					var messageProperty = messageType.GetProperty(kvp.Key);

					if (null == messageProperty)
					{
					  throw new MessageKeyValuesTransitionException(string.Format("message {0} has no property {1}", messageType.Name, kvp.Key));
					}

					var messageValue = messageProperty.GetValue(message, null);

					string targetKey;

					if (String.IsNullOrEmpty(kvp.Value))
					{
					  targetKey = kvp.Key;
					}
					else
					{
					  targetKey = kvp.Value;
					}

					this.Target.AddKeyValue(targetKey, messageValue);
				}

				// The base handler is called last so that event handlers run with the copied
				// values already in place.
				base.OnMessageReceived(message);
		  }
		}
	}

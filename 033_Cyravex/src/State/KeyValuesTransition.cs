/*
 * Copies named values from a trigger object into the key/value store of the target state. Each
 * mapping pairs a trigger property name with the key under which the value is stored in the
 * target, and an empty target key reuses the property name. Target is redeclared to expose the
 * target as IKeyValuesState. The string-keyed subclass performs the copy through reflection on
 * TTrigger.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Cyravex.State
{
    [Serializable]
    public class KeyValuesTransitionException : Exception
    {
        public KeyValuesTransitionException() { }

        public KeyValuesTransitionException(string message) : base(message) { }

        public KeyValuesTransitionException(string message, Exception inner) : base(message, inner) { }

        protected KeyValuesTransitionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    
    public class KeyValuesTransition<TTrigger, TKey> : Transition<TTrigger>, IKeyValuesTransition<TTrigger, TKey>
    {
        /// <summary>
        /// The string-keyed subclass walks this dictionary in CopyValuesFromSourceToTarget.
        /// </summary>
        protected IDictionary<TKey, TKey> _mappings;
    
        public KeyValuesTransition(IState source, IState target, IDictionary<TKey, TKey> mappings)
            : base(source, target)
        {
          _mappings = mappings;
        }

        public KeyValuesTransition(IState source, IState target, Expression<Predicate<TTrigger>> predicate, IDictionary<TKey, TKey> mappings)
            :base(source, target, predicate)
        {
          _mappings = mappings;
        }

        public override object Clone()
        {
          // The clone receives the same mappings dictionary instance, so a change made through
          // either transition shows in both.
          var transition = new KeyValuesTransition<TTrigger, TKey>(this.Source, this.Target, this._mappings);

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
            // The as cast yields null when the target state does not implement IKeyValuesState.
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
		public class KeyValuesTransition<TTrigger> : Cyravex.State.KeyValuesTransition<TTrigger, string>
		 {
		  public KeyValuesTransition(IState source, IState target, System.Collections.Generic.IDictionary<string, string> mappings)
		   : base(source, target, mappings)
		  {
		  }

		  public KeyValuesTransition(IState source, IState target, System.Linq.Expressions.Expression<System.Predicate<TTrigger>> predicate, System.Collections.Generic.IDictionary<string, string> mappings)
		   : base(source, target, predicate, mappings)
		  {
		  }

       /// <summary>
       /// Mappings are applied in dictionary order, and the first bad mapping throws, so entries
       /// written before it remain in the target. Example: {"Id" → "OrderId", "Name" → ""} stores
       /// trigger.Id under "OrderId" and trigger.Name under "Name".
       /// </summary>
       protected void CopyValuesFromSourceToTarget(TTrigger trigger)
       {
         var triggerType = typeof(TTrigger);

         foreach (var kvp in this._mappings)
         {
            if (String.IsNullOrEmpty(kvp.Key))
            {
               throw new KeyValuesTransitionException("trigger property must not be empty");
            }

            // The lookup uses typeof(TTrigger) and not the trigger's runtime type, so a property
            // that exists only on a subclass is not found.
            var triggerProperty = triggerType.GetProperty(kvp.Key);

            if (null == triggerProperty)
            {
               throw new KeyValuesTransitionException(string.Format("trigger {0} has no property {1}", triggerType.Name, kvp.Key));
            }

            var triggerValue = triggerProperty.GetValue(trigger, null);

            string targetKey;

            if (String.IsNullOrEmpty(kvp.Value))
            {
               targetKey = kvp.Key;
            }
            else
            {
               targetKey = kvp.Value;
            }

            this.Target.AddKeyValue(targetKey, triggerValue);
         }
      }
		}
	}

/*
 * Wraps a one-argument Boolean predicate so callers can store and invoke it without knowing its
 * type argument. NormalizedFunc<T> copies the lambda's delegate, method, target and argument type
 * into the base's properties. NormalizedFunc then invokes the method by reflection after checking
 * the argument's runtime type, and matches other lambdas by method and target.
 */
using System;

namespace Cyravex {
	[System.Serializable]
	public class InvalidTypeParameterException : System.Exception {
		#region Constructors
		public InvalidTypeParameterException() {
		}

		public InvalidTypeParameterException(String message) : base(message) {
		}

		public InvalidTypeParameterException(String message, System.Exception inner) : base(message, inner) {
		}

		protected InvalidTypeParameterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
		}
		#endregion
	}

	public abstract class NormalizedFunc : NormalizedDelegate {
		#region Methods
		public Boolean Execute(Object obj) {
			try {
				var type = obj.GetType();
				// An argument whose type does not fit ArgumentType yields false, not an exception.
				if (false == (ArgumentType.IsAssignableFrom(type) || type.IsSubclassOf(ArgumentType))) {
					return false;
				}
				return (Boolean)Method.Invoke(Target, new Object[] { obj });
			} catch (System.Exception ex) {
				throw new MethodInvokeException(Method, ex);
			}
		}

		public virtual Boolean IsOfInstance<T>(System.Func<T, Boolean> lambda) {
			if (null == lambda) {
				return false;
			}
			if (Method != lambda.Method) {
				return false;
			}
			// Without a stored target, the lambda matches if it also has no target or its target's
			// type declares the method.
			return (null != Target) ? (Target == lambda.Target) : ((null == lambda.Target) || (Method.DeclaringType == lambda.Target.GetType()));
		}
		#endregion
	}

	[System.Diagnostics.DebuggerDisplay("ArgumentType={ArgumentType}, Delegate={Delegate}, DelegateType={DelegateType}, Method={Method}, Target={Target}")]
	public class NormalizedFunc<T> : NormalizedFunc {
		#region Constructor
		public NormalizedFunc(System.Func<T, Boolean> lambda) {
			if (null == lambda) {
				throw new System.ArgumentNullException();
			}
			ArgumentType = typeof(T);
			Delegate = lambda;
			DelegateType = lambda.GetType();
			Method = lambda.Method;
			Target = lambda.Target;
		}
		#endregion

		#region Casts
		public static implicit operator System.Func<T, Boolean>(NormalizedFunc<T> lambda) {
			return lambda.Delegate as System.Func<T, Boolean>;
		}
		#endregion
	}
}

/*
 * Exception for a failed reflective method call, with a message naming the method's reflected type
 * and the method.
 */
using System;

namespace Cyravex {
	[Serializable]
	public class MethodInvokeException : System.Exception {
		#region Constructor
		public MethodInvokeException(System.Reflection.MethodInfo methodInfo) : this(CreateMessage(methodInfo)) {
			if (null == methodInfo) {
				throw new ArgumentNullException("methodInfo");
			}
		}

		public MethodInvokeException(System.Reflection.MethodInfo methodInfo, System.Exception inner) : this(CreateMessage(methodInfo), inner) {
			if (null == methodInfo) {
				throw new ArgumentNullException("methodInfo");
			}
		}

		public MethodInvokeException(String message) : base(message) {
		}

		public MethodInvokeException(String message, System.Exception inner) : base(message, inner) {
		}

		/// <summary>
		/// Serialization constructor that the Serializable attribute needs to rebuild the
		/// exception.
		/// </summary>
		protected MethodInvokeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
		}
		#endregion

		#region Methods
		private static String CreateMessage(System.Reflection.MethodInfo methodInfo) {
			// For a method Run obtained through type Job, the message ends with "Job.Run".
			// ReflectedType is the type the MethodInfo came from, which can differ from the
			// declaring type.
			return String.Format("Error on invokation of method {0}.{1}", methodInfo.ReflectedType.Name, methodInfo.Name);
		}
		#endregion
	}
}

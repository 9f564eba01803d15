/*
 * Abstract holder that describes a delegate by its target object, method and types; derived
 * classes fill these values through the protected setters.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Cyravex
{
	/// <summary>
	/// Base class describing a delegate by its target, method and types.
	/// </summary>
	[DebuggerDisplay("ArgumentType={ArgumentType}, Delegate={Delegate}, DelegateType={DelegateType}, Method={Method}, Target={Target}")]
	public abstract class NormalizedDelegate : IDisposable
	{
		#region IDisposable

		/// <summary>
		/// Dispose releases nothing, since the class holds no resources of its own.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		#region Read-Only Properties

		public Type ArgumentType { get; protected set; }
		public object Delegate { get; protected set; }
		public Type DelegateType { get; protected set; }
		public MethodInfo Method { get; protected set; }
		public object Target { get; protected set; }

		#endregion
	}
}

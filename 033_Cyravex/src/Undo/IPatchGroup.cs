/*
 * Disposable group that runs its patch actions or their inverse actions.
 */
using System;

namespace Cyravex.Undo
{
	public interface IPatchGroup : IDisposable
	{
		#region Methods

		void CallPatchActions();

		void CallPatchInverseActions();

		#endregion
	}
}

/*
 * Patch group tied to a state, redeclaring both action calls with new.
 */
namespace Cyravex.Undo
{
	public interface IStatePatchGroup<TState> : IPatchGroup
	{
		#region Properties

		TState State { get; set; }

		#endregion

		#region Methods

		new void CallPatchActions();

		new void CallPatchInverseActions();

		#endregion
	}
}

/*
 * Patch group tied to a version, redeclaring both action calls with new.
 */
namespace Cyravex.Undo
{
	public interface IVersionPatchGroup<TVersion> : IPatchGroup
	{
		#region Properties

		TVersion Version { get; set; }

		#endregion

		#region Methods

		new void CallPatchActions();

		new void CallPatchInverseActions();

		#endregion
	}
}

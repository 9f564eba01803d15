/*
 * Patch kinds a factory builds: add, remove or replace.
 */
namespace Cyravex.Undo
{
	public enum PatchFactoryAction
	{
		Add,
		Remove,
		Replace
	}
}

/*
 * A patch group carrying a Version value; its Dispose resets Version to default before disposing
 * the patches.
 */
namespace Cyravex.Undo
{
    public class VersionPatchGroup<TPatchValue, TVersion> : PatchGroup<TPatchValue>, IVersionPatchGroup<TVersion>
    {
        public TVersion Version { get; set; }

        public new void Dispose()
        {
            Version = default(TVersion);
            base.Dispose();
        }
    }
}

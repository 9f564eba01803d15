/*
 * A patch group carrying a State value; its Dispose resets State to default before disposing the
 * patches.
 */
namespace Cyravex.Undo
{
    public class StatePatchGroup<TPatchValue, TState> : PatchGroup<TPatchValue>, IStatePatchGroup<TState>
    {
        public TState State { get; set; }

        public new void Dispose()
        {
            State = default(TState);

            base.Dispose();
        }
    }
}

/*
 * Immutable pairing of an Mlfb string with a count, both set once by the constructor.
 */
namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public class Dc24VoltRedundancyInfo
    {
        public int Count { get; private set; }
        public string Mlfb { get; private set; }

        public Dc24VoltRedundancyInfo(string mlfb, int count)
        {
            Count = count;
            Mlfb = mlfb;
        }
    }
}

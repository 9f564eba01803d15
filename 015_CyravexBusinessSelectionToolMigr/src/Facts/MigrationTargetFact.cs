/*
 * Rule fact whose Object is the mlfb string given to the constructor; it cannot be changed from
 * outside afterwards.
 */
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    public class MigrationTargetFact : IObjectFact<string>
    {
        #region Constructors
        public MigrationTargetFact(string mlfb)
        {
            Object = mlfb;
        }
        #endregion

        #region Properties
        public string Object { get; private set; }
        #endregion
    }
}

/*
 * Rule fact holding the source devices; the sequence is stored as passed, without a null check,
 * and cannot be replaced from outside.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    public class MigrationSourceFact : IFact
    {
        #region Constructors
        public MigrationSourceFact(IEnumerable<Device> devices)
        {
            Devices = devices;
        }
        #endregion

        #region Properties
        public IEnumerable<Device> Devices { get; private set; }
        #endregion
    }
}

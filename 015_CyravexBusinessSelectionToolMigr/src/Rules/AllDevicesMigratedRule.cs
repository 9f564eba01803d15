/*
 * Rule that fires once every device of the first migration source fact has a matching
 * device-migrated fact, and then records this by inserting an AllDevicesMigratedFact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules
{
    public class AllDevicesMigratedRule : BaseMigrationRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            var migratedFacts = FactLocator.Resolve<DeviceMigratedFact>(this);
            // A null result from Resolve stops the rule from firing.
            return migratedFacts != null && AllSourceDevicesMigrated(migratedFacts);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new AllDevicesMigratedFact(), this);
        }

        private bool AllSourceDevicesMigrated(IEnumerable<DeviceMigratedFact> migratedFacts)
        {
            // Only the first source fact is used, and First throws if none is resolved. Each
            // fact's Object is cast and compared with == against the device.
            return FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.All(device =>
                migratedFacts.Any(fact => (IdentifiableKeyValueContainer<string, string, object>) fact.Object == device));
        }
    }
}

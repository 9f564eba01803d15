/*
 * Checks that RulesLoader.Load puts seventeen rules on a fresh RulesEngine and creates exactly two
 * groups, in order: a general initial group and an Ipc group that admits a BoxIpc427E device but
 * not one of type "S71500".
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using IpcPromotionTool.Base.IpcPromotionTool.Rules;
using Xunit;

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    public class RulesLoaderTests
    {
        [Fact]
        public void Load_RegistersTheRulesAndGroupsTheIpcRulesForIpcDevices()
        {
            var engine = new RulesEngine();

            RulesLoader.Load(engine);

            Assert.Equal(17, engine.Rules.Count());
            var groups = engine.Groups.ToList();
            Assert.Equal(new[] { "Cyravex.SelectionTool.Business.Rules.GeneralInitial", "Cyravex.SelectionTool.Business.Rules.Ipc" }, groups.Select(group => group.Name));
            // A bare object passes, so the first group applies to any input.
            Assert.True(groups[0].MemberPredicate.Execute(new object()));
            Assert.True(groups[1].MemberPredicate.Execute(new Device("d", DeviceTypes.Ipc.BoxIpc427E)));
            Assert.False(groups[1].MemberPredicate.Execute(new Device("d", "S71500")));
        }
    }
}

/*
 * Creates a single-article device that serves as a connection box for a given mobile panel device,
 * then rewrites the panel's stored user selections so they point at the new device. The command
 * overrides hooks of its base command: CheckExecuteParameter requires the panel,
 * GetAdditionalFacts reports the panel and its connection-box targets, and OnDeviceCreated runs
 * once CreatedDevice exists and writes the updated selections back onto the panel.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateConnectionBoxToMobilePanel2NdCommand : CreateDeviceWithSingleArticleCommand
    {
        public Device MobilePanel2NdDevice { get; set; }

        protected override bool CheckExecuteParameter()
        {
            if (MobilePanel2NdDevice == null)
            {
                throw new CommandException("Mobile Panel 2nd Generation is not set");
            }

            return base.CheckExecuteParameter();
        }

        protected override IEnumerable<Identifiable> GetAdditionalFacts()
        {
            // Only connections of type "ConnectionBox" are kept; each target is cast with "as", so
            // a target that isn't a Device is yielded as null.
            IEnumerable<Connection> edges = ConnectionHelper.GetConnections(SolutionGraph, MobilePanel2NdDevice, false).Where(conn => conn.ConnectionType == "ConnectionBox");
            foreach(Connection c in edges)
            {
                yield return c.Target as Device;
            }
            yield return MobilePanel2NdDevice;
        }

        protected override void OnDeviceCreated(IDeviceFactory factory)
        {
            base.OnDeviceCreated(factory);
            IEnumerable<KeyValuePair<string, string>> userSelections = UserSelectionPersistenceHelper.GetUserSelections(MobilePanel2NdDevice, (Device d) => Enumerable.Empty<KeyValuePair<string, string>>());
            // The panel's selections are read, passed through Transform, formatted and written
            // back onto the panel device, so the stored configuration refers to the box just
            // created.
            string formattedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(Transform(userSelections));
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(MobilePanel2NdDevice, formattedUserSelections);
        }

        private IEnumerable<KeyValuePair<string, string>> Transform(IEnumerable<KeyValuePair<string, string>> selections)
        {
            // Each key is removed before it is appended again, so the result holds exactly one
            // entry per key even if the input had several. For example,
            // [(ExistingConnectionBoxDevices, "a"), (X, "b")] becomes [(X, "b"),
            // (ExistingConnectionBoxDevices, CreatedDevice.Id), (CompatibleConnectionBoxArticles,
            // "")].
            List<KeyValuePair<string, string>> userSelections = selections.ToList();
            userSelections.RemoveAll(item => item.Key.Equals("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices"));
            userSelections.Add(new KeyValuePair<string, string>("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices", CreatedDevice.Id));
            userSelections.RemoveAll(item => item.Key.Equals("MobilePanel2ndConfigurator.MainPage.CompatibleConnectionBoxArticles"));
            userSelections.Add(new KeyValuePair<string, string>("MobilePanel2ndConfigurator.MainPage.CompatibleConnectionBoxArticles", string.Empty));

            return userSelections;
        }
    }
}

/*
 * Refreshes the accessory lists for the selected mobile reader. It runs on the base class's
 * triggers plus changes to the mobile reader order number and the communication device. With no
 * mobile reader selected it returns without touching any list. Otherwise it fetches the reader's
 * accessories once and splits them by article-group membership into cables, power supplies,
 * mounting parts and general accessories, each feeding its own list. It then hides the web
 * interface cable, lens cover, lens cover extender, lens accessory and DI/DO cable entries.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class MobileReaderAccessories : AccessoriesBase
    {
        public MobileReaderAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // The base triggers are passed through first so that they still run this action,
                // and the two mobile-specific names are appended after them.
                foreach (var trigger in base.Triggers)
                {
                    yield return trigger;
                }

                yield return "MobileCodeReaderMlfb";
                yield return "IdentCommunicationDevice";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var mobileReaderMlfb = CodeReaderHelper.GetSelectedMobileReader(model);

            // Returning here leaves every accessory list, including the ones hidden below, in its
            // previous state.
            if (mobileReaderMlfb == null)
                return;

            // ToList fixes the accessory set once. The four filters below then each enumerate this
            // list instead of enumerating the returned sequence again.
            var allAccessories = GetAllAccessories(model, mobileReaderMlfb).ToList();
            // An article in several of the four groups lands in each matching list, and an article
            // in none of them lands in no list.
            UpdateArticleList(model, CodeReaderStructureHelper.GetCableAccessoryList(model), GetCables(allAccessories));
            UpdateArticleList(model, CodeReaderStructureHelper.GetPowerSupplyAccessoryList(model), GetPowerSupplies(allAccessories));
            UpdateArticleList(model, CodeReaderStructureHelper.GetMountingAccessoryList(model), GetMounting(allAccessories));
            UpdateArticleList(model, CodeReaderStructureHelper.GetGeneralAccessoryList(model), GetGeneralAccessories(allAccessories));

            // These five are hidden on every run with a mobile reader selected, and nothing in
            // this class makes them visible again.
            CodeReaderStructureHelper.GetWebInterfaceCableList(model).Visible = false;
            CodeReaderStructureHelper.GetLensCoverOption(model).Visible = false;
            CodeReaderStructureHelper.GetLensCoverExtenderOption(model).Visible = false;
            CodeReaderStructureHelper.GetLensAccessoryList(model).Visible = false;
            CodeReaderStructureHelper.GetDiDoCableList(model).Visible = false;
        }

        /// <summary>
        /// The filter is lazy, so ServiceWrapper is asked about group membership for each article
        /// every time the result is enumerated.
        /// </summary>
        private IEnumerable<string> GetCables(IEnumerable<string> allAccessories)
        {
            return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "Cable"));
        }

        private IEnumerable<string> GetGeneralAccessories(IEnumerable<string> allAccessories)
        {
            return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "IdentAccessory"));
        }

        private IEnumerable<string> GetMounting(IEnumerable<string> allAccessories)
        {
            return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "MountingAccessory"));
        }

        private IEnumerable<string> GetPowerSupplies(IEnumerable<string> allAccessories)
        {
            return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "PowerSupply"));
        }
    }
}

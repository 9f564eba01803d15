/*
 * Base class for detail-area view models. It stores the configurator core given at construction,
 * passes the module name id to its base, and offers empty Refresh, RefreshIfSameObject and Reset
 * hooks that subclasses override. A subclass calls OnDeleteMe to raise DeleteMe so that its owner
 * can drop it.
 */
using System;
using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation
{
    public class InformationBaseViewModel : ModuleViewModelBase
    {
        public InformationBaseViewModel(ConfiguratorCore configuratorCore, string moduleNameId) : base(moduleNameId)
        {
            ConfiguratorCore = configuratorCore;
        }

        public event Action DeleteMe;

        public ConfiguratorCore ConfiguratorCore { get; private set; }
        

        protected void OnDeleteMe()
        {
            // When no handler is attached, raising the event does nothing.
            if (DeleteMe != null)
            {
                DeleteMe();
            }
        }

        public virtual void Refresh(object newObject) {}

        public virtual void RefreshIfSameObject(object newObject) { }

        public override void Reset() {}
    }
}

/*
 * Builds the IPC configurator presenter from an IpcConfiguratorMetaInfos. The members are checked
 * in a fixed order: logger, product service, locale app component, then IPC type. The first null
 * one throws IpcConfiguratorPresenterException, with an inner exception that names what is
 * missing. Once the checks pass, a MasterViewModel is created. If its constructor throws, the
 * error is logged and null is returned, so a caller sees a bad setup as an exception and a failed
 * build as null.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator
{
    public class IpcConfiguratorPresenterFactory
    {
        /// <summary>
        /// Only these four members are required here. Every other service or setting in the meta
        /// infos may be null at this point.
        /// </summary>
        private static bool CheckMetaInfos (IpcConfiguratorMetaInfos metaInfos)
        {
            if (null == metaInfos)
            {
                throw new IpcConfiguratorPresenterException("Could not load ipc configurator.",
                    new System.ArgumentNullException("metaInfos"));
            }

            if (null == metaInfos.Logger)
            {
                throw new IpcConfiguratorPresenterException("Could not load ipc configurator.", new System.Exception("logger not set."));
            }

            if (null == metaInfos.ProductService)
            {
                throw new IpcConfiguratorPresenterException("Could not load ipc configurator.", new System.Exception("product service not set."));
            }

            if (null == metaInfos.LocaleAppComponent)
            {
                throw new IpcConfiguratorPresenterException("Could not load ipc configurator.", new System.Exception("locale app component not set."));
            }

            if (null == metaInfos.IpcType)
            {
                throw new IpcConfiguratorPresenterException("Could not load ipc configurator.", new System.Exception("ipc service not set."));
            }

            return true;
        }

        public static IIpcConfiguratorPresenter GetIpcConfiguratorPresenter (IpcConfiguratorMetaInfos metaInfos)
        {
            // CheckMetaInfos returns true or throws, so a validation problem reaches the caller as
            // an exception.
            if (!CheckMetaInfos(metaInfos))
                return null;

            try
            {
                return new MasterViewModel (metaInfos);
            }
            catch (System.Exception ex)
            {
                // Logger is known to be non-null here because CheckMetaInfos checked it. The
                // construction error is wrapped so the original exception is kept as the inner
                // exception.
                metaInfos.Logger.Error (
                    new IpcConfiguratorPresenterException ("Could not create IPC configurator. See at inner exception.", ex),
                    new IpcConfiguratorPresenterFactory());

               return null;
            }
        }
    }
}

using System.Linq;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.ServiceLocation;

namespace IpcPromotionTool.Base.IpcPromotionTool.GlobalSettings
{
    /// <summary>
    /// Reads the settings the regional version keeps in the global settings root of its change set.
    /// </summary>
    public static class GlobaleSettingsService
    {
        /// <summary>
        /// Builds the assembly center from the responsible assembly center and note settings; null
        /// when no responsible assembly center is set.
        /// </summary>
        public static AssemblyCenter GetAssemblyCenter()
        {
            var changeSetGraph = ServiceLocator.Current.GetInstance<IChangeSetGraph>();
            var globalSettings = ChangeSetHelper.GetChangeSetRoots<GlobaleSettings>(changeSetGraph).FirstOrDefault();
            var responsibleAssemblyCenter = globalSettings?.GetProperty(GlobaleSettings.Keys.ResponsibleAssemblyCenter) as string;
            if (string.IsNullOrEmpty(responsibleAssemblyCenter))
            {
                return null;
            }

            return new AssemblyCenter
            {
                ResponsibleAssemblyCenter = responsibleAssemblyCenter,
                Note = globalSettings.GetProperty(GlobaleSettings.Keys.AssemblyCenterNote) as string
            };
        }
    }
}

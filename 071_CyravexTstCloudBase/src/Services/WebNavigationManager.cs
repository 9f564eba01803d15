/*
 * Implements INavigationManager with no module registry. RegisterModule discards its input,
 * lookups by name or view model return null, GetModuleNames returns a new empty list on each call,
 * and IsPortalActive reports true.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Windows.Prism;

namespace Cyravex.TstCloud.Base.Services
{
    public class WebNavigationManager : INavigationManager
    {
        public string GetModuleName(ViewModelBase appModule)
        {
            return null;
        }

        public List<string> GetModuleNames()
        {
            return new List<string>();
        }

        public ViewModelBase GetViewModelForModule(string appName)
        {
            return null;
        }

        public void RegisterModule(string appName, ViewModelBase appModule)
        {
            //nothing to do
        }

        public bool IsPortalActive()
        {
            return true;
        }
    }
}

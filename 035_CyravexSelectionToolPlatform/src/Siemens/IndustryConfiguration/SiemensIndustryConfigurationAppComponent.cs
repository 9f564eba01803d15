using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// The program was started by another tool when start arguments follow
    /// "-siemensindustryconfiguration"; the first of them names the exchange file whose caller is
    /// read on first use.
    /// </summary>
    public class SiemensIndustryConfigurationAppComponent : ISiemensIndustryConfigurationAppComponent
    {
        private readonly string[] _startArguments;
        private IEnumerable<KeyValuePair<string, string>> _callerAttributes;

        public SiemensIndustryConfigurationAppComponent(string[] startArguments)
        {
            _startArguments = startArguments ?? new string[0];
        }

        public IEnumerable<KeyValuePair<string, string>> CallerAttributes
        {
            get
            {
                if (_callerAttributes == null)
                {
                    _callerAttributes = Enumerable.Empty<KeyValuePair<string, string>>();
                    if (IsActive)
                    {
                        ServiceLocator.Current.GetInstance<IIndustryConfigurationService>().Deserialze(_startArguments[0], out _callerAttributes);
                    }
                }

                return _callerAttributes;
            }
        }

        public bool HasValues => CallerAttributes.Any();

        public bool IsActive => _startArguments.Any();
    }
}

/*
 * Read-only value object describing a device result: the device count, the device name, the
 * article Mlfbs, the graph path values and whether the configuration is incomplete.
 */
using System.Collections.Generic;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public class DeviceWithGraphPathValues
    {
        #region properties

        public IEnumerable<string> ArticleMlfbs { get; private set; }
        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GraphPathValues { get; private set; }
        public int DeviceCount { get; private set; }
        public string DeviceName { get; private set; }
        public bool ConfigurationIncomplete { get; private set; }
        #endregion

        /// <summary>
        /// Arguments come in a different order from the properties: count, graph path values,
        /// Mlfbs, name, then the incomplete flag. All are stored as given.
        /// </summary>
        public DeviceWithGraphPathValues(int deviceCount,IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> 
                                     graphPathValues, IEnumerable<string> articleMlfbs, string deviceName, bool configurationIncomplete)
        {
            DeviceCount = deviceCount;
            DeviceName = deviceName;
            ConfigurationIncomplete = configurationIncomplete;
            GraphPathValues = graphPathValues;
            ArticleMlfbs = articleMlfbs;
        }
    }
}

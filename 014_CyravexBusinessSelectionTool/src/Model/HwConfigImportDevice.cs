/*
 * Collects the data read for one device during a hardware-configuration import: its name, the
 * MlfbGsdid value, a master flag, its modules and the networks it masters. Devices, modules and
 * networks are all string-keyed property bags, so further imported attributes ride along as key
 * values. Network values are limited to strings.
 */
using System.Collections.Generic;

using Cyravex.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
    public class HwConfigImportDevice : KeyValueContainer<string, object>
    {
        private string _mlfbGsdid;

        private readonly string _deviceName;

        /// <summary>
        /// The list instance never changes, so both AddModule and callers of Modules append to the
        /// same list.
        /// </summary>
        private readonly List<HwConfigImportModule> _modules = new List<HwConfigImportModule>();

        public HwConfigImportDevice(string mlfbGsdid, string deviceName)
        {
            _mlfbGsdid = mlfbGsdid;
            _deviceName = deviceName;

            IsMaster = false;
            MasterNetworks = new List<HwConfigImportNetwork>();
        }

        public string DeviceName
        {
            get { return _deviceName; }
        }

        public bool IsMaster { get; set; }

        public string MlfbGsdid
        {
            get { return _mlfbGsdid; }
            set { _mlfbGsdid = value; }
        }

        public List<HwConfigImportModule> Modules
        {
            get { return _modules; }
        }

        public List<HwConfigImportNetwork> MasterNetworks { get; set; }

        public void AddModule(HwConfigImportModule modul)
        {
            _modules.Add(modul);
        }
    }

    public class HwConfigImportModule : KeyValueContainer<string, object>
    {
    }

    public class HwConfigImportNetwork : KeyValueContainer<string, string>
    {
    }
}

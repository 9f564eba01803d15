/*
 * Collects info entries for one device, grouped in lists by the identifiable they concern.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.ValueObjects
{
    public class DeviceInfoEntry 
    {
        private readonly Device _device;

        public DeviceInfoEntry(Device device)
        {
            _device = device;
            Infos = new Dictionary<Identifiable, List<InfoEntry>>();
        }

        public Device Device { get { return _device; } }
        public Dictionary<Identifiable, List<InfoEntry>> Infos { get; private set; }

        /// <summary>
        /// Creates the list the first time an identifiable is seen, then appends to it. Repeated
        /// entries for the same key add up in order, and duplicates are kept.
        /// </summary>
        public void AddEntryForIdentifiable(Identifiable identifiable, InfoEntry infoEntry)
        {
            if (!Infos.ContainsKey(identifiable))
            {
                Infos[identifiable] = new List<InfoEntry>();
            }

            Infos[identifiable].Add(infoEntry);
        }
    }
}

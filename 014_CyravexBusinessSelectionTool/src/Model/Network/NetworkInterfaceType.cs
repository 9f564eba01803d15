/*
 * Pairs a name with a network type that must be one of NetworkTypes.GetAll, plus a list of running
 * modes that is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    public class NetworkInterfaceType
    {
        private string _networkType;
        private IEnumerable<string> _runningModes;

        public string Name { get; set; }

        public string NetworkType
        {
            get { return _networkType; }
            set
            {
                // Any value outside the known list throws ArgumentException, null included. For
                // example, "Profinet" is accepted and "Can" throws.
                if( !NetworkTypes.GetAll().Contains( value ) )
                {
                    throw new ArgumentException( string.Format( "network type {0} is invalid", value ) );
                }
                _networkType = value;
            }
        }

        public IEnumerable<string> RunningModes
        {
            // There is no setter. The first read creates an empty list, so the getter never
            // returns null.
            get { return _runningModes ?? (_runningModes = new List<string>()); }
        }
    }
}

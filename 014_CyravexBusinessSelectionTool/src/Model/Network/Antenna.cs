/*
 * Models an antenna as an orderable article that acts as a plug-type connector in the network
 * graph; cloning rebuilds it through the solution factory from its order number and then copies
 * the remaining properties.
 */
using System;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    [Serializable]
    public class Antenna : Article, IConnector
    {
        public Antenna(string mlfb) : base(mlfb)
        {
            Type = nameof(Antenna);
        }

        protected Antenna(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {}

        #region Overrides of GraphElement

        public override object Clone()
        {
            var clone = SolutionFactory.CreateAntenna(Mlfb);
            CopyPropertiesTo(clone);
            return clone;
        }

        #endregion

        #region Implementation of IConnector

        public ConnectorTypes ConnectorType => ConnectorTypes.Plug;

        #endregion
    }
}

/*
 * Represents a plug connector article whose type tag and connector kind are fixed to plug, and
 * which clones itself through the solution factory.
 */
using System;
using System.Runtime.Serialization;
using Cyravex.Business.Model;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Plug connector article.
    /// </summary>
    [Serializable]
    public class Plug : Article, IConnector
    {
        public Plug([JetBrains.Annotations.NotNull] string mlfb) : base(mlfb)
        {
            Type = "Plug";
        }

        protected Plug(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a new plug from the same Mlfb through SolutionFactory, then calls
        /// CopyPropertiesTo on it before returning it.
        /// </summary>
        public override object Clone()
        {
            var plug = SolutionFactory.CreatePlug(Mlfb);
            CopyPropertiesTo(plug);
            return plug;
        }

        #region IConnector Members

        public ConnectorTypes ConnectorType
        {
            get { return ConnectorTypes.Plug; }
        }

        #endregion
    }
}

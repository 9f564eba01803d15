/*
 * Base for state machine transitions: an Edge whose endpoints are IState. The constructor rejects
 * a null source or target. The new Source, Target and Nodes members hide the Edge ones, storing
 * through the base and casting reads to IState.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Graph;

namespace Cyravex.State
{
    [DebuggerDisplay("Source={Source}, Target={Target}")]
    public abstract class TransitionBase : Edge, ITransitionBase
    {
        #region Constructors

        public TransitionBase(IState source, IState target)
        {
            if (null == source)
                throw new System.ArgumentNullException("source");

            if (null == target)
                throw new System.ArgumentNullException("target");

            Source = source;
            Target = target;
        }

        #endregion // Constructors

        public new IState Source
        {
            get
            {
                return base.Source as IState;
            }
            set
            {
                base.Source = value;
            }
        }

        public new IState Target
        {
            get
            {
                return base.Target as IState;
            }
            set
            {
                base.Target = value;
            }
        }

        public new IEnumerable<IState> Nodes
        {
            get
            {
                // Cast throws InvalidCastException during enumeration if any node is not an
                // IState.
                return base.Nodes.Cast<IState>();
            }
        }
    }
}

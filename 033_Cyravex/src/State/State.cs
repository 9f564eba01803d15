using System;
using System.Diagnostics;
using Cyravex.Graph;

namespace Cyravex.State
{
   /// <summary>
   /// represents a state in an state machine.
   /// a state has Transitions, which transfers the it into another state.
   /// </summary>
   [DebuggerDisplay("StateType={GetType()}")]
   public class State : Node, IState
   {
      /// <summary>
      /// Base of every state. Subclasses overwrite Type after this constructor runs.
      /// </summary>
      public State()
      {
        this.Type = "State";
      }
   }
}

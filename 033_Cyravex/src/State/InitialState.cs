using System;

namespace Cyravex.State
{
   /// <summary>
   /// represents a state in an state machine.
   /// a state has Transitions, which transfers the it into another state.
   /// </summary>
   public class InitialState : State
   {
      /// <summary>
      /// Marks the start of a machine; this class adds nothing but the Type name.
      /// </summary>
      public InitialState()
      {
        this.Type = "InitialState";
      }
   }
}

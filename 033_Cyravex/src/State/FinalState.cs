using System;
namespace Cyravex.State
{
   /// <summary>
   /// represents a state in an state machine.
   /// a state has Transitions, which transfers the it into another state.
   /// </summary>
   public class FinalState : State
   {
      /// <summary>
      /// Marks the end of a machine; this class adds nothing but the Type name.
      /// </summary>
      public FinalState()
      {
        this.Type = "FinalState";
      }
   }
}

using System;

namespace Cyravex.State
{
   /// <summary>
   /// trigger
   /// </summary>
   public class StateTrigger : Cyravex.State.IStateTrigger
   {
      /// <summary>
      /// creates a new instance
      /// </summary>
      /// <param name="sender">sender object</param>
      public StateTrigger(object sender)
      {
         // A sender is required; null throws ArgumentNullException.
         if (sender == null)
         {
            throw new ArgumentNullException("sender");
         }

         this.Sender = sender;
      }

      /// <summary>
      /// gets the sender object
      /// </summary>
      public object Sender
      {
         get;
         private set;
      }
   }
}

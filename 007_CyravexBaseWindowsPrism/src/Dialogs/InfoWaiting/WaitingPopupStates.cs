namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting
{
   /// <summary>
   /// States raised through WaitingStateChanged.
   /// </summary>
   public enum WaitingPopupStates
   {
      Running,
      Closing,
      Closed,
      Pause,
      Resume,
      Cancel,
      /// <summary>
      /// Another name of Running: raised when the popup has started.
      /// </summary>
      Start = Running,
      /// <summary>
      /// Another name of Closed: raised when the popup has stopped.
      /// </summary>
      Stop = Closed
   }
}

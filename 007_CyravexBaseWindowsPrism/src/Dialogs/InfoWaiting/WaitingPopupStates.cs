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
      Cancel
   }
}

/*
 * Controls a waiting popup: starting it with a title, action text, optional text provider, process
 * information or a time value, pausing, resuming and stopping it.
 */
using System;
using Cyravex.Text;

namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting
{
   public interface IInfoWaitingPopUpService
   {
      bool IsRunning { get; }
      void Pause();
      void Resume();

      void SetInfoText(string actionText, ITextProvider<string> textProvider = null);

      /// <summary>
      /// The first overload adds an int time value before the title.
      /// </summary>
      void StartWaitingPopUp(int time, string title, string actionText, ITextProvider<string> textProvider = null, ProcessInformation processInformation = null);
      void StartWaitingPopUp(string title, string actionText, ITextProvider<string> textProvider = null, ProcessInformation processInformation = null);
      void StartWaitingPopUp(string title, ITextProvider<string> textProvider = null, ProcessInformation processInformation = null);
      /// <summary>
      /// Starts without a GUI unless false is passed.
      /// </summary>
      void StartWaitingPopUp(bool withoutGui = true);
      void StopWaitingPopUp();
      /// <summary>
      /// Reports changes of the popup's state as WaitingPopupStates values.
      /// </summary>
      event Action<WaitingPopupStates> WaitingStateChanged;
   }
}

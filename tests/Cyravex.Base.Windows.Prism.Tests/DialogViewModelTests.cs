/*
 * Tests the dialog view models. They check cancelling the waiting popup and when cancelling and
 * closing are allowed. They also check how the popup's module texts follow the culture, what a
 * closed popup reports, and which arguments the waiting popup service rejects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.ViewModel;
using Xunit;

namespace Cyravex.Base.Windows.Prism.Tests
{
    // The view-model side of the dialogs: what the waiting popup and popups report to their views.
    public class DialogViewModelTests
    {
        /// <summary>
        /// A minimal popup: Succeed switches the close state to Correct, and Unregistered counts
        /// the calls to UnregistEvents so that disposal can be checked.
        /// </summary>
        private sealed class Popup : BasePopupViewModel
        {
            public int Unregistered;
            public Popup() : base("Popup") { }
            public void Succeed() { PopupCloseState = PopupCloseStates.Correct; }
            public override void RegistEvents() { }
            public override void UnregistEvents() { Unregistered++; }
        }

        /// <summary>
        /// Initialises the environment once for the class, since the view models read their texts
        /// through it.
        /// </summary>
        static DialogViewModelTests()
        {
            Env.Init();
        }

        private static InfoWaitingPopUpViewModel Waiting(ProcessInformation info)
        {
            return new InfoWaitingPopUpViewModel("Title", "Working", false, info);
        }

        private static bool CanCancel(InfoWaitingPopUpViewModel popup)
        {
            // CancelCommand is cast to ICommand so that CanExecute is asked the way a view would
            // ask it.
            return ((ICommand)popup.CancelCommand).CanExecute(null);
        }

        [Fact]
        public void CancellingTheWaitingPopup_SignalsOnceAndAsksTheViewToClose()
        {
            var cancelled = 0;
            // Cancelling needs process information; without it, as the next test shows, CanExecute
            // is false.
            var popup = Waiting(new ProcessInformation(() => { }));
            popup.CancelSignal += () => cancelled++;

            Assert.True(CanCancel(popup));
            // A single execution sets the aborting text and the cancel exit signal, asks the view
            // to close, raises CancelSignal once and disables any further cancel.
            popup.CancelCommand.Execute();

            Assert.Equal("Aborting", popup.ActionText);
            Assert.Equal(CommandSignals.Cancel, popup.ExitSignal);
            Assert.True(popup.ToBeClosed);
            Assert.Equal(1, cancelled);
            Assert.False(CanCancel(popup));
        }

        [Fact]
        public void WaitingPopup_CancelsOnlyWithProcessInformation_AndClosesOnlyWhenAutoClose()
        {
            Assert.False(CanCancel(Waiting(null)));

            // With the second argument false, cancelling does not ask the view to close. Only
            // Dispose does that, and Dispose also drops the command.
            var popup = Waiting(new ProcessInformation(() => { }, false));
            popup.CancelCommand.Execute();
            Assert.False(popup.ToBeClosed);

            popup.Dispose();
            Assert.True(popup.ToBeClosed);
            Assert.Null(popup.CancelCommand);
        }

        [Fact]
        public void ModuleTexts_FollowTheCultureUntilReset_AndAnUnknownDescriptionIsNull()
        {
            var popup = Waiting(null);
            var names = new List<string>();
            // The handler records each ModuleName change together with the value at that moment.
            popup.PropertyChanged += (s, e) => { if (e.PropertyName == "ModuleName") names.Add(popup.ModuleName); };
            try
            {
                // The module name starts as the English wait text, and this module has no
                // description.
                Assert.Equal("Please wait", popup.ModuleName);
                Assert.Null(popup.ModuleDescription);

                Env.Locale.CurrentCulture = new CultureInfo("de");
                popup.Reset();
                Env.Locale.CurrentCulture = new CultureInfo("en");
                popup.Refresh();
                popup.Refresh();
                Env.Locale.CurrentCulture = new CultureInfo("de");

                // The switch to German is recorded. After Reset, switching back to English and
                // refreshing records no English name, so only two German entries appear.
                Assert.Equal(new[] { "Bitte warten", "Bitte warten" }, names);
            }
            finally
            {
                Env.Locale.CurrentCulture = new CultureInfo("en");
            }
        }

        [Fact]
        public void ClosingAPopup_ReportsItsStateAndParameter_UntilDisposed()
        {
            var popup = new Popup();
            var closed = new List<Tuple<PopupCloseStates, object>>();
            popup.PopupClosed += (state, info) => closed.Add(Tuple.Create(state, info));

            // Before Succeed the close state is Abort. Each close reports its state together with
            // the command parameter.
            popup.ClosePopupCommand.Execute("a");
            popup.Succeed();
            popup.ClosePopupCommand.Execute("b");
            popup.Dispose();

            Assert.Equal(new[] { Tuple.Create(PopupCloseStates.Abort, (object)"a"), Tuple.Create(PopupCloseStates.Correct, (object)"b") }, closed);
            // Dispose drops the close command and unregisters events exactly once.
            Assert.Null(popup.ClosePopupCommand);
            Assert.Equal(1, popup.Unregistered);
        }

        [Fact]
        public void WaitingService_RejectsNoTimeAndNoTitle_AndStartsNothingWithGui()
        {
            var service = new InfoWaitingPopUpService(null, null);

            // A time of zero is rejected with the service's own exception, and a null title with
            // ArgumentNullException. Starting with false leaves the service not running.
            Assert.Throws<InfoWaitingPopUpException>(() => service.StartWaitingPopUp(0, "Title", "Text"));
            Assert.Throws<ArgumentNullException>(() => service.StartWaitingPopUp(5, null, "Text"));
            service.StartWaitingPopUp(false);
            Assert.False(service.IsRunning);
        }
    }
}

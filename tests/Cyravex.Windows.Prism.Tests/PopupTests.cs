/*
 * Exercises the popup stack and the message view model without any view. Popups are opened on a
 * stack reached through reflection and closed by executing their commands. The tests check the
 * result handed to each close callback, which popup is on top and how the count changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Xunit;

namespace Cyravex.Windows.Prism.Tests
{
    // Beneath the views: the stack the popup service keeps, and the message model ShowMessage shows. Both are
    // internal to 021 (whose WPF ThemeInfo keeps Mono from reading its friends), so they are reached by reflection.
    public class PopupTests
    {
        /// <summary>
        /// Internal types are looked up by their full names in this assembly.
        /// </summary>
        static readonly Assembly Part = typeof(BasePopupViewModel).Assembly;

        /// <summary>
        /// The four arguments go through the public-binding overload of CreateInstance, so they
        /// must match a public constructor of the internal message type.
        /// </summary>
        static BasePopupViewModel Message(PopupButtons button) => (BasePopupViewModel)Activator.CreateInstance(
            Part.GetType("Cyravex.Windows.Prism.Popup.Content.MessageViewModel"), "title", "text", button, PopupIcon.Question);

        // The popup manager's stack, with its Open, IsTop and CountChanged.
        sealed class Stack
        {
            /// <summary>
            /// Passing true lets CreateInstance use a non-public parameterless constructor.
            /// </summary>
            readonly object _stack = Activator.CreateInstance(Part.GetType("Cyravex.Windows.Prism.Popup.PopupStack"), true);

            public Stack(Action<int> countChanged = null)
            {
                // AddEventHandler needs a delegate of the event's own type, here Action<int>,
                // which receives the count.
                if (countChanged != null)
                    _stack.GetType().GetEvent("CountChanged").AddEventHandler(_stack, countChanged);
            }

            public void Open(BasePopupViewModel content, Action<PopupResult> closed) => _stack.GetType().GetMethod("Open").Invoke(_stack, new object[] { content, closed });

            public bool IsTop(BasePopupViewModel content) => (bool)_stack.GetType().GetMethod("IsTop").Invoke(_stack, new object[] { content });
        }

        [Fact]
        public void OpenAnswerClose_ReturnsTheAnswerAndLeavesTheStack()
        {
            var counts = new List<int>();
            var stack = new Stack(counts.Add);
            var results = new List<PopupResult>();
            var message = Message(PopupButtons.YesNo);

            stack.Open(message, results.Add);
            Assert.True(stack.IsTop(message));
            // Only the first answer is delivered: after Yes closes the popup, No adds no second
            // result.
            message.YesCommand.Execute().Wait();
            message.NoCommand.Execute().Wait();

            var result = Assert.Single(results);
            Assert.Equal(PopupCloseStates.Yes, result.ResultState);
            Assert.Null(result.ResultInfos);
            Assert.False(stack.IsTop(message));
            // The count is reported once on open and once on close.
            Assert.Equal(new[] { 1, 0 }, counts);
        }

        [Fact]
        public void NestedPopups_TheLastOpenedIsOnTopUntilItCloses()
        {
            var stack = new Stack();
            var first = Message(PopupButtons.Ok);
            var second = Message(PopupButtons.Ok);
            PopupResult firstResult = null;
            stack.Open(first, r => firstResult = r);
            stack.Open(second, r => { });

            Assert.False(stack.IsTop(first));
            Assert.True(stack.IsTop(second));
            // Closing a popup that is not on top still delivers its result and leaves the newer
            // one on top.
            first.OkCommand.Execute().Wait();
            Assert.Equal(PopupCloseStates.Ok, firstResult.ResultState);
            Assert.True(stack.IsTop(second));
            // An Ok message can still be closed through its cancel command.
            second.CancelCommand.Execute().Wait();
            Assert.False(stack.IsTop(second));
        }

        [Theory]
        [InlineData(PopupButtons.None, PopupCloseStates.Close)]
        [InlineData(PopupButtons.OkCancel, PopupCloseStates.Cancel)]
        [InlineData(PopupButtons.YesNo, PopupCloseStates.No)]
        public void ClosingAMessage_TakesTheLeastCommittingAnswer(PopupButtons button, PopupCloseStates expected)
        {
            var message = Message(button);
            PopupCloseStates? state = null;
            message.Closed += (sender, closeState, args) => state = closeState;

            message.CloseCommand.Execute().Wait();

            Assert.Equal(expected, state);
        }

        [Fact]
        public void ClosingAMessage_WithoutACloseMapping_Throws()
        {
            // Assert.Throws matches the exact type, and Wait would wrap a faulted task's error in
            // an AggregateException, so the error is expected before any task is waited on.
            Assert.Throws<ArgumentOutOfRangeException>(() => Message(PopupButtons.Custom).CloseCommand.Execute().Wait());
        }
    }
}

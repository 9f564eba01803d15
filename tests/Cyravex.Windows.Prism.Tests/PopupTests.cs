using System;
using System.Collections.Generic;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Content;
using Cyravex.Windows.Prism.Popup.Controls;
using Xunit;

namespace Cyravex.Windows.Prism.Tests
{
    // Beneath the views: the stack the popup service keeps, and the popup models it shows.
    public class PopupTests
    {
        static MessageViewModel Message(PopupButtons button) => new MessageViewModel("title", "text", button, PopupIcon.Question);

        [Fact]
        public void OpenAnswerClose_ReturnsTheAnswerAndLeavesTheStack()
        {
            var stack = new PopupStack();
            var counts = new List<int>();
            var results = new List<PopupResult>();
            stack.CountChanged += counts.Add;
            var message = Message(PopupButtons.YesNo);

            stack.Open(message, results.Add);
            Assert.True(stack.IsTop(message));
            message.YesCommand.Execute().Wait();
            message.NoCommand.Execute().Wait();

            var result = Assert.Single(results);
            Assert.Equal(PopupCloseStates.Yes, result.ResultState);
            Assert.Null(result.ResultInfos);
            Assert.False(stack.IsTop(message));
            Assert.Equal(new[] { 1, 0 }, counts);
        }

        [Fact]
        public void NestedPopups_TheLastOpenedIsOnTopUntilItCloses()
        {
            var stack = new PopupStack();
            var first = Message(PopupButtons.Ok);
            var second = Message(PopupButtons.Ok);
            PopupResult firstResult = null;
            stack.Open(first, r => firstResult = r);
            stack.Open(second, r => { });

            Assert.False(stack.IsTop(first));
            Assert.True(stack.IsTop(second));
            first.OkCommand.Execute().Wait();
            Assert.Equal(PopupCloseStates.Ok, firstResult.ResultState);
            Assert.True(stack.IsTop(second));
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
            Assert.Throws<ArgumentOutOfRangeException>(() => Message(PopupButtons.Custom).CloseCommand.Execute().Wait());
        }
    }
}

/*
 * Tests the two messenger services. They cover delivery by exact message type, filters,
 * unsubscribing, and how the web messenger handles a handler that unsubscribes itself while it is
 * being called. The theory runs the same checks on both services.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Windows.Prism.Messages;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Messaging;
using Xunit;

namespace Cyravex.Base.Windows.Prism.Tests
{
    public class MessengerTests
    {
        [Fact]
        public void PublishedMessage_ReachesTheSubscriberOfItsType()
        {
            Env.Init();
            var received = new List<string>();
            var messenger = new MessengerService();
            messenger.Subscribe<GotoApplicationModuleMessage>(m => received.Add(m.ModuleName));

            // The message is published through a second instance and still reaches the first
            // instance's subscriber, so subscriptions are shared between instances.
            new MessengerService().Publish(new GotoApplicationModuleMessage(this, "Catalog"));

            Assert.Equal(new[] { "Catalog" }, received);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FilterUnsubscribeAndExactType_DecideWhoIsCalled(bool web)
        {
            Env.Init();
            IMessenger messenger = web ? (IMessenger)new WebMessengerService() : new MessengerService();
            var all = new List<string>();
            var filtered = new List<string>();
            var asBase = new List<Message>();
            // The delegate is kept in a variable so that the same instance can be passed to
            // Unsubscribe.
            Action<GotoApplicationModuleMessage> toAll = m => all.Add(m.ModuleName);
            messenger.Subscribe(toAll);
            messenger.Subscribe<GotoApplicationModuleMessage>(m => filtered.Add(m.ModuleName), m => m.ModuleName == "B");
            // A subscriber to the base Message type receives nothing, because delivery goes by the
            // exact type.
            messenger.Subscribe<Message>(asBase.Add);

            messenger.Publish(new GotoApplicationModuleMessage(this, "A"));
            messenger.Publish(new GotoApplicationModuleMessage(this, "B"));
            messenger.Unsubscribe(toAll);
            messenger.Publish(new GotoApplicationModuleMessage(this, "C"));

            Assert.Equal(new[] { "A", "B" }, all);
            Assert.Equal(new[] { "B" }, filtered);
            Assert.Empty(asBase);
        }

        [Fact]
        public void WebMessenger_HandlerMayUnsubscribeWhilePublishing_ButNotSubscribeTwice()
        {
            var messenger = new WebMessengerService();
            var calls = 0;
            Action<GotoApplicationModuleMessage> once = null;
            // The handler removes itself on its first call while the second subscriber keeps
            // running, so the total is 1 + 10 + 10 = 21.
            once = m => { calls++; messenger.Unsubscribe(once); };
            messenger.Subscribe(once);
            messenger.Subscribe<GotoApplicationModuleMessage>(m => calls += 10);

            messenger.Publish(new GotoApplicationModuleMessage(this, "A"));
            messenger.Publish(new GotoApplicationModuleMessage(this, "A"));

            Assert.Equal(21, calls);
            Action<GotoApplicationModuleMessage> twice = m => { };
            messenger.Subscribe(twice);
            // Subscribing the same delegate a second time throws ArgumentException.
            Assert.Throws<ArgumentException>(() => messenger.Subscribe(twice));
        }
    }
}

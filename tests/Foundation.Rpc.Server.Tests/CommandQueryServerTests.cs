/*
 * Exercises the RPC server that VpnServiceFixture composes and hosts, from two sides. One side is
 * WCF clients made by Connect; the other is the ICommandQueryChannel and ICallbackChannel resolved
 * straight from the fixture's registry. xUnit shares one fixture across the class, so the open
 * host and the VpnState singleton persist from test to test. The tests cover dispatch of commands
 * and queries to handlers, the list of registered components, how handler faults and exceptions
 * reach the caller, refusal of a query no handler takes, and delivery of callbacks.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Foundation.Common;
using Foundation.Composition;
using Foundation.Rpc.Communication;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Commands;
using Vpn.Common.Rpc.Queries;
using Xunit;

namespace Foundation.Rpc.Server.Tests
{
    public sealed class CommandQueryServerTests : IClassFixture<VpnServiceFixture>
    {
        /// <summary>
        /// Upper bound for each wait on a callback: after it, Take yields default, so the IsType
        /// assertion fails instead of the test hanging.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly VpnServiceFixture _service;

        public CommandQueryServerTests(VpnServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public void A_command_runs_its_handler_and_a_query_answers_from_its_handler()
        {
            using var client = _service.Connect();

            client.Channel.Execute(new VpnConnectCommand { Location = "de", Reason = new Reason("user") });
            // The query is sent after Execute returns, and VpnConnectCommandHandler has set
            // ConnectionState to Connected by then, which ConnectionStateQueryHandler reports
            // back.
            var response = client.Channel.SendQuery(new ConnectionStateQuery());

            Assert.Equal("de", _service.State.Location);
            Assert.Equal(new Reason("user"), _service.State.LastReason);
            Assert.Equal(ConnectionState.Connected, Assert.IsType<ConnectionStateResponse>(response).ConnectionState);
        }

        [Fact]
        public void The_server_answers_which_handler_components_it_registered()
        {
            using var client = _service.Connect();

            var response = client.Channel.SendQuery(new RegisteredCommandQueryComponentsQuery());

            // The expected array holds only VpnHandlersComponent.Name, so any further registered
            // handler component would fail this equality.
            Assert.Equal(new[] { VpnHandlersComponent.Name }, Assert.IsType<RegisteredCommandQueryComponentsResponse>(response).RegisteredComponents);
        }

        [Fact]
        public void A_handler_fault_reaches_the_caller_as_a_vpn_connection_fault()
        {
            // Unlike Connect, this resolves ICommandQueryChannel from the fixture's registry, so
            // no client connection is opened.
            var channel = _service.Registry.GetInstance<ICommandQueryChannel>();

            // BusyLocation makes VpnConnectCommandHandler throw a fault built by FaultFactory,
            // carrying a VpnConnectionFault of AdapterBusy; the next assertions read its Detail.
            var fault = Assert.Throws<FaultException<GenericOperationFault>>(
                () => channel.Execute(new VpnConnectCommand { Location = VpnConnectCommandHandler.BusyLocation }));

            Assert.Equal(nameof(VpnConnectCommand), fault.Detail.Operation);
            Assert.Equal(ConnectionFailedState.AdapterBusy, Assert.IsType<VpnConnectionFault>(fault.Detail.Details).FaultType);
        }

        [Fact]
        public void A_handler_exception_reaches_the_caller_as_a_fault_naming_the_query()
        {
            var channel = _service.Registry.GetInstance<ICommandQueryChannel>();

            // IPInformationQueryHandler throws a plain InvalidOperationException. It arrives as a
            // GenericOperationFault whose Operation is the query's type name and whose Message
            // keeps the exception text.
            var fault = Assert.Throws<FaultException<GenericOperationFault>>(() => channel.SendQuery(new IPInformationQuery()));

            Assert.Equal(nameof(IPInformationQuery), fault.Detail.Operation);
            Assert.Equal("The IP lookup service is unreachable.", fault.Detail.Message);
        }

        [Fact]
        public void A_query_no_handler_accepts_is_refused()
        {
            var channel = _service.Registry.GetInstance<ICommandQueryChannel>();

            // None of the handlers registered here takes WasConnectedQuery. The assertion only
            // needs the query's type name to appear somewhere in the fault message.
            var fault = Assert.Throws<FaultException>(() => channel.SendQuery(new WasConnectedQuery()));

            Assert.Contains(nameof(WasConnectedQuery), fault.Message);
        }

        [Fact]
        public void Callbacks_reach_every_subscribed_client_and_not_one_that_did_not_subscribe()
        {
            using var first = _service.Connect();
            using var second = _service.Connect();
            using var other = _service.Connect();
            first.Channel.SubscribeToEvents();
            second.Channel.SubscribeToEvents();
            // The third client makes a call so that it has a live session, but it never
            // subscribes; the final assertion checks this case.
            other.Channel.SendQuery(new ConnectionStateQuery());

            // The callback is pushed from the server side. Each subscribed Client receives it in
            // its own SendCallback, which queues it in Callbacks for Take.
            _service.Registry.GetInstance<ICallbackChannel>()
                .SendCallback(new ConnectionStateChangedCallback { ConnectionState = ConnectionState.Connecting });

            Assert.Equal(ConnectionState.Connecting, Assert.IsType<ConnectionStateChangedCallback>(first.Callbacks.Take(Wait)).ConnectionState);
            Assert.Equal(ConnectionState.Connecting, Assert.IsType<ConnectionStateChangedCallback>(second.Callbacks.Take(Wait)).ConnectionState);
            // An absence can't be awaited, so a stray delivery gets half a second to arrive before
            // the unsubscribed client's queue is checked for emptiness.
            Thread.Sleep(500);
            Assert.Equal(0, other.Callbacks.Count);
        }
    }
}

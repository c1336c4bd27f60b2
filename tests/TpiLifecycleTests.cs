/*
 * Builds a connector from ConnectorModule against a PlatformListener and checks its third-party
 * states through what it posts to State and Events. Start sets the module's static URIs before
 * building the container, then starts the Optimus context. Each test creates or deletes the
 * watched folder to drive transitions. It then waits for the posted states in order, and the index
 * of one match becomes the starting point of the next wait.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Veldedor.Optimus.Connector.Example;
using Veldedor.Optimus.Connector.Exceptions;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.OptimusConnection;
using Veldedor.Optimus.Connector.TpiConnection;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using Xunit;

namespace Veldedor.Optimus.Connector.Tests
{
    /// <summary>
    /// The third-party state machine of a connector built by ConnectorModule, registered with a
    /// PlatformListener; every switch is posted to it as a state.
    /// </summary>
    public class TpiLifecycleTests
    {
        /// <summary>
        /// Gives each test a fresh GUID-named path under the temp folder. The path is not created
        /// here.
        /// </summary>
        private static string NewFolder() => Path.Combine(Path.GetTempPath(), "connector-tpi-" + Guid.NewGuid());

        private static IConnector Start(PlatformListener platform, Type connectorType)
        {
            // These static settings are set before Build, so the resolved connector talks to this
            // listener.
            ConnectorModule.OptimusUri = platform.Url + "/Optimus/1.0.0";
            ConnectorModule.ConnectorUri = "https://localhost:1/Connector/1.0.0";
            ConnectorModule.ConnectorInstanceId = "tpi-test";
            var builder = new ContainerBuilder();
            builder.RegisterModule<ConnectorModule>();
            builder.RegisterType(connectorType).As<IConnector>().SingleInstance();
            var connector = builder.Build().Resolve<IConnector>();
            connector.OptimusContext.Start();
            return connector;
        }

        [Fact]
        public void ConnectingRetriesWithItsErrorUntilTheFolderExistsThenPolls()
        {
            var folder = NewFolder();
            using (var platform = new PlatformListener(folder))
            {
                var connector = Start(platform, typeof(FolderConnector));
                // The inner wait finds the first Connecting state. The outer wait then looks for
                // the error at or after it, so the error is known to follow a connecting attempt.
                var failed = platform.WaitFor("State", "does not exist", platform.WaitFor("State", "\"Connecting\""));
                // After further retries, GetCurrentState must still report the error.
                Thread.Sleep(300);
                Assert.Contains("does not exist", connector.GetCurrentState().ErrorMessage);

                Directory.CreateDirectory(folder);
                // Searching from failed requires Connected to come after the error, once the
                // folder exists.
                platform.WaitFor("State", "\"Connected\"", failed);
                Assert.Equal(State.StateEnum.Connected, connector.GetCurrentState()._State);
                connector.Shutdown();
            }
            // The folder is deleted only after the listener has been disposed and the connector
            // shut down.
            Directory.Delete(folder);
        }

        public class RefusingConnector : FolderConnector
        {
            /// <summary>
            /// Static, so the count is shared across instances. It is incremented with Interlocked.
            /// </summary>
            public static int Attempts;

            public RefusingConnector(IOptimusConnectionContext optimusContext, ITpiConnectionContext tpiContext) : base(optimusContext, tpiContext)
            {
            }

            public override ConnectionResult TryToConnect()
            {
                Interlocked.Increment(ref Attempts);
                // Every attempt fails with refused and does not ask for a reconnect.
                return ConnectionResult.IsDisconnected("refused");
            }
        }

        [Fact]
        public void ARefusalWithoutReconnectEndsInTheErrorState()
        {
            using (var platform = new PlatformListener(NewFolder()))
            {
                var connector = Start(platform, typeof(RefusingConnector));
                platform.WaitFor("State", "refused");
                // With a 100 ms connection interval, this 500 ms gives room for a retry, which
                // would push Attempts above 1.
                Thread.Sleep(500);

                Assert.Equal(1, RefusingConnector.Attempts);
                // In the error state, GetEntities throws an HttpException that carries 503 and the
                // refusal message.
                var refusal = Assert.Throws<HttpException>(() => connector.TpiContext.GetEntities(new EntitySearchCriteria()));
                Assert.Equal(503, refusal.HttpErrorCode);
                Assert.Equal("refused", refusal.Message);
            }
        }

        [Fact]
        public void EventsArePostedAndALostFolderGoesBackToConnecting()
        {
            var folder = NewFolder();
            // The folder exists from the start, so Connected can come without a failed attempt.
            Directory.CreateDirectory(folder);
            using (var platform = new PlatformListener(folder))
            {
                var connector = Start(platform, typeof(FolderConnector));
                var connected = platform.WaitFor("State", "\"Connected\"");
                File.WriteAllText(Path.Combine(folder, "event.txt"), "");
                // Searching from connected counts only events posted after the Connected state.
                var created = platform.WaitFor("Events", "event.txt", connected);
                Assert.Contains("\"FileCreated\"", platform.Body(created));
                File.Delete(Path.Combine(folder, "event.txt"));
                // The search starts at created + 1 to skip the creation event, because both bodies
                // name event.txt.
                Assert.Contains("\"FileDeleted\"", platform.Body(platform.WaitFor("Events", "event.txt", created + 1)));

                Directory.Delete(folder);
                // Deleting the watched folder must post a state containing "is gone".
                var gone = platform.WaitFor("State", "is gone", created);
                Directory.CreateDirectory(folder);
                // Recreating the folder must lead back to Connected after the loss.
                platform.WaitFor("State", "\"Connected\"", gone);
                connector.Shutdown();
            }
            Directory.Delete(folder);
        }

        /// <summary>
        /// A state that reports Initialized, so the test can see how GetCurrentState behaves while
        /// that state is current.
        /// </summary>
        public class InitializedState : TpiEmptyState
        {
            public InitializedState(ITpiConnectionContext context) : base(context, null)
            {
            }

            public override State GetCurrentState() => new State("Initialized", null, State.StateEnum.Initialized, null);
        }

        [Fact]
        public void GetCurrentStateWaitsForTheSwitchAfterInitialized()
        {
            var folder = NewFolder();
            Directory.CreateDirectory(folder);
            using (var platform = new PlatformListener(folder))
            {
                var connector = Start(platform, typeof(FolderConnector));
                platform.WaitFor("State", "\"Connected\"");
                // Forces the context into Initialized. GetCurrentState is then expected to wait
                // instead of returning this state.
                connector.TpiContext.SwitchState(new InitializedState(connector.TpiContext));
                // About 300 ms later, a pool thread switches to Connected, which should release
                // the waiting call.
                Task.Delay(300).ContinueWith(t => connector.TpiContext.SwitchState(new TpiConnectedState(connector.TpiContext)));

                var watch = Stopwatch.StartNew();
                Assert.Equal(State.StateEnum.Connected, connector.GetCurrentState()._State);
                // The call must return soon after the switch at about 300 ms, well under the 1900
                // ms bound.
                Assert.True(watch.ElapsedMilliseconds < 1900, "the switch should end the wait at once");
                connector.Shutdown();
            }
            Directory.Delete(folder);
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Network;
using NordaLin.Misc;
using NordaLin.Model;
using SdcServer;
using Xunit;

namespace NordaLin.Tests
{
    /// <summary>
    /// Sessions through the connectors wired as App.OnStartup wires them, against the stand-in server.
    /// </summary>
    public class SessionTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly AppSettings _settings;
        private readonly Server _server;
        private readonly BlockingCollection<Status> _statuses = new BlockingCollection<Status>();

        public SessionTests()
        {
            _settings = new AppSettings
            {
                ServerHost = "127.0.0.1", ServerVncPort = FreePort(), ServerConsolePort = FreePort(),
                VncClientPort = FreePort(), DevNum = Server.DefaultDevNum, DevPass = Server.DefaultDevPass
            };
            _server = new Server(_settings.ServerVncPort, _settings.ServerConsolePort, Server.DefaultDevNum, Server.DefaultDevPass);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static async Task<T> WithinWait<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Wait)));
            return await task;
        }

        private ConsoleConnector CreateConsoleConnector(ConsoleExchangeLoop loop)
        {
            var connector = new ConsoleConnector(_settings, loop, new ConsoleNetworkFactory(_settings));
            connector.StatusChanged += _statuses.Add;
            return connector;
        }

        private VncConnector CreateVncConnector()
        {
            var connector = new VncConnector(_settings, new VncExchangeLoops(_settings), new VncNetworkFactory(_settings));
            connector.StatusChanged += _statuses.Add;
            return connector;
        }

        [Fact]
        public async Task ConsoleSessionRunsCommandsInItsFolder()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            var loop = new ConsoleExchangeLoop(_settings);
            var awaiting = new SemaphoreSlim(0);
            loop.CmdAwating += () => awaiting.Release();
            var connector = CreateConsoleConnector(loop);
            var responses = new BlockingCollection<ConsoleCmdResponse>();
            connector.CmdResponseReceived += responses.Add;
            var states = new BlockingCollection<ConsoleConnectorState>();
            connector.StateChanged += states.Add;

            var run = connector.ConnectToServerAsync();
            Assert.True(await awaiting.WaitAsync(Wait));
            Assert.Equal(ConsoleConnectorState.Connected, connector.State);

            connector.ScheduleCmd(new ConsoleCmd("cd " + dir.FullName));
            Assert.True(responses.TryTake(out var cd, Wait));
            Assert.Equal(dir.FullName, cd.CurrentDir);
            Assert.True(await awaiting.WaitAsync(Wait));
            connector.ScheduleCmd(new ConsoleCmd("echo 'hello'; pwd"));
            Assert.True(responses.TryTake(out var echo, Wait));
            Assert.Equal($"hello\n{dir.FullName}\n", echo.Text);
            Assert.Equal(dir.FullName, echo.CurrentDir);

            connector.Stop();
            await WithinWait(run.ContinueWith(t => t));
            Assert.Equal(ConsoleConnectorState.Disconnected, connector.State);
            Assert.Equal(ConsoleConnectorState.Disconnected, states.ToArray()[states.Count - 1]);
            dir.Delete();
        }

        [Fact]
        public async Task WrongPasswordEndsConsoleSession()
        {
            _settings.DevPass = "wrong";
            var connector = CreateConsoleConnector(new ConsoleExchangeLoop(_settings));
            await WithinWait(connector.ConnectToServerAsync().ContinueWith(t => t));
            Assert.Contains(_statuses, s => s.Text == "Авторизация неуспешна: неверный пароль");
            Assert.Equal(ConsoleConnectorState.Disconnected, connector.State);
        }

        [Fact]
        public async Task StopActsOnlyOnSessionToCancel()
        {
            var connector = CreateConsoleConnector(new ConsoleExchangeLoop(_settings));
            var states = new BlockingCollection<ConsoleConnectorState>();
            connector.StateChanged += states.Add;
            connector.Stop();
            Assert.Equal(ConsoleConnectorState.Disconnected, connector.State);
            Assert.Empty(states);

            // A server that accepts and never answers the authorization.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            _settings.ServerConsolePort = ((IPEndPoint) silent.LocalEndpoint).Port;
            try
            {
                var run = connector.ConnectToServerAsync();
                Assert.True(_statuses.TryTake(out _, Wait));
                Assert.True(_statuses.TryTake(out var connected, Wait));
                Assert.StartsWith("Подключение успешно выполнено", connected.Text);
                connector.Stop();
                await WithinWait(run.ContinueWith(t => t));
                Assert.Equal(ConsoleConnectorState.Disconnected, connector.State);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public async Task VncTunnelRelaysViewerBytes()
        {
            var connector = CreateVncConnector();
            var accepting = new TaskCompletionSource<bool>();
            connector.AcceptingVncClient += () => accepting.TrySetResult(true);
            var run = connector.ConnectToServerAsync();
            await WithinWait(accepting.Task);

            using (var viewer = new TcpClient("127.0.0.1", _settings.VncClientPort))
            {
                var stream = viewer.GetStream();
                foreach (var text in new[] {"RFB 003.008\n", "второй"})
                {
                    var sent = Encoding.UTF8.GetBytes(text);
                    await stream.WriteAsync(sent, 0, sent.Length);
                    var received = new byte[sent.Length];
                    for (var n = 0; n < received.Length;)
                        n += await WithinWait(stream.ReadAsync(received, n, received.Length - n));
                    Assert.Equal(text, Encoding.UTF8.GetString(received));
                }
            }

            connector.Stop();
            await WithinWait(run.ContinueWith(t => t));
            Assert.Equal("Соединение завершено", _statuses.ToArray()[_statuses.Count - 1].Text);
        }

        [Fact]
        public async Task VncClientPortTakenIsReported()
        {
            var taken = new TcpListener(IPAddress.Any, _settings.VncClientPort);
            taken.Start();
            try
            {
                await WithinWait(CreateVncConnector().ConnectToServerAsync().ContinueWith(t => t));
                Assert.Equal("Порт для vnc-клиента занят! Задайте в настройках другой vnc порт.",
                    _statuses.ToArray()[_statuses.Count - 1].Text);
            }
            finally
            {
                taken.Stop();
            }
        }
    }
}

// Stand-in for the remote-control server and the device behind it, which can't be had here. It
// listens on loopback, checks each connection's AuthInfo, then plays the device: the VNC port sends
// back every byte it receives, the console port runs each command with the system shell.
// Start: SdcServer.exe [vncPort consolePort devNum devPass]; a missing port is AppSettings' default,
// a missing serial number or password DefaultDevNum or DefaultDevPass.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Network;
using NordaLin.Misc;

namespace SdcServer
{
    public class Server
    {
        public const string DefaultDevNum = "1234567890123456";
        public const string DefaultDevPass = "1234";

        private static readonly TcpClientHighSettings TcpSettings =
            new TcpClientHighSettings {LogParamClientName = "ClientName"};

        private readonly TcpListener _vncListener;
        private readonly TcpListener _consoleListener;
        private readonly string _devNum;
        private readonly string _devPass;

        public Server(int vncPort, int consolePort, string devNum, string devPass)
        {
            _vncListener = new TcpListener(IPAddress.Loopback, vncPort);
            _consoleListener = new TcpListener(IPAddress.Loopback, consolePort);
            _devNum = devNum;
            _devPass = devPass;
        }

        public static void Main(string[] args)
        {
            var defaults = new AppSettings();
            var server = new Server(
                args.Length > 0 ? int.Parse(args[0]) : defaults.ServerVncPort,
                args.Length > 1 ? int.Parse(args[1]) : defaults.ServerConsolePort,
                args.Length > 2 ? args[2] : DefaultDevNum,
                args.Length > 3 ? args[3] : DefaultDevPass);
            server.Start();
            Console.WriteLine($"Listening: vnc {server._vncListener.LocalEndpoint}, console {server._consoleListener.LocalEndpoint}");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _vncListener.Start();
            _consoleListener.Start();
            AcceptLoop(_vncListener, ServeVnc);
            AcceptLoop(_consoleListener, ServeConsole);
        }

        public void Stop()
        {
            _vncListener.Stop();
            _consoleListener.Stop();
        }

        private async void AcceptLoop(TcpListener listener, Func<ISdcClientBase, Task> serveDevice)
        {
            try
            {
                while (true)
                    Serve(await listener.AcceptTcpClientAsync(), serveDevice);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
            {
                // Stopped.
            }
        }

        private async void Serve(TcpClient tcp, Func<ISdcClientBase, Task> serveDevice)
        {
            var high = new TcpClientHigh(new TcpClientLow("Stub", tcp), TcpSettings);
            using (var client = new SdcClientBase(high, new SdcMsgReader(high)))
            {
                try
                {
                    var auth = MessageBin.FromBody<AuthInfo>(await client.ReadMsgBodyAsync(Timeout.Infinite, CancellationToken.None));
                    var isOk = auth.DevNum == _devNum && auth.DevPass == _devPass;
                    var rsp = new CntServerResponse {Status = isOk ? CntResponseStatus.Ok : CntResponseStatus.AuthFailed};
                    await client.WriteAsync(MessageBin.ToBytes(rsp), Timeout.Infinite, CancellationToken.None);
                    Console.WriteLine($"{client.EndPointInfo}: {rsp}");
                    if (isOk)
                        await serveDevice(client);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"{client.EndPointInfo}: {e.GetType().Name} {e.Message}");
                }
            }
        }

        private static async Task ServeVnc(ISdcClientBase client)
        {
            while (true)
                await client.WriteAsync(await client.ReadAllAsync(Timeout.Infinite, CancellationToken.None),
                    Timeout.Infinite, CancellationToken.None);
        }

        private static async Task ServeConsole(ISdcClientBase client)
        {
            var dir = Directory.GetCurrentDirectory();
            while (true)
            {
                var cmd = MessageBin.FromBody<ConsoleCmd>(await client.ReadMsgBodyAsync(Timeout.Infinite, CancellationToken.None));
                var cd = Regex.Match(cmd.Text.Trim(), @"^cd\s+(.+)$");
                var text = string.Empty;
                if (!cd.Success)
                    text = RunShell(cmd.Text, dir);
                else if (Directory.Exists(Path.Combine(dir, cd.Groups[1].Value)))
                    dir = Path.GetFullPath(Path.Combine(dir, cd.Groups[1].Value));
                else
                    text = $"cd: {cd.Groups[1].Value}: no such folder\n";
                var rsp = new ConsoleCmdResponse {Text = text, CurrentDir = dir};
                await client.WriteAsync(MessageBin.ToBytes(rsp), Timeout.Infinite, CancellationToken.None);
            }
        }

        private static string RunShell(string cmdText, string dir)
        {
            var isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            var psi = new ProcessStartInfo(isWindows ? "cmd" : "/bin/sh")
            {
                // Mono on Unix splits the arguments as a shell does, so single quotes keep the text whole.
                Arguments = isWindows ? "/c " + cmdText : "-c '" + cmdText.Replace("'", @"'\''") + "'",
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output + err.Result;
            }
        }
    }
}

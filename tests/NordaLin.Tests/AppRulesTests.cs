using System;
using System.IO;
using NLog;
using NLog.Config;
using NordaLin.Misc;
using NordaLin.Model;
using NordaLin.Presentation;
using Xunit;

namespace NordaLin.Tests
{
    public class AppRulesTests
    {
        private class Finder : ITightVncFinder
        {
            private readonly string _path;
            public Finder(string path) => _path = path;
            public string Find() => _path;
        }

        [Fact]
        public void LogLineLandsInLogPath()
        {
            LogManager.Configuration = new XmlLoggingConfiguration(AppUtils.Path("NLog.config"));
            var marker = Guid.NewGuid().ToString();
            LogManager.GetLogger("Test").Info(marker);
            LogManager.GetLogger("raw").Info("raw " + marker);
            LogManager.Flush();
            var lines = File.ReadAllLines(AppUtils.LogPath());
            Assert.Contains(lines, l => l.Contains(" INFO Test " + marker));
            Assert.Contains("raw " + marker, lines);
        }

        [Fact]
        public void SettingsValidateSetsEachFieldsOwnMessage()
        {
            SettingsVM Valid() => new SettingsVM(null, null)
            {
                ServerHost = "localhost", ServerVncPort = 1, ServerConsolePort = 65535, ConnectionTimeout_secs = 10,
                AuthInfoTimeout_secs = 30, VncDataTimeout_secs = 30, CmdDataTimeout_secs = 30, VncClientPort = 5900
            };
            var cases = new (Action<SettingsVM> breakIt, Func<SettingsVM, string> error)[]
            {
                (vm => vm.ServerHost = "", vm => vm.ServerHostError),
                (vm => vm.ServerVncPort = 0, vm => vm.ServerVncPortError),
                (vm => vm.ServerConsolePort = 65536, vm => vm.ServerConsolePortError),
                (vm => vm.ConnectionTimeout_secs = 9, vm => vm.ConnectionTimeoutError),
                (vm => vm.AuthInfoTimeout_secs = 29, vm => vm.AuthInfoTimeoutError),
                (vm => vm.VncDataTimeout_secs = 29, vm => vm.VncDataTimeoutError),
                (vm => vm.CmdDataTimeout_secs = 29, vm => vm.CmdDataTimeoutError),
                (vm => vm.VncClientPort = 65536, vm => vm.VncClientPortError),
            };
            foreach (var (breakIt, error) in cases)
            {
                var vm = Valid();
                breakIt(vm);
                Assert.False(vm.Validate());
                Assert.All(cases, c => Assert.Equal(c.error == error, c.error(vm) != ""));
            }
            var valid = Valid();
            valid.ServerHost = "";
            Assert.False(valid.Validate());
            valid.ServerHost = "localhost";
            Assert.True(valid.Validate());
            Assert.All(cases, c => Assert.Equal("", c.error(valid)));
        }

        [Fact]
        public void CmdHistoryKeepsTenDistinctAndSavesThem()
        {
            var path = Path.GetTempFileName();
            File.Delete(path);
            var history = new ConsoleCmdHistory(path);
            history.Add("ls");
            history.Add("ls");
            Assert.Equal(new[] {"ls"}, history.Items);
            for (var i = 1; i <= 10; i++)
                history.Add("cmd" + i);
            Assert.Equal(10, history.Items.Count);
            Assert.Equal("cmd1", history.Items[0]);
            Assert.Equal(history.Items, new ConsoleCmdHistory(path).Items);
            File.Delete(path);
        }

        [Fact]
        public void MigrationRunsOnceAndStartsViewerOnlyWhenFound()
        {
            var args = "-optionsfile=" + AppUtils.Path("TightVncSettings.vnc");
            File.Delete(AppUtils.Path("AppMigration.txt"));
            var settings = new AppSettings();
            var saves = 0;
            new AppMigration(settings, new Finder(@"C:\TightVNC\tvnviewer.exe"), () => saves++).Migrate(1);
            Assert.Equal(@"C:\TightVNC\tvnviewer.exe", settings.VncClientPath);
            Assert.True(settings.VncAutoStartEnabled);
            Assert.Equal(args, settings.VncClientArgs);
            Assert.Equal(1, saves);
            Assert.Equal("1", File.ReadAllText(AppUtils.Path("AppMigration.txt")));

            var again = new AppSettings();
            new AppMigration(again, new Finder("found"), () => saves++).Migrate(1);
            Assert.Equal(1, saves);
            Assert.Equal(new AppSettings().ToString(), again.ToString());

            File.Delete(AppUtils.Path("AppMigration.txt"));
            var notFound = new AppSettings();
            new AppMigration(notFound, new Finder(""), () => saves++).Migrate(1);
            Assert.False(notFound.VncAutoStartEnabled);
            Assert.Equal(args, notFound.VncClientArgs);
            Assert.Equal("", notFound.VncClientPath);
        }
    }
}

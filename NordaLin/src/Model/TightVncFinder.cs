namespace NordaLin.Model
{
    using System;
    using Microsoft.Win32;
    using NLog;
    using Briririx.DevControl.Common.Misc;

    /// <inheritdoc />
    internal class TightVncFinder : ITightVncFinder
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns an empty string, never null, when the path is absent or the lookup fails.
        /// </summary>
        public string Find()
        {
            try
            {
                string tightVncServerPath = null;
                // The view is chosen explicitly so that a 32-bit process on 64-bit Windows reads
                // the 64-bit registry rather than the redirected one.
                using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                    Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32))
                using (var tightVncKey = localKey.OpenSubKey(
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\C9E310E7F59D1834EABDAF5D1B28CAA1"))
                {
                    if (tightVncKey != null)
                    {
                        // A missing value makes ToString throw NullReferenceException, which the catch
                        // below turns into an empty result.
                        tightVncServerPath = tightVncKey.GetValue("3CE8547B0AA24BD4F84CBF7BC34C9484").ToString();
                    }
                }

                if (!tightVncServerPath.IsNullOrEmpty())
                {
                    Log.Debug("TightVNC path found in registry: " + tightVncServerPath);
                    return tightVncServerPath;
                }

                Log.Debug("TightVNC path not found in registry");
            }
            catch (System.Exception exc)
            {
                Log.Error(exc);
            }

            return string.Empty;
        }
    }
}

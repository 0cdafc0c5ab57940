using System;
using System.IO;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// What the game tells about the machine it runs on (the support mail's subject).
    /// </summary>
    public static class EnvironmentInformation
    {
        public static string OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public static string DeviceName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// The machine's own id (systemd's /etc/machine-id), the same at every start.
        /// </summary>
        public static string DeviceId
        {
            get { return File.ReadAllText("/etc/machine-id").Trim(); }
        }
    }
}

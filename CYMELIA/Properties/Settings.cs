using System;

namespace CYMELIA.Properties
{
    /// <summary>
    /// Settings of the part. The update server (data, software and web placer updates below one
    /// address) is read from DH_UPDATE_SERVER_URL, else the address of the code.
    /// </summary>
    internal sealed class Settings
    {
        internal static readonly Settings Default = new Settings();

        internal string UpdateServerUrl
        {
            get { return (Environment.GetEnvironmentVariable("DH_UPDATE_SERVER_URL") ?? "http://updates.example/dbb").TrimEnd('/'); }
        }
    }
}

// Plain stand-in for the MediaPortal host's configuration (MediaPortal.Configuration): the host's
// folders, and the attribute that names a plugin's icons.
using System;
using System.IO;

namespace MediaPortal.Configuration
{
    public static class Config
    {
        public enum Dir { Base, Plugins }

        /// <summary>
        /// Base is the host program's folder; its plugins sit in its plugins folder.
        /// </summary>
        public static string GetFolder(Dir dir)
        {
            string host = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            return dir == Dir.Base ? host : Path.Combine(host, "plugins");
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginIconsAttribute : Attribute
    {
        public PluginIconsAttribute(string activatedResourceName, string deactivatedResourceName)
        {
        }
    }
}

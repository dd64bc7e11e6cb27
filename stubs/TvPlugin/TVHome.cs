// Plain stand-in for MediaPortal's TV plugin (TvPlugin.dll). It shows no TV: updating the
// progress bar only says that it was called.
using System;

namespace TvPlugin
{
    public static class TVHome
    {
        public static void UpdateProgressPercentageBar()
        {
            Console.WriteLine("TVHome.UpdateProgressPercentageBar called");
        }
    }
}

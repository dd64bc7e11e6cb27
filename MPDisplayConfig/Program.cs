/*
 * Runs the MPDisplayConfig form as the main window of a WinForms message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace MPDisplayConfig
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new MPDisplayConfig());
        }
    }
}

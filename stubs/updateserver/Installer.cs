// Stand-in for the BRIRIBEX setup program (briribex_installer.exe) that the vendor's update server hands out.
// The real installer can't be had here. This one installs nothing: when run, it appends a line to
// briribex_installer_ran.log beside itself (the date and its arguments) to show it was run.
// server.py compiles it with mcs and serves it as briribex_installer.exe; under Mono, Process.Start of it runs it with mono.
using System;
using System.IO;

internal static class Installer
{
    private static int Main(string[] args)
    {
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "briribex_installer_ran.log");
        File.AppendAllText(log, DateTime.Now.ToString("s") + " briribex_installer ran with: " + string.Join(" ", args) + Environment.NewLine);
        return 0;
    }
}

// Stand-in for settingwizardsetup.exe, the helper that the wizard's -t run starts through
// ShellExecute. The real helper asks for administrator rights first; this one only runs its first
// argument with the other arguments, in the current folder, and answers that program's exit code.
using System;
using System.Diagnostics;
using System.IO;

namespace SettingWizardSetup
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                return 1;
            }
            string strArgs = string.Empty;
            for (int i = 1; i < args.Length; i++)
            {
                strArgs += " \"" + args[i] + "\"";
            }
            ProcessStartInfo info = new ProcessStartInfo(Path.GetFullPath(args[0]), strArgs);
            info.UseShellExecute = false;
            Process p = Process.Start(info);
            p.WaitForExit();
            return p.ExitCode;
        }
    }
}

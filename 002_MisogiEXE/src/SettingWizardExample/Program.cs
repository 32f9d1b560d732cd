/*
 * Passes the command-line arguments to SettingWizard.Setting and prints the integer it returns,
 * exiting with 0. Any other argument count prints the usage line and exits with 1.
 */
using System;
using Sony.PELVOVAN.Utility.Entertainment.SettingWizard;

namespace SettingWizardExample
{
    /// <summary>
    /// An example of a program that calls the Setting API and prints its answer:
    ///   SettingWizardExample.exe -v
    ///   SettingWizardExample.exe &lt;application&gt; [displayPage [forcePage]]
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            SettingWizard settingWizard = new SettingWizard();
            int iAnswer;
            // The argument count picks the overload. One argument goes through as it is, including
            // "-v". With two or three, the trailing page arguments are parsed as Int32; for
            // example "Title 8" calls Setting("Title", 8).
            switch (args.Length)
            {
                case 1:
                    iAnswer = settingWizard.Setting(args[0]);
                    break;
                case 2:
                    iAnswer = settingWizard.Setting(args[0], Convert.ToInt32(args[1]));
                    break;
                case 3:
                    iAnswer = settingWizard.Setting(args[0], Convert.ToInt32(args[1]), Convert.ToInt32(args[2]));
                    break;
                default:
                    Console.WriteLine("usage: SettingWizardExample.exe -v | <application> [displayPage [forcePage]]");
                    return 1;
            }
            Console.WriteLine(iAnswer);
            return 0;
        }
    }
}

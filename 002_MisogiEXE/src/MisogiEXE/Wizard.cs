/*
 * Decides from command-line switches whether to run a setting wizard, and if so launches
 * SettingWizardMain.exe and returns the exit code it reports. Main parses the switches and passes
 * them to JudgeMain; when that declines, a registry key is deleted and 0 is returned. Otherwise a
 * hidden WaitFrm's window handle and the original arguments are passed to the child, and Main
 * pumps messages until WaitFrm receives the child's notify message or the child exits. WriteLog
 * adds timestamped lines to a log file, but only when the registry enables it.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;
using Sony.PELVOVAN.Utility.Entertainment.SettingWizard;

namespace MisogiEXE
{
    /// <summary>
    /// Each wizard is one bit, so values combine with OR; All is 0x01|0x02|0x04|0x08|0x10 = 0x1f,
    /// that is 31.
    /// </summary>
    [Flags]
    public enum WizardType
    {
        Dummy = 0x0000,
        MatureManger = 0x0001,
        EpgData = 0x0002,
        CMData = 0x0004,
        PhotoData = 0x0008,
        MusicData = 0x0010,
        All = 0x001f,
    }

    public enum ReturnValue : int
    {
        Failure = -1,
        Success = 0,
        Cancel = 1,
        ServiceNotStart = 2,
        StartTwice = 3,
    }

    class Program
    {
        /// <summary>
        /// Writes only when the RegistryLogger value reads "TRUE" in any letter case, so "true"
        /// also enables it. The timestamp is the default DateTime text, a dot, then the millisecond
        /// without padding, so 7 ms prints as ".7". A failure to open or write the file is reported
        /// on the console and swallowed.
        /// </summary>
        static private void WriteLog( string logData )
        {
            string strRegPath = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
            RegistryKey objSubKey = null;
            objSubKey = Registry.LocalMachine.OpenSubKey( strRegPath, false );
            if ( ( objSubKey != null ) && ( objSubKey.GetValue( "RegistryLogger" ) != null ) )
            {
                if ( objSubKey.GetValue( "RegistryLogger" ).ToString().ToUpper() == "TRUE" )
                {
                    DateTime now = DateTime.Now;
                    string exeName = "Misogi";
                    string folder = System.Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );
                    string filename = folder + @"-Sony-PELVOVAN-Utiltiy-" + exeName + ".log";
                    if ( !System.IO.File.Exists( filename ) )
                    {
                        try
                        {
                            using ( System.IO.StreamWriter file = System.IO.File.CreateText( filename ) )
                            {
                                file.Write( now );
                                file.Write( @"." );
                                file.Write( now.Millisecond );
                                file.Write( @" " );
                                file.WriteLine( logData );
                            }
                        } catch ( Exception e )
                        {
                            Console.WriteLine( "Open File false . " + e );
                        }
                    }
                    else
                    {
                        try
                        {
                            // An existing log gets a leading newline, so each entry starts on its
                            // own line; a new file starts directly with the entry.
                            using ( System.IO.StreamWriter file = System.IO.File.AppendText( filename ) )
                            {
                                file.WriteLine();
                                file.Write( now );
                                file.Write( @"." );
                                file.Write( now.Millisecond );
                                file.Write( @" " );
                                file.WriteLine( logData );
                            }
                        } catch ( Exception e )
                        {
                            Console.WriteLine( "Open File false . " + e );
                        }
                    }
                }
            }
            // Closed whether or not anything was logged.
            if ( objSubKey != null )
            {
                objSubKey.Close();
            }
        }

        /// <summary>
        /// Deletes the named subkey and everything below it under the given local-machine path. The
        /// result is false only when an exception occurs, for example when the named subkey does
        /// not exist. A missing parent key still returns true.
        /// </summary>
        static private bool DeleteRegistryKey( string path, string name )
        {
            bool result = true;
            RegistryKey refSubKey = null;
            try
            {
                refSubKey = Registry.LocalMachine.OpenSubKey( path, true );
                if ( refSubKey != null )
                {
                    refSubKey.DeleteSubKeyTree( name );
                }
            }
            catch ( Exception )
            {
                result = false;
            }
            if ( refSubKey != null )
            {
                refSubKey.Close();
            }
            return result;
        }

        static int Main( string[] args )
        {
            WriteLog( "[StartExe] Enter" );

            // -1 marks a switch that was not given.
            int iWizard = -1;
            int iFlag = -1;
            for ( int i = 0; i < args.Length; i++ )
            {
                // The first two characters, lowercased, select the switch and the rest is its
                // value. For "-D0x1F" the characters after the switch are "0x", so "0x1F" is
                // parsed as hex, giving 31; "-d5" gives 5. Unrecognised arguments are ignored here
                // but are still forwarded to the child.
                string param = args[i].ToLower().Substring( 0, 2 );
                switch ( param )
                {
                    case "-d":
                        if ( ( args[i].Length >= 4 ) && ( args[i].ToLower().Substring( 2, 2 ) == "0x" ) )
                        {
                            iWizard = Convert.ToInt32( args[i].Substring( 2 ), 16 );
                        }
                        else
                        {
                            iWizard = Convert.ToInt32( args[i].Substring( 2 ) );
                        }
                        break;
                    case "-f":
                        if ( ( args[i].Length >= 4 ) && ( args[i].ToLower().Substring( 2, 2 ) == "0x" ) )
                        {
                            iFlag = Convert.ToInt32( args[i].Substring( 2 ), 16 );
                        }
                        else
                        {
                            iFlag = Convert.ToInt32( args[i].Substring( 2 ) );
                        }
                        break;
                    case "-v":
                        // Selects all five wizards (31); a later -d replaces it, because the last
                        // matching switch wins.
                        iWizard = Convert.ToInt32( WizardType.All );
                        break;
                }
            }

            JudgeMain objMain = new JudgeMain();
            // When JudgeMain declines, no child is started and 0 is returned.
            if ( !objMain.WhetherStartVOFS( iWizard, iFlag ) )
            {
                DeleteRegistryKey( @"SOFTWARE", @"{082B9517-6324-4f67-B44F-4E06FF5F030B}" );

                WriteLog( "[StartExe] Leave" );
                return 0;
            }

            // The form is never shown; reading its Handle below creates the window that receives
            // the child's message.
            WaitFrm waitFrm = new WaitFrm();

            string strRegPath = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
            Process p = new Process();
            // Arguments is appended separately and starts with its own space, so the file name
            // takes none.
            p.StartInfo.FileName = "SettingWizardMain.exe";

            String appName = null;
            RegistryKey objSubKey = null;
            try
            {
                objSubKey = Registry.LocalMachine.OpenSubKey( strRegPath, false );
                // A missing key or value throws, and the exception is caught here, so appName
                // stays null.
                appName = objSubKey.GetValue( "AppName" ).ToString();
                appName = appName.Trim( '"' );
                objSubKey.Close();
            }
            catch ( Exception e )
            {
                Console.WriteLine( e.ToString() );
            }
            if ( objSubKey != null )
            {
                objSubKey.Close();
            }
            // Without AppName, the child starts in the default working directory.
            if ( appName != null )
            {
                // SettingWizardMain.exe must be executed in the target application's directory.
                String workingDirectory = appName.Substring( 0, appName.Length - 18 ); // Remove "\SettingWizard.exe"
                p.StartInfo.WorkingDirectory = workingDirectory;
            }

            // IntPtr prints in decimal, so a handle of 0x1A2B is sent as "-h6699". Each original
            // argument follows in quotes, so the child receives the same switches.
            p.StartInfo.Arguments += " -h" + (waitFrm.Handle).ToString();
            for ( int i = 0; i < args.Length; i++ )
            {
                p.StartInfo.Arguments += " ";
                p.StartInfo.Arguments += "\"" + args[i] + "\"";
            }

            p.Start();
            // The child process posts EXIT_CODE_NOTIFY to this form's handle, so messages must be
            // pumped here; Sleep alone would never let WndProc see it. A child that ends without
            // posting answers with its exit code.
            bool bExited = false;
            while ( waitFrm.bCanExit == false && !bExited )
            {
                // Read before pumping, so a message posted just before the end is still seen.
                bExited = p.HasExited;
                System.Threading.Thread.Sleep( 50 );
                Application.DoEvents();
            }

            // A code reported through the message takes precedence over the process exit code.
            int iExitCode = waitFrm.bCanExit ? waitFrm.iExitCode : p.ExitCode;
            waitFrm.Close();

            WriteLog( "[StartExe] Leave" );
            return ( iExitCode );
        }

    }

    public class WaitFrm : System.Windows.Forms.Form
    {
        public bool bCanExit = false;
        public int iExitCode;
        /// <summary>
        /// The child must post exactly this message number for WndProc to record its code.
        /// </summary>
        public const int EXIT_CODE_NOTIFY = 0x9999;

        /// <summary>
        /// The code arrives in WParam. The message is still passed to the base class, so normal
        /// handling is unchanged.
        /// </summary>
        protected override void WndProc( ref Message m )
        {
            if ( m.Msg == EXIT_CODE_NOTIFY )
            {
                iExitCode = (int)m.WParam;
                bCanExit = true;
            }

            base.WndProc( ref m );
        }
    }
}

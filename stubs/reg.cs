// Stand-in for the Windows "reg add" command, for the values that the host's installer writes
// (the capability values, AppName, RegistryLogger). Under Mono it writes into Mono's registry:
//   mono reg.exe add "HKLM\<key>" /v <name> [/t REG_SZ|REG_DWORD] /d <data> [/f]
using System;
using Microsoft.Win32;

namespace RegStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strName = null;
            string strType = "REG_SZ";
            string strData = string.Empty;
            if (args.Length < 2 || args[0].ToLower() != "add" || !args[1].ToUpper().StartsWith(@"HKLM\"))
            {
                Console.Error.WriteLine(@"usage: reg add HKLM\<key> /v <name> [/t REG_SZ|REG_DWORD] /d <data> [/f]");
                return 1;
            }
            for (int i = 2; i < args.Length; i++)
            {
                switch (args[i].ToLower())
                {
                    case "/v":
                        strName = args[++i];
                        break;
                    case "/t":
                        strType = args[++i].ToUpper();
                        break;
                    case "/d":
                        strData = args[++i];
                        break;
                    default:
                        break;
                }
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(args[1].Substring(5)))
            {
                if (strType == "REG_DWORD")
                {
                    key.SetValue(strName, Convert.ToInt32(strData), RegistryValueKind.DWord);
                }
                else
                {
                    key.SetValue(strName, strData, RegistryValueKind.String);
                }
            }
            Console.WriteLine("The operation completed successfully.");
            return 0;
        }
    }
}

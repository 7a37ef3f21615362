// Stand-in for the vendor's setup program (valsato_setup.exe), which the update dialog downloads
// from the update server and runs. The installer can't be had: this one only says what it is and
// exits. Built into ../files/, where vendor_server.py serves it.
using System;

namespace ValsaToSetup
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("valsato_setup: stand-in for the vendor's setup program; nothing is installed.");
            return 0;
        }
    }
}

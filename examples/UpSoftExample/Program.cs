using System;
using System.Windows.Forms;
using softUpdate;

namespace UpSoftExample
{
    /// <summary>
    /// A program to be updated: it asks softUpdate for new files and, when there are any, hands
    /// over to softUpdate.exe beside it. Prints the number of files to update (-1: no check).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "-a")
            {
                Console.WriteLine(cwfSoftUpdate.UpSoftAuto(Application.ExecutablePath));
            }
            else
            {
                Console.WriteLine(cwfSoftUpdate.UpSoft(Application.ExecutablePath));
            }
        }
    }
}

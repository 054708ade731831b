using System;
using System.Windows.Forms;

namespace ClubUpgrader
{
    internal static class Program
    {
        // ClubUpgrader.exe [installation folder] [edition]
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                My.MyProject.Application.mPath = args[0];
            }
            if (args.Length > 1)
            {
                My.MyProject.Application.mEdition = args[1];
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}

using System;
using System.IO;
using System.Windows.Forms;

namespace JallaNia.Viewer
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        /// <param name="args">起動時に開くファイル(省略可)</param>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain(args.Length > 0 ? Path.GetFullPath(args[0]) : string.Empty));
        }
    }
}

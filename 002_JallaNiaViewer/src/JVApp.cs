using System.Configuration;

namespace JallaNia.Viewer
{
    /// <summary>
    /// アプリケーション
    /// </summary>
    internal static class JVApp
    {
        /// <summary>
        /// JVApp.Config(プログラムの .config ファイルの appSettings)
        /// </summary>
        internal static class Config
        {
            /// <summary>印刷機能の有効・無効</summary>
            internal static bool PrintEnabled
            {
                get { return bool.Parse(ConfigurationManager.AppSettings["PrintEnabled"] ?? "true"); }
            }
        }
    }
}

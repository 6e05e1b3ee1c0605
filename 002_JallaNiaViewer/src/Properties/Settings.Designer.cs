namespace JallaNia.Viewer.Properties
{
    /// <summary>
    /// ユーザー設定(実行のたびに Save() で保存される)
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>メインウィンドウのサイズ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800, 600")]
        public global::System.Drawing.Size MainFormSize
        {
            get { return ((global::System.Drawing.Size)(this["MainFormSize"])); }
            set { this["MainFormSize"] = value; }
        }

        /// <summary>ビューエリアの背景色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color BackColor
        {
            get { return ((global::System.Drawing.Color)(this["BackColor"])); }
            set { this["BackColor"] = value; }
        }
    }
}

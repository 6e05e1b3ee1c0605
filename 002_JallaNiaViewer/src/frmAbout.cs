using System.Reflection;
using System.Windows.Forms;

namespace JallaNia.Viewer
{
    /// <summary>
    /// バージョン情報
    /// </summary>
    public partial class frmAbout : Form
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public frmAbout()
        {
            InitializeComponent();

            // アセンブリの製品名・バージョン・著作権を表示
            Assembly asm = Assembly.GetExecutingAssembly();
            this.Text = string.Format("{0} のバージョン情報", Application.ProductName);
            lblProductName.Text = Application.ProductName;
            lblVersion.Text = string.Format("バージョン {0}", asm.GetName().Version);
            lblCopyright.Text = ((AssemblyCopyrightAttribute)asm.GetCustomAttribute(typeof(AssemblyCopyrightAttribute))).Copyright;
        }
    }
}

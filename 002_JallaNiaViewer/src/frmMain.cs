/*
 * Main window of a JPEG 2000 viewer. It hosts a JuGeMuViewer control, lists the .jp2 files of one
 * folder as pages in cmbFileList, and routes every menu item and toolbar button to a small set of
 * shared commands: open, print, fit, zoom, rotate and telescope. Opening or dropping a file calls
 * LoadFiles, which fills cmbFileList and sets its SelectedIndex. That raises
 * cmbFileList_SelectedIndexChanged, which calls ShowPage to check the file's header and tail bytes
 * and hand its path to the viewer. _folderPath, _currentFile and the zoom bounds _zoomMin/_zoomMax
 * are shared across these methods, and ShowPage recomputes the bounds for each image. The
 * _viewButtons and _pagingButtons arrays are built in frmMain_Load, so SetCommandEnable only works
 * after Load has run.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaNia.Jpeg2000;
using JallaNia.Viewer.Properties;

namespace JallaNia.Viewer
{
    public partial class frmMain : Form
    {
        #region 定数定義
        /// <summary>
        /// ズーム係数
        /// </summary>
        private const float DEFAULT_ZOOM_FACTOR = 10f;

        /// <summary>
        /// 10以上にすると巻物
        /// </summary>
        private const int MAKIMONO_RATIO = 10;
        #endregion 定数定義

        #region 内部変数

        /// <summary>パス</summary>
        private string _folderPath = string.Empty;

        /// <summary>
        /// 対象ファイル
        /// </summary>
        private string _currentFile = string.Empty;

        /// <summary>
        /// JuGeMuViewer
        /// </summary>
        private JuGeMuViewer _viewer = null;

        /// <summary>ズーム上限</summary>
        private float _zoomMax = 1200f;

        /// <summary>ズーム下限</summary>
        private float _zoomMin = 0.001f;

        /// <summary>
        /// JPEG 2000署名ボックス 
        /// </summary>
        private byte[] jp2Sign = new byte[] { 0x00, 0x00, 0x00, 0x0C, 0x6A, 0x50, 0x20, 0x20, 0x0D, 0x0A, 0x87, 0x0A };

        /// <summary>
        /// JPEG 2000 SOCセグメント
        /// </summary>
        private byte[] j2cSign = new byte[] { 0xFF, 0x4F, 0xFF, 0x51 };

        /// <summary>
        /// SOD...EOC
        /// </summary>
        private byte[] jp2Tail = new byte[] { 0xFF, 0xD9 };

        /// <summary>
        /// ビュー更新時に無効化するツールバー
        /// </summary>
        private ToolStripItem[] _viewButtons = null;

        /// <summary>
        /// ページングツールバー
        /// </summary>
        private ToolStripItem[] _pagingButtons = null;
        
        #endregion 内部変数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="initialFile">対象ファイル</param>
        public frmMain(string initialFile)
        {
            // InitializeComponent must run before InitializeViewer, because the viewer is added to
            // toolStripContainerMain.ContentPanel, which the designer code creates.
            InitializeComponent();
            InitializeViewer();
            // The file is only stored here. frmMain_Load loads it later, once the button arrays
            // exist. A null or empty value leaves the window with no image and all commands
            // disabled.
            _currentFile = initialFile;

            // ウィンドウサイズ復元
            Size size = Settings.Default.MainFormSize;

            // 画面サイズを超えていたら画面サイズに合わせる
            Size screenSize = Screen.GetWorkingArea(this).Size;

            // 横
            if (screenSize.Width < size.Width)
            {
                // Each axis is clamped on its own. A saved 1920×1200 on a 1366×728 working area
                // becomes 1366×728, while a saved 800×1200 becomes 800×728.
                size.Width = screenSize.Width;
            }

            // 縦
            if (screenSize.Height < size.Height)
            {
                size.Height = screenSize.Height;
            }

            // The clamped size is applied before the form is shown; frmMain_FormClosed writes the
            // size back when the form closes.
            this.Size = size;
        }

        /// <summary>
        /// ジェムミュー初期化
        /// </summary>
        private void InitializeViewer()
        {
            // The viewer is created in code, not by the designer, and is docked to fill the
            // content panel under the tool strips.
            _viewer = new JuGeMuViewer();
            _viewer.Dock = System.Windows.Forms.DockStyle.Fill;
            toolStripContainerMain.ContentPanel.Controls.Add(_viewer);
            // Drag mode makes mouse dragging act on the image view rather than on any other viewer
            // mode.
            _viewer.MouseMode = JuGeMuViewer.MouseModeType.Drag;
            this._viewer.ImageLoaded += new System.EventHandler(this._viewer_ImageLoaded);
            this._viewer.ImageUpdated += new System.EventHandler(this._viewer_ImageUpdated);
            this._viewer.TelescopeClosed += new System.EventHandler(this._viewer_TelescopeClosed);
            // Wheel input zooms by one percentage point per event; see _viewer_MouseWheel.
            this._viewer.MouseWheel += new MouseEventHandler(this._viewer_MouseWheel);
        }

        #region 画面初期化処理

        /// <summary>
        /// 初期表示処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // ツールバーをメインフォームのサイズに合わせて配置
            mnuMain.Location = new Point(0, 0);

            // タイトル
            this.Text = Application.ProductName;

            // 表示系ボタン
            this._viewButtons = new ToolStripItem[] { 
                tbPrint
                , sepView
                , tbFitWin
                , tbFitWidth
                , tbFitHeight
                , tbZoomIn
                , tbZoomOut
                , cmbZoom
                , sepRot
                , tbRotLeft
                , tbRotRight
                , sepTelescope
                , tbTelescope
            };

            // ページング系ボタン
            _pagingButtons = new ToolStripItem[]{
                sepPage
                , tbPageFirst
                , tbPagePrev
                , tbPageNext
                , tbPageLast
                , cmbFileList
                , lblCurrentPage
            };

            // ステータスバー類
            lblCurrentFile.Text = string.Empty;

            // 各種初期設定値を反映
            _viewer.ViewAreaBackgroundColor = Settings.Default.BackColor;

            // まずは何も表示しない
            _viewer.Visible = false;

            // 縮小率コンボ
            cmbZoom.Items.Add("100%");
            // Presets are parsed back to numbers by cmbZoom_SelectedIndexChanged after the "%" is
            // stripped, so "75%" becomes 75.
            cmbZoom.Items.Add("75%");
            cmbZoom.Items.Add("50%");
            cmbZoom.Items.Add("25%");
            cmbZoom.Items.Add("10%");
            cmbZoom.Items.Add("1%");

            // ページ一覧
            cmbFileList.Items.Clear();

            // ページ表示ラベル
            lblCurrentPage.Text = string.Empty;

            // アプリケーション設定を反映
            ApplyAppConfig();

            // 起動時のファイルがあったら読み込む
            if (!string.IsNullOrEmpty(this._currentFile))
            {
                // LoadFiles enables the commands and selects the page itself, so this return skips
                // the disable-all call below.
                this.LoadFiles(this._currentFile);
                return;
            }

            // ファイルを開くまたはドロップしてくれと表示
            SetCommandEnable(false, false); // 画像が無いので、一律無効化
        }
        
        /// <summary>
        /// アプリケーション終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's size is not stored. Normal and maximized sizes are saved, and
            // the constructor clamps them to the working area at the next start.
            if (this.WindowState != FormWindowState.Minimized)
            {
                // ウィンドウサイズ保存
                Settings.Default.MainFormSize = this.Size;
                Settings.Default.Save();
            }
        }

        #endregion 画面初期化処理

        #region アプリ設定反映

        /// <summary>
        /// JVApp.Configの設定を反映する
        /// </summary>
        /// <remarks>
        /// 印刷機能の有効・無効等
        /// </remarks>
        private void ApplyAppConfig()
        {
            // 印刷機能有効・無効
            if (JVApp.Config.PrintEnabled == false)
            {
                // This only ever hides items; nothing sets them visible again, so with
                // PrintEnabled false the print commands stay hidden for the life of the form.
                // mnuFileBar1 is hidden together with mnuFilePrint so no doubled separator is
                // left.
                this.mnuFilePrint.Visible = false;
                this.mnuFileBar1.Visible = false;
                this.tbPrint.Visible = false;
            }
        }

        #endregion アプリ設定反映

        #region コマンドイベント

        #region 前準備(DragEnter・DragDrop・FileOpen ほか)

        /// <summary>
        /// ファイルドラッグ時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripContainerMain_ContentPanel_DragEnter(object sender, DragEventArgs e)
        {
            // Only shell file lists get the Copy effect. Any other data gets None, so DragDrop is
            // not raised for it.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// ファイルドロップ時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripContainerMain_ContentPanel_DragDrop(object sender, DragEventArgs e)
        {
            // ドロップしたものをバラす
            string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            // 複数ファイルをドロップしかたら怒る
            if (fileNames.Length > 1)
            {
                // Only one dropped file is accepted; LoadFiles then lists the rest of its folder
                // anyway.
                MessageBox.Show("複数のファイルをドロップすることはできません。", "ファイルドロップ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // jp2じゃなかったら怒る
            if (Path.GetExtension(fileNames[0]).ToLower() != ".jp2")
            {
                // The file is checked by extension only, case-insensitively through ToLower. Its
                // bytes are checked later by CheckFileValidation when the page is shown.
                MessageBox.Show(string.Format("{0} はJPEG 2000ファイルではありません。", fileNames[0]), "ファイルドロップ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // ファイルリスト読み込み
            this.LoadFiles(fileNames[0]);
        }

        /// <summary>
        /// ファイルオープンメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            // The menu item and tbFileOpen share OpenFile, so both follow the same folder and
            // filter rules.
            this.OpenFile();
        }

        #endregion 前準備(DragEnter・DragDrop・FileOpen ほか)

        #region 印刷系(印刷・バージョン情報・アプリケーション終了)

        /// <summary>
        /// 印刷メニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuFilePrint_Click(object sender, EventArgs e)
        {
            // Shared with tbPrint_Click; the printer check and the print dialog live in
            // PrintImage.
            this.PrintImage();
        }

        /// <summary>アプリケーション情報</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuFileAbout_Click(object sender, EventArgs e)
        {
            // The about form is disposed as soon as its modal dialog closes.
            using (frmAbout aboutForm = new frmAbout())
            {
                aboutForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// 終了ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            // Close raises FormClosed, where the window size is saved.
            this.Close(); // 終わり
        }
        #endregion 印刷系(印刷・バージョン情報・アプリケーション終了)

        #region 表示系(フィット系・ズーム系・回転・テレスコープ)

        /// <summary>
        /// 全体を窓にメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewFitWin_Click(object sender, EventArgs e)
        {
            // View menu handlers call the same methods as the toolbar buttons, so both refresh the
            // zoom box the same way.
            this.FitWindow();
        }

        /// <summary>
        /// 幅に合わせるメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewFitWidth_Click(object sender, EventArgs e)
        {
            this.FitWidth();
        }

        /// <summary>
        /// 高さに合わせるメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewFitHeight_Click(object sender, EventArgs e)
        {
            this.FitHeight();
        }

        /// <summary>
        /// 拡大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewZoomIn_Click(object sender, EventArgs e)
        {
            // Each click adds DEFAULT_ZOOM_FACTOR (10) percentage points, not 10 percent of the
            // current value: 100% becomes 110%, and 50% becomes 60%.
            this.ZoomIn(DEFAULT_ZOOM_FACTOR);
        }

        /// <summary>
        /// 縮小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewZoomOut_Click(object sender, EventArgs e)
        {
            // This subtracts 10 points above 1% and halves the zoom at or below 1%; see ZoomOut.
            this.ZoomOut(DEFAULT_ZOOM_FACTOR);
        }

        /// <summary>
        /// 原寸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewFull_Click(object sender, EventArgs e)
        {
            // This goes through SetZoomPercent like the presets, so the zoom box is refreshed as
            // well.
            this.SetZoomPercent(100);
        }

        /// <summary>
        /// 右回転
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewRotRight_Click(object sender, EventArgs e)
        {
            // Rotation steps wrap around four positions; see RotateRight and RotateLeft.
            this.RotateRight();
        }

        /// <summary>
        /// 左回転
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewRotLeft_Click(object sender, EventArgs e)
        {
            this.RotateLeft();
        }

        /// <summary>
        /// テレスコープ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuViewTelescope_Click(object sender, EventArgs e)
        {
            this.ToggleTelescope();
        }

        #endregion 表示系(フィット系・ズーム系・回転・テレスコープ)

        #region ページ系六連装

        /// <summary>先頭ページ</summary>
        /// <param name="sender">…メニューからの場合</param>
        /// <param name="e">…　〃</param>
        private void mnuPageFirst_Click(object sender, EventArgs e)
        {
            // Page commands only move cmbFileList.SelectedIndex. Its SelectedIndexChanged handler
            // does the loading through ShowPage.
            cmbFileList.SelectedIndex = 0;
        }

        /// <summary>前ページ</summary>
        /// <param name="sender">…メニューからの場合</param>
        /// <param name="e">…　〃</param>
        private void mnuPagePrev_Click(object sender, EventArgs e)
        {
            // The guard keeps the first page at index 0, so a click there does nothing instead of
            // setting -1.
            if (cmbFileList.SelectedIndex > 0)
            {
                cmbFileList.SelectedIndex = cmbFileList.SelectedIndex - 1;
            }
        }

        /// <summary>次ページ</summary>
        /// <param name="sender">…メニューからの場合</param>
        /// <param name="e">…　〃</param>
        private void mnuPageNext_Click(object sender, EventArgs e)
        {
            // The guard stops at the last entry. With 5 files, index 4 is the end.
            if (cmbFileList.SelectedIndex < cmbFileList.Items.Count - 1)
            {
                cmbFileList.SelectedIndex = cmbFileList.SelectedIndex + 1;
            }
        }

        /// <summary>最後のページ</summary>
        /// <param name="sender">…メニューからの場合</param>
        /// <param name="e">…　〃</param>
        private void mnuPageLast_Click(object sender, EventArgs e)
        {
            // With N entries the last page is N−1; for example, 5 files select index 4.
            cmbFileList.SelectedIndex = cmbFileList.Items.Count - 1;
        }

        #endregion ページ系六連装

        #region 背景色設定

        /// <summary>背景色設定メニュー</summary>
        private void mnuToolBackColorSetting_Click(object sender, EventArgs e)
        {
            // ビューエリアの背景色を変える
            Color bc = _viewer.ViewAreaBackgroundColor;
            // The dialog starts from the current background colour. On Cancel nothing is changed
            // or saved.
            using (ColorDialog cd = new ColorDialog())
            {
                cd.Color = bc;
                if (cd.ShowDialog(this) == DialogResult.OK)
                {
                    bc = cd.Color;
                    _viewer.ViewAreaBackgroundColor = bc;
                    // The colour is persisted so that frmMain_Load applies it to the viewer at the
                    // next start.
                    Settings.Default.BackColor = bc;
                    Settings.Default.Save();
                }
            }
        }

        #endregion 背景色設定

        #region ツールバーボタン

        /// <summary>開くボタン</summary>
        private void tbFileOpen_Click(object sender, EventArgs e)
        {
            // Toolbar handlers mirror the menu handlers and call the same shared methods, so both
            // paths stay in step.
            this.OpenFile();
        }

        /// <summary>印刷ボタン</summary>
        private void tbPrint_Click(object sender, EventArgs e)
        {
            this.PrintImage();
        }

        /// <summary>全体表示ボタン</summary>
        private void tbFitWin_Click(object sender, EventArgs e)
        {
            this.FitWindow();
        }

        /// <summary>幅に合わせるボタン</summary>
        private void tbFitWidth_Click(object sender, EventArgs e)
        {
            this.FitWidth();
        }

        /// <summary>高さに合わせるボタン</summary>
        private void tbFitHeight_Click(object sender, EventArgs e)
        {
            this.FitHeight();
        }

        /// <summary>拡大ボタン</summary>
        private void tbZoomIn_Click(object sender, EventArgs e)
        {
            this.ZoomIn(DEFAULT_ZOOM_FACTOR);
        }

        /// <summary>縮小ボタン</summary>
        private void tbZoomOut_Click(object sender, EventArgs e)
        {
            this.ZoomOut(DEFAULT_ZOOM_FACTOR);
        }

        /// <summary>左回転</summary>
        private void tbRotLeft_Click(object sender, EventArgs e)
        {
            this.RotateLeft();
        }

        /// <summary>右回転</summary>
        private void tbRotRight_Click(object sender, EventArgs e)
        {
            this.RotateRight();
        }

        /// <summary>テレスコープ</summary>
        private void tbTelescope_Click(object sender, EventArgs e)
        {
            // The toolbar and the menu both reach ToggleTelescope, which updates both check marks.
            ToggleTelescope();
        }

        /// <summary>先頭ページ</summary>
        private void tbPageFirst_Click(object sender, EventArgs e)
        {
            // As with the menu, this only sets the index; the page loads through
            // cmbFileList_SelectedIndexChanged.
            cmbFileList.SelectedIndex = 0;
        }

        /// <summary>前ページ</summary>
        private void tbPagePrev_Click(object sender, EventArgs e)
        {
            if (cmbFileList.SelectedIndex > 0)
            {
                cmbFileList.SelectedIndex = cmbFileList.SelectedIndex - 1;
            }
        }

        /// <summary>次ページ</summary>
        private void tbPageNext_Click(object sender, EventArgs e)
        {
            if (cmbFileList.SelectedIndex < cmbFileList.Items.Count - 1)
            {
                cmbFileList.SelectedIndex = cmbFileList.SelectedIndex + 1;
            }
        }

        /// <summary>最後のページ</summary>
        private void tbPageLast_Click(object sender, EventArgs e)
        {
            // This is the same N−1 rule as mnuPageLast_Click.
            cmbFileList.SelectedIndex = cmbFileList.Items.Count - 1;
        }

        #endregion ツールバーボタン

        #region 拡大率入力(縮小率コンボ操作)

        /// <summary>縮小率コンボの値が変わったら呼ばれるアレ</summary>
        /// <remarks>
        /// 選んだ値に変更する
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means no preset is chosen, so there is nothing to apply.
            if (cmbZoom.SelectedIndex < 0)
            {
                return;
            }
            float newZoomPercent = 0;

            // Presets go straight to SetZoomPercent without the _zoomMin/_zoomMax range check that
            // GetInputZoomPercent applies to typed input.
            if (float.TryParse(
                cmbZoom.Text.Replace("%", ""),
                out newZoomPercent))
            {
                SetZoomPercent(newZoomPercent);
            }
        }

        /// <summary>縮小率コンボにより再拡大・縮小してやる</summary>
        /// <remarks>
        /// 拡大率に数値を入れて、エンター押したら、
        /// インプットを取得して計算しなおす
        /// 注意：パーセント部は消していれてはいけない。
        /// …でないと、数値判定に回らず、パーセント入力をつなげてエラーになる
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbZoom_KeyPress(object sender, KeyPressEventArgs e)
        {
            // enter押したらイベント
            if (e.KeyChar == '\r')
            {
                // インプット取る
                float val = GetInputZoomPercent(cmbZoom.Text);
                // GetInputZoomPercent signals every rejected input with -1, so any negative value
                // means unparsable or out of range.
                if (val < 0)
                {
                    MessageBox.Show("表示倍率の指定が正しくありません。", "表示倍率", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // セットする
                SetZoomPercent(val);
            }
        }

        /// <summary>入力値が妥当かをチェックする</summary>
        /// <param name="inputVal"></param>
        /// <returns>
        /// 指定値不正の場合はマイナス
        /// </returns>
        private float GetInputZoomPercent(string inputVal)
        {

            // Worked example with _zoomMin 2 and _zoomMax 1200: "150%" gives 150, "abc" gives -1,
            // "1%" gives -1 and "1500" gives -1.
            float fInput = 0;

            // 数字に出来なかったらアウト
            if (float.TryParse(
                inputVal.Replace("%", ""),
                out fInput) == false)
            {
                return (float)(0 - 1);
            }

            // Both bounds are inclusive: a value equal to _zoomMin or _zoomMax is accepted.
            if (fInput < this._zoomMin)
            {
                return (float)(0 - 1);
            }

            if (fInput > this._zoomMax)
            {
                return (float)(0 - 1);
            }

            return fInput;
        }

        #endregion 拡大率入力(縮小率コンボ操作)

        #region 各ページ表示

        /// <summary>ファイルコンボで選んだページを中央よりに表示する</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 (no selection) is ignored, so nothing is loaded for it.
            if (cmbFileList.SelectedIndex >= 0)
            {
                // Focus moves back to the viewer so keyboard and wheel input leave the combo box.
                this.ShowPage(cmbFileList.SelectedIndex);
                // ビューにフォーカス
                _viewer.Focus();
            }
        }
        #endregion 各ページ表示

        #endregion コマンドイベント

        #region 共通処理

        #region ファイルのオープン

        /// <summary>
        /// ファイルのオープン
        /// </summary>
        private void OpenFile()
        {
            // The dialog is disposed after use, and only one .jp2 file can be picked.
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "JPEG 2000ファイルを選択";
                ofd.Filter = "JPEG 2000ファイル(*.jp2)|*.jp2";
                ofd.Multiselect = false;
                // The dialog starts in the folder of the last listed file if that folder still
                // exists; otherwise it uses its default folder.
                if (!string.IsNullOrEmpty(this._folderPath) &&
                    Directory.Exists(this._folderPath))
                {
                    ofd.InitialDirectory = this._folderPath;
                }
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    // 選んだファイルでファイルリスト表示
                    this.LoadFiles(ofd.FileName);
                }
            }
        }

        #endregion ファイルのオープン

        #region ファイル一覧の確保

        /// <summary>
        /// 指定ファイルのフォルダからファイル一覧を作成する
        /// </summary>
        /// <param name="initialFile">初期表示ファイル</param>
        private void LoadFiles(string initialFile)
        {
            // ページリストを初期化

            this.cmbFileList.Items.Clear();

            // 一覧を作成する動作へ

            // フォルダを取得する。
            this._folderPath = Path.GetDirectoryName(initialFile);

            // JP2を抽出する
            string[] files = Directory.GetFiles(this._folderPath, "*.jp2", SearchOption.TopDirectoryOnly);
            // Array.Sort uses the default string comparer. Page order and the numbers in
            // lblCurrentPage follow this name order.
            Array.Sort(files);

            // 開いたときのファイル名＝初期表示位置
            string fileName = Path.GetFileName(initialFile);
            // This stays -1 when the opened file is not listed, for example because it is hidden;
            // SelectedIndex -1 then shows no page.
            int selIndex = -1;

            // リストコンボにファイル名を格納
            for (int i = 0; i < files.Length; i++)
            {
                // 隠しファイル(Thumbs.db、サムネイルはファイルになっている)があるので、
                // 隠しフラグの立っているファイルは除外しておく
                if ((File.GetAttributes(files[i]) & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    // Hidden files are dropped from the page list and from the page count.
                    continue;
                }

                string nameOnly = Path.GetFileName(files[i]);
                // Only the name is stored. ShowPage rebuilds the full path from _folderPath.
                cmbFileList.Items.Add(nameOnly);

                // indexを格納
                if (selIndex < 0)
                {
                    // The match ignores case, and only the first match is kept.
                    if (string.Compare(fileName, nameOnly, true) == 0)
                    {
                        // The index counts combo entries, not the files array, because hidden
                        // files are skipped. With files [a, b(hidden), c], opening c gives index
                        // 1.
                        selIndex = cmbFileList.Items.Count - 1;
                    }
                }
            }

            // とりあえずボタンのON-OFF
            SetCommandEnable(true, true);

            // 一覧ができたら初期ファイル表示しましょ
            this._viewer.Visible = true;
            // Setting the index raises SelectedIndexChanged, which calls ShowPage. Buttons are
            // enabled first so that ShowPage can then narrow them per page.
            this.cmbFileList.SelectedIndex = selIndex;
        }

        #endregion ファイル一覧の確保

        #region 画像を表示する
        
        /// <summary>指定した場所へページをジャンプ</summary>
        /// <param name="index">表示位置</param>
        private void ShowPage(int index)
        {
            // 表示したいファイル名
            string fileNameOnly = cmbFileList.Items[index] as string;

            // ビューに読み込むときはフルパスで
            _currentFile = Path.Combine(_folderPath, fileNameOnly);

            // ページング設定
            bool pageEnableFLG = (index > 0);
            // A one-page list makes both flags false, disabling first/prev and next/last. The page
            // label shows index+1 over the count, so index 2 of 5 reads "3/5".
            bool pageEnableLLG = (index < cmbFileList.Items.Count - 1);

            // ページング有効化
            mnuPageFirst.Enabled = pageEnableFLG;
            mnuPagePrev.Enabled = pageEnableFLG;
            tbPageFirst.Enabled = pageEnableFLG;
            tbPagePrev.Enabled = pageEnableFLG;

            mnuPageNext.Enabled = pageEnableLLG;
            mnuPageLast.Enabled = pageEnableLLG;
            tbPageNext.Enabled = pageEnableLLG;
            tbPageLast.Enabled = pageEnableLLG;

            // ページ表示
            lblCurrentPage.Text = string.Format("{0}/{1}", index + 1, cmbFileList.Items.Count);

            // 一時的な表示言葉
            lblCurrentFile.Text = _currentFile;

            // Any exception from reading the bytes or loading into the viewer reaches the catch.
            // The catch clears the viewer path and disables view commands but leaves paging as it
            // is.
            try
            {
                // パーセント表示隠す
                this.HideZoomPercent();

                // ファイルが壊れていないかチェック（ビューが落ちる）
                if (CheckFileValidation(_currentFile) == false)
                {
                    // ファイルパスを指定しない
                    _viewer.FilePath = string.Empty;

                    // This is the same recovery as the catch: view commands off, paging (null)
                    // left alone, so another page can still be chosen.
                    MessageBox.Show("画像を表示できませんでした。ファイルが壊れています。", "画像表示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    SetCommandEnable(false, null);
                    return;
                }

                // 最初は回転0
                _viewer.Angle = JuGeMuViewer.Rotation.Degree0;

                // 画像を読み込む
                _viewer.FilePath = _currentFile;
                // Angle was reset to Degree0 before the path was set, so each page opens
                // unrotated. Passing null keeps the paging state set just above.
                SetCommandEnable(true, null);

                // 縦横比から、高さにあわせるかを決める
                if ((_viewer.ImageSize.Width / _viewer.ImageSize.Height) > MAKIMONO_RATIO)
                {
                    // ImageSize is an integer Size, so the ratio uses integer division. 2200×200
                    // gives 11, which is over 10, and fits height with AnchorNone; 2100×200 gives
                    // 10 and fits the window.
                    _viewer.SizeMode = JuGeMuViewer.SizeModeType.FitHeight | JuGeMuViewer.SizeModeType.AnchorNone;
                }
                else
                {
                    _viewer.SizeMode = JuGeMuViewer.SizeModeType.FitWindow;
                }

                // 完了
                lblCurrentFile.Text = string.Format("{0} ({1:#,0}×{2:#,0})",
                    _currentFile,
                    _viewer.ImageSize.Width,
                    _viewer.ImageSize.Height);

                // 倍率制限はやっとく
                _zoomMax = 1200f; // 1200 % まで

                // 1ピクセルが画面上10ピクセル(floatへのキャストを忘れないように)
                float low1 = (float)DEFAULT_ZOOM_FACTOR / _viewer.ImageSize.Width;
                // _zoomMin is the percentage at which the shorter side still spans 10 screen
                // pixels. For 2000×500, low1 = 0.005 and low2 = 0.02, so _zoomMin = 2%, and 500 ×
                // 2% = 10 pixels.
                float low2 = (float)DEFAULT_ZOOM_FACTOR / _viewer.ImageSize.Height;

                _zoomMin = (Math.Max(low1, low2)) * 100F;
            }
            catch (Exception ex)
            {
                // ファイルパスを指定しない
                _viewer.FilePath = string.Empty;
                // The exception text is shown to the user, and the viewer is left with no file.
                MessageBox.Show("画像を表示できませんでした。" + ex.Message, "画像表示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetCommandEnable(false, null);
            }
        }
        #endregion 画像を表示する

        #region 共通処理集

        #region ビューワ系ボタン操作有効不能BPプログラム
        /// <summary>画像表示</summary>
        /// <param name="view">True:表示系有効/False:表示系無効</param>
        /// <param name="paging">True:ページ系有効/False:ページ系無効/省略時あるがまま</param>
        private void SetCommandEnable(bool view, bool? paging)
        {
            // Print, the View menu and every item in _viewButtons follow view. _viewButtons is
            // null until frmMain_Load, and ApplyAppConfig at the end hides the print items again
            // when printing is off.
            mnuFilePrint.Enabled = view;

            mnuView.Enabled = view;
            foreach (var item in _viewButtons)
            {
                item.Enabled = view;
            }

            if (view == false)
            {
                // Clearing the zoom text when disabling keeps an old percentage from showing with
                // no image.
                cmbZoom.Text = string.Empty;
            }

            // null leaves paging untouched. ShowPage passes null so a broken page does not block
            // moving to other pages.
            if (paging != null)
            {
                mnuPage.Enabled = (bool)paging;
                foreach (var item in _pagingButtons)
                {
                    item.Enabled = (bool)paging;
                }
            }

            // アプリケーション設定を反映
            ApplyAppConfig();
        }
        #endregion ビューワ系ボタン操作有効不能BPプログラム

        #region 印刷処理

        /// <summary>
        /// 印刷処理
        /// </summary>
        private void PrintImage()
        {
            // With no printers installed, the method warns and returns before any document is
            // created.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageBox.Show("プリンターが見つかりません。", "印刷", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // pd_PrintPage never sets HasMorePages, so each print job produces one page.
            PrintDocument pd = new PrintDocument();
            pd.DocumentName = Path.GetFileName(_currentFile);
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);

            using (PrintDialog pdForm = new PrintDialog())
            {
                // AllowSelection lets the user pick Selection, which pd_PrintPage maps to the
                // viewer's SrcRect.
                pdForm.AllowSelection = true;
                pdForm.Document = pd;

                if (pdForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The job runs only after OK; printing errors are caught inside pd_PrintPage.
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// 印刷時のページ描画イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                // 印刷対象を印刷範囲に応じてセット
                // PrintDocumentはPrintRangeプロパティもってないので、
                // PrintPageEventArgsのPageSettings.PrinterSettings.PrintRangeから取得する必要がある
                Size isize = new Size();
                Rectangle srcRect = new Rectangle();

                // 指定範囲印刷
                if (e.PageSettings.PrinterSettings.PrintRange == PrintRange.Selection)
                {
                    // Selection prints the viewer's SrcRect at that rectangle's size. All prints
                    // the whole image starting from (0,0).
                    isize = this._viewer.SrcRect.Size;
                    srcRect = this._viewer.SrcRect;
                }
                else
                {
                    isize = this._viewer.ImageSize;
                    srcRect = new Rectangle(0, 0, isize.Width, isize.Height);
                }

                // 印刷サイズ計算
                double ratio = 1;

                // Printable area: the visible clip, or the page bounds where that clip is empty (as on
                // Mono's printers).
                RectangleF area = e.Graphics.VisibleClipBounds;
                if (area.IsEmpty) area = e.PageBounds;

                // 横倍率と縦倍率の低い方に合わせる
                // 打ち出し領域より大きかったら小さく印刷
                if (isize.Width > area.Width || isize.Height > area.Height)
                {
                    // The image is scaled to fit by the smaller ratio. A 4000×3000 image on an
                    // 800×1000 area gives min(0.2, 0.333) = 0.2, so it prints at 800×600.
                    ratio = Math.Min(area.Width / isize.Width, area.Height / isize.Height);
                }
                // ratio stays 1 when the image already fits, so small images are never enlarged.
                Size resizedIsize = new Size((int)(isize.Width * ratio), (int)(isize.Height * ratio));

                // 印刷はここで中央指定しないと救えない
                Rectangle dstRect = new Rectangle(
                ((int)area.Width - resizedIsize.Width) / 2,
                ((int)area.Height - resizedIsize.Height) / 2,
                resizedIsize.Width,
                resizedIsize.Height);

                // ビューと違い印刷はあまり速度を求められないので、
                // 綺麗に印刷
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;

                // 縮小印刷(原寸は無理だけど画像はてかてかにしたい)
                using (Bitmap printBmp = this._viewer.GetBitmap(srcRect, resizedIsize, 0))
                {
                    // GetBitmap renders srcRect at resizedIsize; in the example above, dstRect is
                    // at (0, 200), centred vertically. The bitmap is disposed right after drawing.
                    e.Graphics.DrawImage(printBmp, dstRect);
                }

            }
            catch (Exception ex)
            {
                // A failure shows an error message from inside the page event instead of letting
                // the exception propagate.
                MessageBox.Show("印刷に失敗しました。" + ex.Message, "印刷", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion 印刷処理

        #region フィット系コマンド

        /// <summary>
        /// 全体表示モードにする
        /// </summary>
        private void FitWindow()
        {
            // ここでパーセント表示ラベルを隠す
            this.HideZoomPercent();
            // HideZoomPercent before the mode change and ShowCurrentZoomPercent after it bracket
            // the rescale, so the zoom box shows the placeholder meanwhile.
            this._viewer.SizeMode = JuGeMuViewer.SizeModeType.FitWindow;

            // 反映後の拡大率を表示する
            this.ShowCurrentZoomPercent();
        }

        /// <summary>
        /// 幅に合わせるモードにする
        /// </summary>
        private void FitWidth()
        {
            // ここでパーセント表示ラベルを隠す
            this.HideZoomPercent();
            // This uses the same hide, set mode, show sequence as FitWindow.
            this._viewer.SizeMode = JuGeMuViewer.SizeModeType.FitWidth;

            // 反映後の拡大率を表示する
            this.ShowCurrentZoomPercent();
        }

        /// <summary>
        /// 高さに合わせるモードにする
        /// </summary>
        private void FitHeight()
        {
            // ここでパーセント表示ラベルを隠す
            this.HideZoomPercent();
            // This uses the same sequence, with FitHeight and no anchor flag, unlike the
            // wide-image case in ShowPage.
            this._viewer.SizeMode = JuGeMuViewer.SizeModeType.FitHeight;

            // 反映後の拡大率を表示する
            this.ShowCurrentZoomPercent();
        }

        #endregion フィット系コマンド

        #region ズーム系コマンド

        /// <summary>拡大プログラム根幹</summary>
        /// <param name="zoomFactor">ズーム係数の指示</param>
        private void ZoomIn(float zoomFactor)
        {
            // This adds points and caps at _zoomMax: 1195 + 10 = 1205 becomes 1200.
            float ratio = _viewer.ZoomPercent + zoomFactor;

            // 上限チェック
            if (ratio > _zoomMax)
            {
                ratio = _zoomMax;
            }

            this.SetZoomPercent(ratio);
        }

        /// <summary>縮小プログラム根幹</summary>
        /// <param name="zoomFactor">一定の割合で縮小</param>
        private void ZoomOut(float zoomFactor)
        {
            float ratio = 0f;

            // 1%より大きければズーム係数ずつへらす
            if (_viewer.ZoomPercent > 1)
            {
                // Above 1% this subtracts points: 50 − 10 = 40, while 5 − 10 = −5 is raised to
                // _zoomMin by the check below.
                ratio = _viewer.ZoomPercent - zoomFactor;
                if (zoomFactor < 1)
                {
                    zoomFactor = 1;
                }
            }
            // 1%以下なら半分にする
            else
            {
                // At or below 1% the zoom halves: 0.8, then 0.4, then 0.2, until _zoomMin stops
                // it.
                ratio = _viewer.ZoomPercent / 2;
            }

            // 下限チェック
            if (ratio < _zoomMin)
            {
                ratio = _zoomMin;
            }

            this.SetZoomPercent(ratio);
        }

        /// <summary>拡大縮小取扱説明書…得とく…あおいなぁ</summary>
        /// <param name="zoomPercent">倍率何%？</param>
        private void SetZoomPercent(float zoomPercent)
        {
            // The sequence is placeholder, then set, then read back. The box shows
            // _viewer.ZoomPercent after the change rather than the requested value.
            this.HideZoomPercent();
            this._viewer.ZoomPercent = zoomPercent;
            this.ShowCurrentZoomPercent();
        }

        #endregion ズーム系コマンド

        #region 回転系コマンド

        /// <summary>左回転</summary>
        private void RotateLeft()
        {
            // Rotation is treated as an index 0–3 that wraps: left from 0 gives 3.
            int ang = (int)_viewer.Angle - 1;
            if (ang < 0)
            {
                ang = 3;
            }
            _viewer.Angle = (JuGeMuViewer.Rotation)ang;
        }

        /// <summary>右回転</summary>
        private void RotateRight()
        {
            // Right from 3 wraps to 0, so four right turns return to the start.
            int ang = (int)_viewer.Angle + 1;
            if (ang > 3)
            {
                ang = 0;
            }
            _viewer.Angle = (JuGeMuViewer.Rotation)ang;
        }

        #endregion 回転系コマンド

        #region テレスコープ関連

        /// <summary>テレスコープトグル</summary>
        private void ToggleTelescope()
        {
            // 表示切替
            bool bTelescope = !_viewer.Telescope;

            // 表示するときは表示場所を決める
            if (bTelescope)
            {
                // フォームのロケーションからViewerのロケーションに変換する
                // (ツールバー＋2)幅、左と、
                // (ステータスバー＋2)高さ +αで左上にくる
                // 出力用なので0未満は許可しない
                Point newTelescopePos = this.Location;
                // The position is the form's screen location plus the content panel's offset plus
                // a 12-pixel margin; the caption height is added on Y only.
                newTelescopePos.X += this._viewer.Parent.Location.X + 12;
                newTelescopePos.Y += SystemInformation.CaptionHeight + this._viewer.Parent.Location.Y + 12;
                // A form partly off the top or left edge would give negative coordinates, so each
                // is clamped to 0.
                if (newTelescopePos.X < 0) { newTelescopePos.X = 0; }
                if (newTelescopePos.Y < 0) { newTelescopePos.Y = 0; }

                // The position is set before Telescope is turned on, so the telescope opens there.
                // When turning it off, the old position is left alone.
                this._viewer.TelescopePos = newTelescopePos;
            }

            // トグル状態に反映する
            this._viewer.Telescope = bTelescope;

            // メニューとツールボタンを反映
            this.mnuViewTelescope.Checked = bTelescope;
            // The menu and toolbar check marks always take the new toggle state together.
            this.tbTelescope.Checked = bTelescope;
        }

        #endregion テレスコープ関連

        #region 拡大率関連

        /// <summary>ソースが読み込まれラベルを更新する</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _viewer_ImageLoaded(object sender, EventArgs e)
        {
            // This replaces the "画像表示中..." placeholder once the viewer has loaded the image.
            this.ShowCurrentZoomPercent();
        }

        /// <summary>なんか変わったらラベルを更新する</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _viewer_ImageUpdated(object sender, EventArgs e)
        {
            // Any viewer update, such as a drag or fit, refreshes the displayed percentage.
            this.ShowCurrentZoomPercent();
        }

        #endregion 拡大率関連

        #region テレスコープ閉まった

        /// <summary>
        /// テレスコープが閉まったら呼ばれるアレ
        /// </summary>
        /// <remarks>
        /// 表示中のフラグが落ちてたら反映してやる
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _viewer_TelescopeClosed(object sender, EventArgs e)
        {
            // Closing from the telescope side only clears both check marks here; ToggleTelescope
            // reads _viewer.Telescope fresh on the next use.
            this.mnuViewTelescope.Checked = false;
            this.tbTelescope.Checked = false;
        }

        #endregion テレスコープ閉まった

        /// <summary>
        /// Any positive Delta zooms in by one point, and zero or negative zooms out by one,
        /// whatever the notch size. The zoom limits still apply.
        /// </summary>
        private void _viewer_MouseWheel(object sender, MouseEventArgs e)
        {
            // マウス上上したらズームイン
            // マウス下ならズームアウト
            if (e.Delta > 0)
            {
                this.ZoomIn(1f);
                return;
            }

            this.ZoomOut(1f);
        }

        /// <summary>現在の拡大率をラベルに表示する</summary>
        private void ShowCurrentZoomPercent()
        {

            // 0.01未満のときは、書式を指定せずにそのまま表示する
            if (_viewer.ZoomPercent < 0.01f)
            {
                // Below 0.01% the default format keeps digits that "0.00" would round away: 0.005
                // shows as "0.005%", not "0.00%".
                this.cmbZoom.Text = string.Format("{0}%", _viewer.ZoomPercent);
                return;
            }
            
            // 284.444444444 %とかだといくらなんでも変なので、
            // 小数点以下2桁で丸める
            this.cmbZoom.Text = string.Format("{0:0.00}%", _viewer.ZoomPercent);
        }

        /// <summary>演算途中の拡大率を隠す</summary>
        /// <remarks>なんかまずいことしてるときは隠した方がいいです</remarks>
        private void HideZoomPercent()
        {
            // This placeholder is also what cmbZoom_KeyPress would reject as non-numeric if Enter
            // were pressed while it shows.
            this.cmbZoom.Text = "画像表示中...";
        }
        #endregion 共通処理集
        #region ファイル判定系

        /// <summary>
        /// JPEG 2000ファイルの正当性を確認
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>
        /// True:OK/False:NG
        /// </returns>
        /// <remarks>
        /// JPEG 2000署名ボックスとJPEG 2000 SOCセグメントの2つで、JP+J2Cかの判定
        /// </remarks>
        private bool CheckFileValidation(string filePath)
        {
            // [memo]
            // 具体的なファイルは
            // JP2署名ボックス12バイト

            byte[] jp2SB = new byte[12];
            byte[] j2c4B = new byte[4];
            byte[] tail = new byte[2];
            // The file opens read-only. A missing file, or one shorter than 2 bytes, makes Open or
            // Seek throw, and ShowPage's catch reports it.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The method reads the 12-byte header first, then seeks to read the last two bytes
                // of the file.
                fs.Read(jp2SB, 0, 12);
                fs.Seek(-2, SeekOrigin.End);
                fs.Read(tail, 0, 2);
            }
            // The first 4 header bytes are reused for the codestream check, so either form is
            // tested from a single read.
            Array.Copy(jp2SB, 0, j2c4B, 0, 4);

            // JP2(JPEG 2000)形式かRAW(J2C)形式かの判定
                if (!
                    (jp2SB.SequenceEqual(this.jp2Sign)
                    || j2c4B.SequenceEqual(this.j2cSign)
                ))
            {
                // Neither the 12-byte jp2Sign nor the 4-byte j2cSign matched the start of the
                // file.
                return false;
            }
            
            // 圧縮終わりを確認
            if (! tail.SequenceEqual(this.jp2Tail))
            {
                // Both checks must pass; a matching header with different last two bytes, as in a
                // truncated file, is rejected.
                return false;
            }

            return true;
        }

        #endregion ファイル判定系

        #endregion 共通処理
    }
}

namespace JallaNia.Viewer
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.toolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
            this.sbStatusBar = new System.Windows.Forms.StatusStrip();
            this.lblCurrentFile = new System.Windows.Forms.ToolStripStatusLabel();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileBar0 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFilePrint = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileBar1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileBar2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFitWin = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFitWidth = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFitHeight = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewZoomIn = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFull = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewBar0 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewRotRight = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewRotLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewBar1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewTelescope = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPageFirst = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPagePrev = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPageNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPageLast = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTool = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolBackColorSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tbToolBar = new System.Windows.Forms.ToolStrip();
            this.tbFileOpen = new System.Windows.Forms.ToolStripButton();
            this.tbPrint = new System.Windows.Forms.ToolStripButton();
            this.sepView = new System.Windows.Forms.ToolStripSeparator();
            this.tbFitWin = new System.Windows.Forms.ToolStripButton();
            this.tbFitWidth = new System.Windows.Forms.ToolStripButton();
            this.tbFitHeight = new System.Windows.Forms.ToolStripButton();
            this.tbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.cmbZoom = new System.Windows.Forms.ToolStripComboBox();
            this.sepRot = new System.Windows.Forms.ToolStripSeparator();
            this.tbRotLeft = new System.Windows.Forms.ToolStripButton();
            this.tbRotRight = new System.Windows.Forms.ToolStripButton();
            this.sepTelescope = new System.Windows.Forms.ToolStripSeparator();
            this.tbTelescope = new System.Windows.Forms.ToolStripButton();
            this.sepPage = new System.Windows.Forms.ToolStripSeparator();
            this.tbPageFirst = new System.Windows.Forms.ToolStripButton();
            this.tbPagePrev = new System.Windows.Forms.ToolStripButton();
            this.tbPageNext = new System.Windows.Forms.ToolStripButton();
            this.tbPageLast = new System.Windows.Forms.ToolStripButton();
            this.cmbFileList = new System.Windows.Forms.ToolStripComboBox();
            this.lblCurrentPage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripContainerMain.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainerMain.TopToolStripPanel.SuspendLayout();
            this.toolStripContainerMain.SuspendLayout();
            this.sbStatusBar.SuspendLayout();
            this.mnuMain.SuspendLayout();
            this.tbToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainerMain
            // 
            // 
            // toolStripContainerMain.BottomToolStripPanel
            // 
            this.toolStripContainerMain.BottomToolStripPanel.Controls.Add(this.sbStatusBar);
            // 
            // toolStripContainerMain.ContentPanel
            // 
            this.toolStripContainerMain.ContentPanel.AllowDrop = true;
            this.toolStripContainerMain.ContentPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.toolStripContainerMain.ContentPanel.Size = new System.Drawing.Size(784, 484);
            this.toolStripContainerMain.ContentPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.toolStripContainerMain_ContentPanel_DragDrop);
            this.toolStripContainerMain.ContentPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.toolStripContainerMain_ContentPanel_DragEnter);
            this.toolStripContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainerMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainerMain.Name = "toolStripContainerMain";
            this.toolStripContainerMain.Size = new System.Drawing.Size(784, 561);
            this.toolStripContainerMain.TabIndex = 0;
            this.toolStripContainerMain.Text = "toolStripContainer1";
            // 
            // toolStripContainerMain.TopToolStripPanel
            // 
            this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.mnuMain);
            this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.tbToolBar);
            // 
            // sbStatusBar
            // 
            this.sbStatusBar.Dock = System.Windows.Forms.DockStyle.None;
            this.sbStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCurrentFile});
            this.sbStatusBar.Location = new System.Drawing.Point(0, 0);
            this.sbStatusBar.Name = "sbStatusBar";
            this.sbStatusBar.Size = new System.Drawing.Size(784, 22);
            this.sbStatusBar.TabIndex = 0;
            // 
            // lblCurrentFile
            // 
            this.lblCurrentFile.Name = "lblCurrentFile";
            this.lblCurrentFile.Size = new System.Drawing.Size(769, 17);
            this.lblCurrentFile.Spring = true;
            this.lblCurrentFile.Text = "[lblCurrentFile]";
            this.lblCurrentFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mnuMain
            // 
            this.mnuMain.Dock = System.Windows.Forms.DockStyle.None;
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuView,
            this.mnuPage,
            this.mnuTool});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(784, 24);
            this.mnuMain.TabIndex = 0;
            this.mnuMain.Text = "menuStrip1";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileOpen,
            this.mnuFileBar0,
            this.mnuFilePrint,
            this.mnuFileBar1,
            this.mnuFileAbout,
            this.mnuFileBar2,
            this.mnuFileExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(66, 20);
            this.mnuFile.Text = "ファイル(&F)";
            // 
            // mnuFileOpen
            // 
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.mnuFileOpen.Size = new System.Drawing.Size(192, 22);
            this.mnuFileOpen.Text = "開く(&O)...";
            this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuFileBar0
            // 
            this.mnuFileBar0.Name = "mnuFileBar0";
            this.mnuFileBar0.Size = new System.Drawing.Size(189, 6);
            // 
            // mnuFilePrint
            // 
            this.mnuFilePrint.Name = "mnuFilePrint";
            this.mnuFilePrint.Size = new System.Drawing.Size(192, 22);
            this.mnuFilePrint.Text = "印刷(&P)...";
            this.mnuFilePrint.Click += new System.EventHandler(this.mnuFilePrint_Click);
            // 
            // mnuFileBar1
            // 
            this.mnuFileBar1.Name = "mnuFileBar1";
            this.mnuFileBar1.Size = new System.Drawing.Size(189, 6);
            // 
            // mnuFileAbout
            // 
            this.mnuFileAbout.Name = "mnuFileAbout";
            this.mnuFileAbout.Size = new System.Drawing.Size(192, 22);
            this.mnuFileAbout.Text = "バージョン情報(&A)...";
            this.mnuFileAbout.Click += new System.EventHandler(this.mnuFileAbout_Click);
            // 
            // mnuFileBar2
            // 
            this.mnuFileBar2.Name = "mnuFileBar2";
            this.mnuFileBar2.Size = new System.Drawing.Size(189, 6);
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Size = new System.Drawing.Size(192, 22);
            this.mnuFileExit.Text = "アプリケーションの終了(&X)";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewFitWin,
            this.mnuViewFitWidth,
            this.mnuViewFitHeight,
            this.mnuViewZoomIn,
            this.mnuViewZoomOut,
            this.mnuViewFull,
            this.mnuViewBar0,
            this.mnuViewRotRight,
            this.mnuViewRotLeft,
            this.mnuViewBar1,
            this.mnuViewTelescope});
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(58, 20);
            this.mnuView.Text = "表示(&V)";
            // 
            // mnuViewFitWin
            // 
            this.mnuViewFitWin.Name = "mnuViewFitWin";
            this.mnuViewFitWin.Size = new System.Drawing.Size(161, 22);
            this.mnuViewFitWin.Text = "全体表示(&W)";
            this.mnuViewFitWin.Click += new System.EventHandler(this.mnuViewFitWin_Click);
            // 
            // mnuViewFitWidth
            // 
            this.mnuViewFitWidth.Name = "mnuViewFitWidth";
            this.mnuViewFitWidth.Size = new System.Drawing.Size(161, 22);
            this.mnuViewFitWidth.Text = "幅に合わせる(&D)";
            this.mnuViewFitWidth.Click += new System.EventHandler(this.mnuViewFitWidth_Click);
            // 
            // mnuViewFitHeight
            // 
            this.mnuViewFitHeight.Name = "mnuViewFitHeight";
            this.mnuViewFitHeight.Size = new System.Drawing.Size(161, 22);
            this.mnuViewFitHeight.Text = "高さに合わせる(&H)";
            this.mnuViewFitHeight.Click += new System.EventHandler(this.mnuViewFitHeight_Click);
            // 
            // mnuViewZoomIn
            // 
            this.mnuViewZoomIn.Name = "mnuViewZoomIn";
            this.mnuViewZoomIn.Size = new System.Drawing.Size(161, 22);
            this.mnuViewZoomIn.Text = "拡大(&I)";
            this.mnuViewZoomIn.Click += new System.EventHandler(this.mnuViewZoomIn_Click);
            // 
            // mnuViewZoomOut
            // 
            this.mnuViewZoomOut.Name = "mnuViewZoomOut";
            this.mnuViewZoomOut.Size = new System.Drawing.Size(161, 22);
            this.mnuViewZoomOut.Text = "縮小(&O)";
            this.mnuViewZoomOut.Click += new System.EventHandler(this.mnuViewZoomOut_Click);
            // 
            // mnuViewFull
            // 
            this.mnuViewFull.Name = "mnuViewFull";
            this.mnuViewFull.Size = new System.Drawing.Size(161, 22);
            this.mnuViewFull.Text = "原寸表示(&F)";
            this.mnuViewFull.Click += new System.EventHandler(this.mnuViewFull_Click);
            // 
            // mnuViewBar0
            // 
            this.mnuViewBar0.Name = "mnuViewBar0";
            this.mnuViewBar0.Size = new System.Drawing.Size(158, 6);
            // 
            // mnuViewRotRight
            // 
            this.mnuViewRotRight.Name = "mnuViewRotRight";
            this.mnuViewRotRight.Size = new System.Drawing.Size(161, 22);
            this.mnuViewRotRight.Text = "右回転(&R)";
            this.mnuViewRotRight.Click += new System.EventHandler(this.mnuViewRotRight_Click);
            // 
            // mnuViewRotLeft
            // 
            this.mnuViewRotLeft.Name = "mnuViewRotLeft";
            this.mnuViewRotLeft.Size = new System.Drawing.Size(161, 22);
            this.mnuViewRotLeft.Text = "左回転(&L)";
            this.mnuViewRotLeft.Click += new System.EventHandler(this.mnuViewRotLeft_Click);
            // 
            // mnuViewBar1
            // 
            this.mnuViewBar1.Name = "mnuViewBar1";
            this.mnuViewBar1.Size = new System.Drawing.Size(158, 6);
            // 
            // mnuViewTelescope
            // 
            this.mnuViewTelescope.Name = "mnuViewTelescope";
            this.mnuViewTelescope.Size = new System.Drawing.Size(161, 22);
            this.mnuViewTelescope.Text = "テレスコープ(&T)";
            this.mnuViewTelescope.Click += new System.EventHandler(this.mnuViewTelescope_Click);
            // 
            // mnuPage
            // 
            this.mnuPage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPageFirst,
            this.mnuPagePrev,
            this.mnuPageNext,
            this.mnuPageLast});
            this.mnuPage.Name = "mnuPage";
            this.mnuPage.Size = new System.Drawing.Size(62, 20);
            this.mnuPage.Text = "ページ(&P)";
            // 
            // mnuPageFirst
            // 
            this.mnuPageFirst.Name = "mnuPageFirst";
            this.mnuPageFirst.Size = new System.Drawing.Size(150, 22);
            this.mnuPageFirst.Text = "先頭のページ(&F)";
            this.mnuPageFirst.Click += new System.EventHandler(this.mnuPageFirst_Click);
            // 
            // mnuPagePrev
            // 
            this.mnuPagePrev.Name = "mnuPagePrev";
            this.mnuPagePrev.Size = new System.Drawing.Size(150, 22);
            this.mnuPagePrev.Text = "前のページ(&V)";
            this.mnuPagePrev.Click += new System.EventHandler(this.mnuPagePrev_Click);
            // 
            // mnuPageNext
            // 
            this.mnuPageNext.Name = "mnuPageNext";
            this.mnuPageNext.Size = new System.Drawing.Size(150, 22);
            this.mnuPageNext.Text = "次のページ(&N)";
            this.mnuPageNext.Click += new System.EventHandler(this.mnuPageNext_Click);
            // 
            // mnuPageLast
            // 
            this.mnuPageLast.Name = "mnuPageLast";
            this.mnuPageLast.Size = new System.Drawing.Size(150, 22);
            this.mnuPageLast.Text = "最後のページ(&L)";
            this.mnuPageLast.Click += new System.EventHandler(this.mnuPageLast_Click);
            // 
            // mnuTool
            // 
            this.mnuTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolBackColorSetting});
            this.mnuTool.Name = "mnuTool";
            this.mnuTool.Size = new System.Drawing.Size(60, 20);
            this.mnuTool.Text = "ツール(&T)";
            // 
            // mnuToolBackColorSetting
            // 
            this.mnuToolBackColorSetting.Name = "mnuToolBackColorSetting";
            this.mnuToolBackColorSetting.Size = new System.Drawing.Size(158, 22);
            this.mnuToolBackColorSetting.Text = "背景色設定(&B)...";
            this.mnuToolBackColorSetting.Click += new System.EventHandler(this.mnuToolBackColorSetting_Click);
            // 
            // tbToolBar
            // 
            this.tbToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.tbToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.tbToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tbToolBar.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tbToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbFileOpen,
            this.tbPrint,
            this.sepView,
            this.tbFitWin,
            this.tbFitWidth,
            this.tbFitHeight,
            this.tbZoomIn,
            this.tbZoomOut,
            this.cmbZoom,
            this.sepRot,
            this.tbRotLeft,
            this.tbRotRight,
            this.sepTelescope,
            this.tbTelescope,
            this.sepPage,
            this.tbPageFirst,
            this.tbPagePrev,
            this.tbPageNext,
            this.tbPageLast,
            this.cmbFileList,
            this.lblCurrentPage});
            this.tbToolBar.Location = new System.Drawing.Point(3, 24);
            this.tbToolBar.Name = "tbToolBar";
            this.tbToolBar.Size = new System.Drawing.Size(759, 31);
            this.tbToolBar.TabIndex = 1;
            // 
            // tbFileOpen
            // 
            this.tbFileOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFileOpen.Image = ((System.Drawing.Image)(resources.GetObject("tbFileOpen.Image")));
            this.tbFileOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbFileOpen.Name = "tbFileOpen";
            this.tbFileOpen.Size = new System.Drawing.Size(28, 28);
            this.tbFileOpen.ToolTipText = "開く";
            this.tbFileOpen.Click += new System.EventHandler(this.tbFileOpen_Click);
            // 
            // tbPrint
            // 
            this.tbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPrint.Image = ((System.Drawing.Image)(resources.GetObject("tbPrint.Image")));
            this.tbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPrint.Name = "tbPrint";
            this.tbPrint.Size = new System.Drawing.Size(28, 28);
            this.tbPrint.Text = "toolStripButton1";
            this.tbPrint.ToolTipText = "印刷";
            this.tbPrint.Click += new System.EventHandler(this.tbPrint_Click);
            // 
            // sepView
            // 
            this.sepView.Name = "sepView";
            this.sepView.Size = new System.Drawing.Size(6, 31);
            // 
            // tbFitWin
            // 
            this.tbFitWin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFitWin.Image = ((System.Drawing.Image)(resources.GetObject("tbFitWin.Image")));
            this.tbFitWin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbFitWin.Name = "tbFitWin";
            this.tbFitWin.Size = new System.Drawing.Size(28, 28);
            this.tbFitWin.Text = "toolStripButton1";
            this.tbFitWin.ToolTipText = "全体表示";
            this.tbFitWin.Click += new System.EventHandler(this.tbFitWin_Click);
            // 
            // tbFitWidth
            // 
            this.tbFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFitWidth.Image = ((System.Drawing.Image)(resources.GetObject("tbFitWidth.Image")));
            this.tbFitWidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbFitWidth.Name = "tbFitWidth";
            this.tbFitWidth.Size = new System.Drawing.Size(28, 28);
            this.tbFitWidth.Text = "toolStripButton1";
            this.tbFitWidth.ToolTipText = "幅に合わせる";
            this.tbFitWidth.Click += new System.EventHandler(this.tbFitWidth_Click);
            // 
            // tbFitHeight
            // 
            this.tbFitHeight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFitHeight.Image = ((System.Drawing.Image)(resources.GetObject("tbFitHeight.Image")));
            this.tbFitHeight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbFitHeight.Name = "tbFitHeight";
            this.tbFitHeight.Size = new System.Drawing.Size(28, 28);
            this.tbFitHeight.Text = "toolStripButton1";
            this.tbFitHeight.ToolTipText = "高さに合わせる";
            this.tbFitHeight.Click += new System.EventHandler(this.tbFitHeight_Click);
            // 
            // tbZoomIn
            // 
            this.tbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("tbZoomIn.Image")));
            this.tbZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbZoomIn.Name = "tbZoomIn";
            this.tbZoomIn.Size = new System.Drawing.Size(28, 28);
            this.tbZoomIn.Text = "toolStripButton1";
            this.tbZoomIn.ToolTipText = "拡大";
            this.tbZoomIn.Click += new System.EventHandler(this.tbZoomIn_Click);
            // 
            // tbZoomOut
            // 
            this.tbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("tbZoomOut.Image")));
            this.tbZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbZoomOut.Name = "tbZoomOut";
            this.tbZoomOut.Size = new System.Drawing.Size(28, 28);
            this.tbZoomOut.Text = "toolStripButton1";
            this.tbZoomOut.ToolTipText = "縮小";
            this.tbZoomOut.Click += new System.EventHandler(this.tbZoomOut_Click);
            // 
            // cmbZoom
            // 
            this.cmbZoom.Name = "cmbZoom";
            this.cmbZoom.Size = new System.Drawing.Size(100, 31);
            this.cmbZoom.SelectedIndexChanged += new System.EventHandler(this.cmbZoom_SelectedIndexChanged);
            this.cmbZoom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbZoom_KeyPress);
            // 
            // sepRot
            // 
            this.sepRot.Name = "sepRot";
            this.sepRot.Size = new System.Drawing.Size(6, 31);
            // 
            // tbRotLeft
            // 
            this.tbRotLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRotLeft.Image = ((System.Drawing.Image)(resources.GetObject("tbRotLeft.Image")));
            this.tbRotLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRotLeft.Name = "tbRotLeft";
            this.tbRotLeft.Size = new System.Drawing.Size(28, 28);
            this.tbRotLeft.Text = "toolStripButton1";
            this.tbRotLeft.ToolTipText = "左回転";
            this.tbRotLeft.Click += new System.EventHandler(this.tbRotLeft_Click);
            // 
            // tbRotRight
            // 
            this.tbRotRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRotRight.Image = ((System.Drawing.Image)(resources.GetObject("tbRotRight.Image")));
            this.tbRotRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRotRight.Name = "tbRotRight";
            this.tbRotRight.Size = new System.Drawing.Size(28, 28);
            this.tbRotRight.Text = "toolStripButton1";
            this.tbRotRight.ToolTipText = "右回転";
            this.tbRotRight.Click += new System.EventHandler(this.tbRotRight_Click);
            // 
            // sepTelescope
            // 
            this.sepTelescope.Name = "sepTelescope";
            this.sepTelescope.Size = new System.Drawing.Size(6, 31);
            // 
            // tbTelescope
            // 
            this.tbTelescope.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbTelescope.Image = ((System.Drawing.Image)(resources.GetObject("tbTelescope.Image")));
            this.tbTelescope.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbTelescope.Name = "tbTelescope";
            this.tbTelescope.Size = new System.Drawing.Size(28, 28);
            this.tbTelescope.Text = "toolStripButton1";
            this.tbTelescope.ToolTipText = "テレスコープ";
            this.tbTelescope.Click += new System.EventHandler(this.tbTelescope_Click);
            // 
            // sepPage
            // 
            this.sepPage.Name = "sepPage";
            this.sepPage.Size = new System.Drawing.Size(6, 31);
            // 
            // tbPageFirst
            // 
            this.tbPageFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPageFirst.Image = ((System.Drawing.Image)(resources.GetObject("tbPageFirst.Image")));
            this.tbPageFirst.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPageFirst.Name = "tbPageFirst";
            this.tbPageFirst.Size = new System.Drawing.Size(28, 28);
            this.tbPageFirst.Text = "toolStripButton1";
            this.tbPageFirst.ToolTipText = "先頭のページ";
            this.tbPageFirst.Click += new System.EventHandler(this.tbPageFirst_Click);
            // 
            // tbPagePrev
            // 
            this.tbPagePrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPagePrev.Image = ((System.Drawing.Image)(resources.GetObject("tbPagePrev.Image")));
            this.tbPagePrev.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPagePrev.Name = "tbPagePrev";
            this.tbPagePrev.Size = new System.Drawing.Size(28, 28);
            this.tbPagePrev.Text = "toolStripButton1";
            this.tbPagePrev.ToolTipText = "前のページ";
            this.tbPagePrev.Click += new System.EventHandler(this.tbPagePrev_Click);
            // 
            // tbPageNext
            // 
            this.tbPageNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPageNext.Image = ((System.Drawing.Image)(resources.GetObject("tbPageNext.Image")));
            this.tbPageNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPageNext.Name = "tbPageNext";
            this.tbPageNext.Size = new System.Drawing.Size(28, 28);
            this.tbPageNext.Text = "toolStripButton1";
            this.tbPageNext.ToolTipText = "次のページ";
            this.tbPageNext.Click += new System.EventHandler(this.tbPageNext_Click);
            // 
            // tbPageLast
            // 
            this.tbPageLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPageLast.Image = ((System.Drawing.Image)(resources.GetObject("tbPageLast.Image")));
            this.tbPageLast.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPageLast.Name = "tbPageLast";
            this.tbPageLast.Size = new System.Drawing.Size(28, 28);
            this.tbPageLast.Text = "toolStripButton1";
            this.tbPageLast.ToolTipText = "最後のページ";
            this.tbPageLast.Click += new System.EventHandler(this.tbPageLast_Click);
            // 
            // cmbFileList
            // 
            this.cmbFileList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFileList.Name = "cmbFileList";
            this.cmbFileList.Size = new System.Drawing.Size(200, 31);
            this.cmbFileList.SelectedIndexChanged += new System.EventHandler(this.cmbFileList_SelectedIndexChanged);
            // 
            // lblCurrentPage
            // 
            this.lblCurrentPage.Name = "lblCurrentPage";
            this.lblCurrentPage.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblCurrentPage.Size = new System.Drawing.Size(36, 28);
            this.lblCurrentPage.Text = "1/1";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.toolStripContainerMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmMain";
            this.Text = "JuGeMu Viewer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.toolStripContainerMain.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainerMain.BottomToolStripPanel.PerformLayout();
            this.toolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainerMain.TopToolStripPanel.PerformLayout();
            this.toolStripContainerMain.ResumeLayout(false);
            this.toolStripContainerMain.PerformLayout();
            this.sbStatusBar.ResumeLayout(false);
            this.sbStatusBar.PerformLayout();
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.tbToolBar.ResumeLayout(false);
            this.tbToolBar.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainerMain;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStrip tbToolBar;
        private System.Windows.Forms.ToolStripButton tbFileOpen;
        private System.Windows.Forms.StatusStrip sbStatusBar;
        private System.Windows.Forms.ToolStripStatusLabel lblCurrentFile;
        private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;
        private System.Windows.Forms.ToolStripSeparator mnuFileBar0;
        private System.Windows.Forms.ToolStripMenuItem mnuFilePrint;
        private System.Windows.Forms.ToolStripSeparator mnuFileBar1;
        private System.Windows.Forms.ToolStripMenuItem mnuFileAbout;
        private System.Windows.Forms.ToolStripSeparator mnuFileBar2;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuViewFitWin;
        private System.Windows.Forms.ToolStripMenuItem mnuViewFitWidth;
        private System.Windows.Forms.ToolStripMenuItem mnuViewFitHeight;
        private System.Windows.Forms.ToolStripMenuItem mnuViewZoomIn;
        private System.Windows.Forms.ToolStripMenuItem mnuViewZoomOut;
        private System.Windows.Forms.ToolStripMenuItem mnuViewFull;
        private System.Windows.Forms.ToolStripSeparator mnuViewBar0;
        private System.Windows.Forms.ToolStripMenuItem mnuViewRotRight;
        private System.Windows.Forms.ToolStripMenuItem mnuViewRotLeft;
        private System.Windows.Forms.ToolStripSeparator mnuViewBar1;
        private System.Windows.Forms.ToolStripMenuItem mnuViewTelescope;
        private System.Windows.Forms.ToolStripMenuItem mnuPage;
        private System.Windows.Forms.ToolStripMenuItem mnuPageFirst;
        private System.Windows.Forms.ToolStripMenuItem mnuPagePrev;
        private System.Windows.Forms.ToolStripMenuItem mnuPageNext;
        private System.Windows.Forms.ToolStripMenuItem mnuPageLast;
        private System.Windows.Forms.ToolStripButton tbPrint;
        private System.Windows.Forms.ToolStripSeparator sepView;
        private System.Windows.Forms.ToolStripButton tbFitWin;
        private System.Windows.Forms.ToolStripButton tbFitWidth;
        private System.Windows.Forms.ToolStripButton tbFitHeight;
        private System.Windows.Forms.ToolStripButton tbZoomIn;
        private System.Windows.Forms.ToolStripButton tbZoomOut;
        private System.Windows.Forms.ToolStripComboBox cmbZoom;
        private System.Windows.Forms.ToolStripSeparator sepRot;
        private System.Windows.Forms.ToolStripButton tbTelescope;
        private System.Windows.Forms.ToolStripSeparator sepTelescope;
        private System.Windows.Forms.ToolStripButton tbPageFirst;
        private System.Windows.Forms.ToolStripButton tbPagePrev;
        private System.Windows.Forms.ToolStripButton tbPageNext;
        private System.Windows.Forms.ToolStripButton tbPageLast;
        private System.Windows.Forms.ToolStripComboBox cmbFileList;
        private System.Windows.Forms.ToolStripButton tbRotLeft;
        private System.Windows.Forms.ToolStripButton tbRotRight;
        private System.Windows.Forms.ToolStripSeparator sepPage;
        private System.Windows.Forms.ToolStripLabel lblCurrentPage;
        private System.Windows.Forms.ToolStripMenuItem mnuTool;
        private System.Windows.Forms.ToolStripMenuItem mnuToolBackColorSetting;
    }
}

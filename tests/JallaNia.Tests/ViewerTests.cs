/*
 * Tests drive the viewer's main window end to end: each test opens the window on a start file (or
 * none), pumps the message loop until the first page has loaded, then clicks menu items and
 * toolbar buttons and checks the state the window and its viewer control end up in. Private
 * controls and handlers are reached by reflection through the Ui helpers. Each modal dialog a
 * command opens is captured by title and text, then closed or answered. Printing runs the form's
 * page handler straight onto a bitmap or a PostScript context. Settings are read back after a
 * reload to prove they were saved.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaNia.Jpeg2000;
using JallaNia.Viewer;
using JallaNia.Viewer.Properties;
using Xunit;
using static JallaNia.Jpeg2000.JuGeMuViewer;

namespace JallaNia.Tests
{
    /// <summary>The viewer program's jobs, through frmMain and JuGeMuViewer as the program joins them.</summary>
    public class ViewerTests : IDisposable
    {
        /// <summary>
        /// The window under test; each start replaces it, and Dispose releases whichever is open
        /// when the test ends.
        /// </summary>
        frmMain form;

        frmMain Start(string file)
        {
            // An empty file name starts the window with no page loaded.
            form = new frmMain(file);
            form.Show();
            // Waits up to 3 seconds for the first page to decode; with no file the condition holds
            // at once. The extra 100 ms lets layout and resize messages settle before tests read
            // sizes.
            Ui.Pump(() => file == "" || Viewer.ImageSize.Width > 0, 3000);
            Ui.Pump(ms: 100);
            return form;
        }

        /// <summary>
        /// Reads a private field of the current window by name, searching its base types too.
        /// </summary>
        T C<T>(string name) => Ui.Get<T>(form, name);
        JuGeMuViewer Viewer => C<JuGeMuViewer>("_viewer");
        string Zoom => C<ToolStripComboBox>("cmbZoom").Text;
        string Page => C<ToolStripLabel>("lblCurrentPage").Text;
        static string Pages(string name) => Ui.Data(Path.Combine("pages", name));

        /// <summary>
        /// Any dialog the command opens is closed, so a warning cannot block the test. The 200 ms
        /// pump lets the command's effects reach the controls before the caller checks them.
        /// </summary>
        void Click(string item) => Ui.Dialogs(() => { C<ToolStripItem>(item).PerformClick(); Ui.Pump(ms: 200); });

        /// <summary>
        /// xUnit makes a new instance for each test and calls Dispose after it, so each test starts
        /// from a fresh window.
        /// </summary>
        public void Dispose()
        {
            if (form != null && !form.IsDisposed) form.Dispose();
        }

        [Fact]
        public void StartWithoutFileShowsNothingAndDisablesCommands()
        {
            // A saved size far larger than any screen; the window must shrink it to the working
            // area.
            Settings.Default.MainFormSize = new Size(9000, 9000);
            Start("");
            var screen = Screen.GetWorkingArea(form).Size;
            Assert.True(form.Width <= screen.Width && form.Height <= screen.Height);
            Assert.Equal("JuGeMu Viewer", form.Text);
            Assert.False(Viewer.Visible);
            Assert.False(C<ToolStripMenuItem>("mnuView").Enabled);
            Assert.False(C<ToolStripMenuItem>("mnuPage").Enabled);
            Assert.False(C<ToolStripButton>("tbFitWin").Enabled);
            Assert.False(C<ToolStripButton>("tbPageNext").Enabled);
            Assert.True(C<ToolStripButton>("tbFileOpen").Enabled);
        }

        [Fact]
        public void CommandLineFileOpensItsFolderAsPages()
        {
            // Starting on the second file loads all four files of its folder as pages and selects
            // the one given.
            Start(Pages("p2.jp2"));
            var list = C<ToolStripComboBox>("cmbFileList");
            Assert.Equal(new[] { "p1.jp2", "p2.jp2", "p3.jp2", "p4.jp2" }, list.Items.Cast<string>());
            Assert.Equal("p2.jp2", list.SelectedItem);
            Assert.Equal("2/4", Page);
            // The status text is the full path followed by the page's pixel size, 120 by 90.
            Assert.Equal(Pages("p2.jp2") + " (120×90)", C<ToolStripStatusLabel>("lblCurrentFile").Text);
            Assert.True(Viewer.Visible);
            Assert.Equal(SizeModeType.FitWindow, Viewer.SizeMode);
            Assert.Equal(string.Format("{0:0.00}%", Viewer.ZoomPercent), Zoom);
            var area = Viewer.ClientSize;
            // Fit-to-window zoom is the smaller of the two client-to-image ratios; for a 600 by
            // 450 client that is min(5, 5) × 100 = 500%. The check is to one decimal place.
            Assert.Equal(Math.Min(area.Width / 120f, area.Height / 90f) * 100, Viewer.ZoomPercent, 1);
            Assert.True(C<ToolStripMenuItem>("mnuView").Enabled);
        }

        [Fact]
        public void WidePageOpensFittedToHeight()
        {
            Start(Pages("p3.jp2"));
            Assert.Equal(SizeModeType.FitHeight, Viewer.SizeMode);
            // The drawn image must fill the client height to within 20 pixels.
            Assert.InRange(Viewer.ImageRect.Height, Viewer.ClientSize.Height - 20, Viewer.ClientSize.Height);
        }

        [Fact]
        public void BrokenPageWarnsAndKeepsPageCommands()
        {
            // Starts on the third page so that Next moves onto the fourth, which does not decode.
            Start(Pages("p3.jp2"));
            // Exactly one warning dialog is expected. The page counter still moves to 4/4, but no
            // image is loaded.
            var seen = Ui.Dialogs(() => { C<ToolStripButton>("tbPageNext").PerformClick(); Ui.Pump(ms: 200); });
            Assert.Contains("ファイルが壊れています", Assert.Single(seen));
            Assert.Equal("4/4", Page);
            Assert.Equal(Size.Empty, Viewer.ImageSize);
            Assert.False(C<ToolStripMenuItem>("mnuView").Enabled);
            Assert.False(C<ToolStripButton>("tbZoomIn").Enabled);
            // Page navigation stays usable while view and zoom commands are disabled, so the user
            // can step back to a good page.
            Assert.True(C<ToolStripButton>("tbPagePrev").Enabled, "prev");
            Click("tbPagePrev");
            Assert.Equal("3/4", Page);
            Assert.True(C<ToolStripButton>("tbZoomIn").Enabled);
        }

        [Fact]
        public void RelativeStartPathOpensItsFolderAsPages()
        {
            // Program.Main is non-public and static, so it is found by reflection and run the way
            // the program starts.
            var main = typeof(frmMain).Assembly.GetType("JallaNia.Viewer.Program").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var folder = Environment.CurrentDirectory;
            string[] pages = null;
            // A Windows Forms timer ticks on the message loop that Main runs. It waits for the
            // main window to appear, records its page list and closes the window, which lets Main
            // return.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (!(Application.OpenForms.OfType<frmMain>().FirstOrDefault() is frmMain shown)) return;
                timer.Stop();
                pages = Ui.Get<ToolStripComboBox>(shown, "cmbFileList").Items.Cast<string>().ToArray();
                shown.Close();
            };
            try
            {
                // The working folder is switched to the pages folder, so the bare name "p2.jp2"
                // resolves only as a relative path. The finally block restores it for later tests.
                Environment.CurrentDirectory = Path.GetDirectoryName(Pages("p2.jp2"));
                timer.Start();
                // Main's single string[] parameter goes in as one element of the argument array.
                // No dialog may appear while it runs.
                Assert.Empty(Ui.Dialogs(() => main.Invoke(null, new object[] { new[] { "p2.jp2" } })));
            }
            finally
            {
                timer.Dispose();
                Environment.CurrentDirectory = folder;
            }
            Assert.Equal(new[] { "p1.jp2", "p2.jp2", "p3.jp2", "p4.jp2" }, pages);
        }

        [Fact]
        public void FileOpenDialogOpensTheChosenFile()
        {
            Start("");
            // The dialog handler reaches the file dialog object through the modal form's "owner"
            // field, types the path into its name box and presses its open button.
            Ui.Dialogs(() => C<ToolStripButton>("tbFileOpen").PerformClick(), dialog =>
            {
                var owner = Ui.Get<FileDialog>(dialog, "owner");
                Ui.Get<ComboBox>(owner, "fileNameComboBox").Text = Pages("p1.jp2");
                Ui.Get<Button>(owner, "openSaveButton").PerformClick();
            });
            Ui.Pump(() => Viewer.ImageSize.Width > 0);
            // The first page is 200 by 100 pixels.
            Assert.Equal(new Size(200, 100), Viewer.ImageSize);
            Assert.Equal("1/4", Page);
        }

        [Fact]
        public void DropOpensOneJp2AndRefusesTheRest()
        {
            Start("");
            // Drops go to the content panel of the tool strip container, raised through its
            // protected OnDragDrop.
            var panel = C<ToolStripContainer>("toolStripContainerMain").ContentPanel;
            // Joins the text of each dialog the drop opens with "|"; an empty result means the
            // drop was accepted without a warning.
            Func<string[], string> drop = files => string.Join("|", Ui.Dialogs(() => Ui.Raise(panel, "OnDragDrop",
                new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy))));
            // Two files at once are refused with a warning, and so is a text file.
            Assert.Contains("複数のファイル", drop(new[] { Pages("p1.jp2"), Pages("p2.jp2") }));
            Assert.Contains("JPEG 2000ファイルではありません", drop(new[] { Ui.Data("pages.txt") }));
            // Neither refused drop may show the viewer.
            Assert.False(Viewer.Visible);
            Assert.Equal("", drop(new[] { Pages("p1.jp2") }));
            Ui.Pump(() => Viewer.ImageSize.Width > 0);
            Assert.Equal("1/4", Page);
        }

        [Fact]
        public void PageCommandsStepThroughThePagesAndStopAtTheEnds()
        {
            // On the first page the First and Previous commands are disabled.
            Start(Pages("p1.jp2"));
            Assert.False(C<ToolStripButton>("tbPageFirst").Enabled);
            Assert.False(C<ToolStripMenuItem>("mnuPagePrev").Enabled);
            Click("tbPageNext");
            Assert.Equal("2/4", Page);
            Assert.Equal(new Size(120, 90), Viewer.ImageSize);
            Click("mnuPageNext");
            Assert.Equal("3/4", Page);
            Click("mnuPageLast");
            Assert.Equal("4/4", Page);
            // On the last page Next and Last are disabled, in both toolbar and menu.
            Assert.False(C<ToolStripButton>("tbPageNext").Enabled);
            Assert.False(C<ToolStripMenuItem>("mnuPageLast").Enabled);
            Click("mnuPagePrev");
            Assert.Equal("3/4", Page);
            Click("tbPageFirst");
            Assert.Equal("1/4", Page);
            // Picking an entry in the file list jumps to that page at once, with no pumping.
            C<ToolStripComboBox>("cmbFileList").SelectedIndex = 1;
            Assert.Equal("2/4", Page);
            // Last then First checks that both menu and toolbar versions reach the ends.
            Click("tbPageLast");
            Click("mnuPageFirst");
            Assert.Equal("1/4", Page);
        }

        [Fact]
        public void FitCommandsSetTheSizeMode()
        {
            Start(Pages("p1.jp2"));
            var area = Viewer.ClientSize;
            Click("tbFitWidth");
            Assert.Equal(SizeModeType.FitWidth, Viewer.SizeMode);
            Assert.True(Viewer.ZoomPercent > 0);
            Assert.Equal(string.Format("{0:0.00}%", Viewer.ZoomPercent), Zoom);
            Click("mnuViewFitHeight");
            Assert.Equal(SizeModeType.FitHeight, Viewer.SizeMode);
            Assert.InRange(Viewer.ImageRect.Height, area.Height - 20, area.Height);
            Click("mnuViewFitWidth");
            Assert.Equal(SizeModeType.FitWidth, Viewer.SizeMode);
            Click("tbFitWin");
            Assert.Equal(SizeModeType.FitWindow, Viewer.SizeMode);
            // In fit-to-window mode the source rectangle covers the whole 200 by 100 image.
            Assert.Equal(new Rectangle(0, 0, 200, 100), Viewer.SrcRect);
            Click("tbFitHeight");
            Click("mnuViewFitWin");
            Assert.Equal(SizeModeType.FitWindow, Viewer.SizeMode);
        }

        [Fact]
        public void ZoomCommandsChangeThePercentage()
        {
            Start(Pages("p1.jp2"));
            // Full size sets exactly 100%.
            Click("mnuViewFull");
            Assert.Equal(100f, Viewer.ZoomPercent);
            Assert.Equal("100.00%", Zoom);
            Click("tbZoomIn");
            // One step in from 100% gives 110%; the later in, out and out return to 100%.
            Assert.Equal(110f, Viewer.ZoomPercent);
            Click("mnuViewZoomIn");
            Click("tbZoomOut");
            Click("mnuViewZoomOut");
            Assert.Equal(100f, Viewer.ZoomPercent);
            // One wheel notch of +120 zooms by 1 point, and −120 undoes it.
            Ui.Raise(Viewer, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
            Assert.Equal(101f, Viewer.ZoomPercent);
            Ui.Raise(Viewer, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
            Assert.Equal(100f, Viewer.ZoomPercent);
            var combo = C<ToolStripComboBox>("cmbZoom");
            // The third preset of the zoom list is 50%, and choosing a preset switches to Scale
            // mode.
            combo.SelectedIndex = 2;
            Ui.Pump(ms: 200);
            Assert.Equal(50f, Viewer.ZoomPercent);
            Assert.Equal(SizeModeType.Scale, Viewer.SizeMode);
            Assert.Equal("50.00%", Zoom);
        }

        [Theory]
        [InlineData("250", null)]
        [InlineData("250%", null)]
        [InlineData("abc", "表示倍率の指定が正しくありません。")]
        [InlineData("1201", "表示倍率の指定が正しくありません。")]
        [InlineData("9", "表示倍率の指定が正しくありません。")]   // under the page's 10% (10 pixels on its short side)
        public void TypedZoomIsCheckedAgainstThePageLimits(string typed, string warning)
        {
            Start(Pages("p1.jp2"));
            var combo = C<ToolStripComboBox>("cmbZoom");
            var before = Viewer.ZoomPercent;
            // Typing only sets the text; the value is applied when Enter arrives through
            // OnKeyPress.
            combo.Text = typed;
            var seen = Ui.Dialogs(() => Ui.Raise(combo, "OnKeyPress", new KeyPressEventArgs('\r')));
            // "250" and "250%" are both accepted as 250%. Text that is not a number, anything
            // above 1200%, or a value below the page minimum gives one warning and leaves the zoom
            // as it was.
            if (warning == null)
            {
                Assert.Empty(seen);
                Assert.Equal(250f, Viewer.ZoomPercent);
            }
            else
            {
                Assert.Contains(warning, Assert.Single(seen));
                Assert.Equal(before, Viewer.ZoomPercent);
            }
        }

        [Fact]
        public void ZoomOutStopsAtThePageMinimumAndHalvesAtOnePercent()
        {
            // For a 2000 by 2000 page the 10-pixel short-side limit gives a minimum of 10 / 2000 =
            // 0.5%.
            Start(Ui.Data("big/big.jp2"));   // 2000 x 2000: the minimum is 0.5%
            Viewer.ZoomPercent = 5;
            // One step out from 5% lands on the 0.5% minimum.
            Click("tbZoomOut");
            Assert.Equal(0.5f, Viewer.ZoomPercent);
            Viewer.ZoomPercent = 1;
            // From 1% a step out halves the value, which is also the minimum here.
            Click("tbZoomOut");
            Assert.Equal(0.5f, Viewer.ZoomPercent);
            Viewer.ZoomPercent = 1199;
            // A step in from 1199% stops at the 1200% maximum.
            Click("tbZoomIn");
            Assert.Equal(1200f, Viewer.ZoomPercent);
        }

        [Fact]
        public void RotateCommandsTurnAndWrap()
        {
            Start(Pages("p1.jp2"));
            // Turning left from 0° gives 270°, and turning right from there wraps back to 0°.
            Click("tbRotLeft");
            Assert.Equal(Rotation.Degree270, Viewer.Angle);
            Click("mnuViewRotRight");
            Assert.Equal(Rotation.Degree0, Viewer.Angle);
            Click("tbRotRight");
            Assert.Equal(Rotation.Degree90, Viewer.Angle);
            // At 90° the 200 by 100 image is drawn taller than it is wide.
            Assert.True(Viewer.ImageRect.Height > Viewer.ImageRect.Width);
            Click("mnuViewRotLeft");
            Click("mnuViewRotLeft");
            Assert.Equal(Rotation.Degree270, Viewer.Angle);
            Click("tbRotRight");
            Assert.Equal(Rotation.Degree0, Viewer.Angle);
        }

        /// <summary>
        /// Finds the telescope window by its title; null when none is open.
        /// </summary>
        static Form TelescopeWindow => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Telescope");

        [Fact]
        public void TelescopeTogglesAndFollowsItsWindow()
        {
            Start(Pages("p1.jp2"));
            Click("tbTelescope");
            Assert.True(Viewer.Telescope);
            Assert.True(C<ToolStripMenuItem>("mnuViewTelescope").Checked);
            Assert.True(C<ToolStripButton>("tbTelescope").Checked);
            var window = TelescopeWindow;
            Assert.NotNull(window);
            var viewerTopLeft = Viewer.PointToScreen(Point.Empty);
            // The telescope window must sit between the main window's corner and 40 pixels past
            // the viewer's top-left corner on screen.
            Assert.InRange(window.Left, form.Left, viewerTopLeft.X + 40);
            Assert.InRange(window.Top, form.Top, viewerTopLeft.Y + 40);
            Click("mnuViewTelescope");
            Assert.False(Viewer.Telescope);
            Assert.False(C<ToolStripButton>("tbTelescope").Checked);
            Assert.Null(TelescopeWindow);
            Click("mnuViewTelescope");
            // Closing the window itself, rather than using the command, must also clear the menu
            // check, the button check and the viewer's telescope flag.
            TelescopeWindow.Close();
            Ui.Pump(() => !C<ToolStripButton>("tbTelescope").Checked);
            Assert.False(C<ToolStripMenuItem>("mnuViewTelescope").Checked);
            Assert.False(C<ToolStripButton>("tbTelescope").Checked);
            Assert.False(Viewer.Telescope);
        }

        [Fact]
        public void PrintWithoutPrinterWarns()
        {
            Start(Pages("p1.jp2"));
            // The test relies on a machine with no printers installed and checks that first.
            Assert.Equal(0, System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count);
            var seen = Ui.Dialogs(() => C<ToolStripButton>("tbPrint").PerformClick());
            Assert.Contains("プリンターが見つかりません。", Assert.Single(seen));
        }

        /// <summary>Runs the form's print page handler on a page of the given size.</summary>
        Bitmap PrintPage(PrintRange range, int width, int height)
        {
            // The page starts black, so any area the handler leaves unpainted stays black in the
            // checks.
            var page = new Bitmap(width, height);
            using (var g = Graphics.FromImage(page))
            {
                g.Clear(Color.Black);
                var settings = new PageSettings();
                settings.PrinterSettings.PrintRange = range;
                // Calls the private print handler with the full bitmap as both margin and page
                // bounds and the print range set in the page settings.
                Ui.Call(form, "pd_PrintPage", this, new PrintPageEventArgs(g, new Rectangle(0, 0, width, height), new Rectangle(0, 0, width, height), settings));
            }
            return page;
        }

        [Fact]
        public void PrintPageCentresTheImageReducedToFit()
        {
            Start(Pages("p1.jp2"));
            // 200 by 100 scaled to the 100-pixel width is 100 by 50, centred on 150 rows at y 50
            // to 100. Rows 45 and 105 stay black, and rows 60 and 90 fall in the image's top and
            // bottom halves.
            var page = PrintPage(PrintRange.AllPages, 100, 150);   // 200 x 100 reduced to 100 x 50 at y 50
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(50, 45).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(20, 60).ToArgb());
            // Pure green is given as RGB because Color.Green has only half intensity.
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), page.GetPixel(80, 60).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(20, 90).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(50, 105).ToArgb());
        }

        [Fact]
        public void PrintPageReducesAPageLargerBothWaysByTheLowerRatio()
        {
            // Ratios 100/2000 = 0.05 and 150/2000 = 0.075; the lower one gives 100 by 100, centred
            // at y (150 − 100) / 2 = 25, so 25 to 125.
            Start(Ui.Data("big/big.jp2"));                           // 2000 x 2000 to 100 x 100 at y 25
            var page = PrintPage(PrintRange.AllPages, 100, 150);
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(50, 22).ToArgb());
            Assert.NotEqual(Color.Black.ToArgb(), page.GetPixel(1, 28).ToArgb());
            Assert.NotEqual(Color.Black.ToArgb(), page.GetPixel(98, 122).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(50, 128).ToArgb());
        }

        /// <summary>
        /// A native GDI+ entry that creates a graphics context writing PostScript to a file.
        /// </summary>
        [DllImport("gdiplus.dll")]
        static extern int GdipGetPostScriptGraphicsContext(string file, int width, int height, double dpiX, double dpiY, ref IntPtr graphics);

        [Fact]
        public void PrintPageCentresOnThePageWhereThePrinterHasNoVisibleClip()
        {
            Start(Pages("p1.jp2"));
            var file = Path.GetTempFileName();
            var native = IntPtr.Zero;
            // A4 is 827 by 1169 hundredths of an inch, or 595 by 841 points after integer
            // division, at 300 dpi.
            GdipGetPostScriptGraphicsContext(file, 827 * 72 / 100, 1169 * 72 / 100, 300, 300, ref native);   // A4, as Mono prints
            using (var g = Graphics.FromHdc(native))
            {
                // This context reports an empty visible clip, so the handler must centre on the
                // page bounds given to it.
                Assert.True(g.VisibleClipBounds.IsEmpty);
                var a4 = new Rectangle(0, 0, 827, 1169);
                Assert.Empty(Ui.Dialogs(() => Ui.Call(form, "pd_PrintPage", this, new PrintPageEventArgs(g, a4, a4, new PageSettings()))));
            }
            // in points from the bottom left: 200 x 100 at 1/100 in is 144 x 72 pt, centred on 595 x 841
            var box = File.ReadLines(file).First(l => l.StartsWith("%%BoundingBox:")).Split(' ').Skip(1).Select(int.Parse).ToArray();
            // The file is complete because the graphics were disposed when the using block ended.
            File.Delete(file);
            // The box is x1 y1 x2 y2. The width must be about 144 points and the height about 72,
            // and x1 + x2 and y1 + y2 must be about 595 and 841, which puts the image in the
            // middle of the page, within 2 points.
            Assert.InRange(box[2] - box[0], 142, 146);
            Assert.InRange(box[3] - box[1], 70, 74);
            Assert.InRange(box[0] + box[2], 593, 597);
            Assert.InRange(box[1] + box[3], 839, 843);
        }

        [Fact]
        public void PrintSelectionPrintsTheVisiblePart()
        {
            Start(Pages("p1.jp2"));
            // The viewer may adjust the rectangle it is given, so the test reads back what is
            // actually shown before it prints.
            Viewer.SrcRect = new Rectangle(100, 50, 100, 50);   // the white quarter
            Ui.Pump(ms: 100);
            var visible = Viewer.SrcRect;
            Assert.True(visible.Width < 200);
            // Printing the selection sends only the shown part. It is small enough to print
            // unscaled, so its top edge is half its height above the page centre, and 3 pixels
            // above that is still black.
            var page = PrintPage(PrintRange.Selection, 300, 300);
            var centre = page.GetPixel(150, 150);
            Assert.Equal(Color.White.ToArgb(), centre.ToArgb());
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(150, 150 - visible.Height / 2 - 3).ToArgb());
        }

        [Fact]
        public void PrintItemsHiddenWhenConfigTurnsPrintingOff()
        {
            // the program reads its .config file once, so the form starts in a domain of its own
            var config = Path.Combine(Path.GetTempPath(), "print-off.config");
            // Copies the test assembly's config and turns every "true" value into "false".
            File.WriteAllText(config, File.ReadAllText(GetType().Assembly.Location + ".config").Replace("\"true\"", "\"false\""));
            // The new domain shares this base folder but reads the altered config.
            var domain = AppDomain.CreateDomain("print-off", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                // Results come back as a string through the domain's data slot, since objects in
                // the other domain are not shared. Print menu item, separator and print button are
                // hidden; Open stays.
                domain.DoCallBack(PrintItemsShown);
                Assert.Equal("False False False True", domain.GetData("shown"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Static, so the cross-domain callback carries no test instance with it.
        /// </summary>
        static void PrintItemsShown()
        {
            using (var main = new frmMain(Pages("p1.jp2")))
            {
                main.Show();
                Ui.Pump(ms: 300);
                // Available reports the item's own setting even when its parent is not displayed,
                // whereas Visible would not.
                AppDomain.CurrentDomain.SetData("shown", string.Join(" ", new[] { "mnuFilePrint", "mnuFileBar1", "tbPrint", "tbFileOpen" }.Select(n => Ui.Get<ToolStripItem>(main, n).Available)));
            }
        }

        [Fact]
        public void BackgroundColourIsSetAndKeptForTheNextStart()
        {
            Start(Pages("p1.jp2"));
            Ui.Dialogs(() => C<ToolStripMenuItem>("mnuToolBackColorSetting").PerformClick(), dialog =>
            {
                // The colour dialog object is reached through the modal form's "owner" field, then
                // answered with OK.
                var owner = Ui.Get<ColorDialog>(dialog, "owner");
                owner.Color = Color.Navy;
                Ui.Get<Button>(owner, "okButton").PerformClick();
            });
            Assert.Equal(Color.Navy.ToArgb(), Viewer.ViewAreaBackgroundColor.ToArgb());
            // Reloading from storage shows the colour was saved, not only kept in memory.
            Settings.Default.Reload();
            Assert.Equal(Color.Navy.ToArgb(), Settings.Default.BackColor.ToArgb());
            form.Dispose();
            // A fresh window must pick up the saved colour.
            Start("");
            Assert.Equal(Color.Navy.ToArgb(), Viewer.ViewAreaBackgroundColor.ToArgb());
            // Black is written back and saved so later starts use it.
            Settings.Default.BackColor = Color.Black;
            Settings.Default.Save();
        }

        [Fact]
        public void AboutBoxShowsTheProduct()
        {
            Start("");
            var seen = Ui.Dialogs(() => C<ToolStripMenuItem>("mnuFileAbout").PerformClick(), dialog =>
            {
                Assert.Contains(dialog.Controls.Cast<Control>(), c => c.Text == "JuGeMu Viewer");
                // The version is matched as a substring of some label's text.
                Assert.Contains(dialog.Controls.Cast<Control>(), c => c.Text.Contains("1.0.0"));
                ((Button)dialog.AcceptButton).PerformClick();
            });
            Assert.Contains("JuGeMu Viewer", Assert.Single(seen));
        }

        [Fact]
        public void ExitKeepsTheWindowSize()
        {
            Start("");
            // Exit must store the window's current size, which a reload then reads back.
            form.Size = new Size(640, 480);
            Click("mnuFileExit");
            Assert.True(form.IsDisposed || !form.Visible);
            Settings.Default.Reload();
            Assert.Equal(new Size(640, 480), Settings.Default.MainFormSize);
        }
    }
}

/*
 * Exercises the JuGeMuViewer control only through its public members. Each test gets a fresh 400 x
 * 300 form with a docked viewer, opens a sample page where it needs one, then sets properties or
 * feeds mouse input. It checks the resulting zoom, rectangles, events and the colours shown at
 * given points. Refused values are expected to throw, mostly ArgumentException, and leave the
 * earlier value in place. xUnit builds a new instance for each test and calls Dispose afterwards,
 * so no viewer state or event count carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaNia.Jpeg2000;
using Xunit;
using static JallaNia.Jpeg2000.JuGeMuViewer;

namespace JallaNia.Tests
{
    /// <summary>The JallaNia.Jpeg2000 library's jobs, through its public members.</summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// Colours are compared as ARGB ints. Green is built from 0, 255, 0 because Color.Green is
        /// only half-intensity green and would not match the page's green quarter.
        /// </summary>
        static readonly int Red = Color.Red.ToArgb(), Green = Color.FromArgb(0, 255, 0).ToArgb(), Blue = Color.Blue.ToArgb(), White = Color.White.ToArgb();
        /// <summary>
        /// All expected geometry derives from this 400 x 300 client area. For example, p1.jp2 (200
        /// x 100) fits at 200% as 400 x 200, leaving 50-pixel bands above and below.
        /// </summary>
        readonly Form host = new Form { ClientSize = new Size(400, 300) };
        readonly JuGeMuViewer viewer = new JuGeMuViewer { Dock = DockStyle.Fill };
        /// <summary>
        /// These count ImageLoaded and ImageUpdated raised since construction. Tests use them both
        /// as wait conditions and to prove that a zoom reloads nothing.
        /// </summary>
        int loaded, updated;

        public LibraryTests()
        {
            host.Controls.Add(viewer);
            host.Show();
            viewer.ImageLoaded += (s, e) => loaded++;
            viewer.ImageUpdated += (s, e) => updated++;
            Ui.Pump(ms: 100);
        }

        public void Dispose() => host.Dispose();

        static string Page(string name) => Ui.Data(Path.Combine("pages", name));

        /// <summary>p1.jp2: 200 x 100, red | green over blue | white; 3 layers, 3 levels.</summary>
        void Open(string file = "p1.jp2", SizeModeType mode = SizeModeType.FitWindow)
        {
            viewer.SizeMode = mode;
            viewer.FilePath = Page(file);
            Ui.Pump(() => loaded > 0);
        }

        int Shown(int x, int y) => Ui.Shown(viewer, x, y);

        /// <summary>The engine's own report of an error, as it makes it at any time (a remote file's download).</summary>
        [DllImport("controller.dll")]
        static extern int raiseException(string message);

        void Mouse(int msg, int x, int y, int keys = 1) => Ui.Mouse(viewer, msg, x, y, keys);

        /// <summary>
        /// Sends four messages: one at the start point, a move to the midpoint, a move to the end,
        /// and one at the end with keys 0. The view therefore sees an intermediate move before the
        /// release.
        /// </summary>
        void Drag(int x0, int y0, int x1, int y1)
        {
            Mouse(0x201, x0, y0);
            Mouse(0x200, (x0 + x1) / 2, (y0 + y1) / 2);
            Mouse(0x200, x1, y1);
            Mouse(0x202, x1, y1, 0);
        }

        [Fact]
        public void FilePathLoadsAndClearsTheImage()
        {
            Open();
            Assert.Equal(1, loaded);
            Assert.Equal(new Size(200, 100), viewer.ImageSize);
            Assert.Equal(Page("p1.jp2"), viewer.FilePath);
            // Component 3 and the three layers and levels match the p1.jp2 summary on Open.
            Assert.Equal(3, viewer.Component);
            Assert.Equal(3, viewer.Layer);
            Assert.Equal(3, viewer.Level);
            // At 200% with the image starting at y 50, point (100,100) maps to image (50,25) in
            // the red quarter, and (300,200) maps to (150,75) in the white quarter.
            Assert.Equal(Red, Shown(100, 100));
            Assert.Equal(White, Shown(300, 200));
            // A zoom change raises ImageUpdated but not ImageLoaded, so loaded stays 1.
            viewer.ZoomPercent = 50;
            Ui.Pump(() => updated > 0);
            Assert.Equal(1, loaded);
            // Nothing is awaited here, so Component and ImageSize must already reflect p2.jp2 when
            // the FilePath setter returns.
            viewer.FilePath = Page("p2.jp2");
            Assert.Equal(1, viewer.Component);
            Assert.Equal(new Size(120, 90), viewer.ImageSize);
            // An empty path unloads the image: ImageSize becomes Size.Empty and FilePath reads
            // back as "".
            viewer.FilePath = "";
            Assert.Equal(Size.Empty, viewer.ImageSize);
            Assert.Equal("", viewer.FilePath);
        }

        [Fact]
        public void FilePathErrorsThrowAndReportTheDecodingError()
        {
            var messages = new List<string>();
            // The callback collects every message the engine reports and returns true.
            viewer.SetKduErrorCallbackFunction(m => { messages.Add(m); return true; });
            // A missing file throws before any decoding happens, so no message reaches the
            // callback.
            Assert.Throws<FileNotFoundException>(() => viewer.FilePath = Page("missing.jp2"));
            Assert.Empty(messages);
            Assert.Throws<PathTooLongException>(() => viewer.FilePath = "/" + new string('a', 300) + ".jp2");
            // A file that exists but cannot be decoded throws ArgumentException, sends exactly one
            // non-empty message and leaves the viewer empty.
            Assert.Throws<ArgumentException>(() => viewer.FilePath = Ui.Data("bad.jp2"));
            Assert.False(string.IsNullOrEmpty(Assert.Single(messages)));
            Assert.Equal("", viewer.FilePath);
            Assert.Equal(Size.Empty, viewer.ImageSize);
            // Collecting and running finalizers first checks that the registered callback outlives
            // a garbage collection. raiseException must afterwards still reach it and return 1.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(1, raiseException("later"));               // still reaches the callback
            Assert.Equal("later", messages.Last());
        }

        [Fact]
        public void FitModesZoomToTheAreaAndAnchorTheView()
        {
            Open();
            // The width ratio 400 / 200 = 2 is smaller than the height ratio 300 / 100 = 3, so the
            // zoom is 200%. The 400 x 200 result is centred at y (300 - 200) / 2 = 50.
            Assert.Equal(200f, viewer.ZoomPercent);                      // 400 x 300 / 200 x 100
            Assert.Equal(new Rectangle(0, 50, 400, 200), viewer.ImageRect);  // centred
            // FitHeight scales 100 pixels to 300 (300%), so only about 400 / 3 = 133 image pixels
            // of width fit in the view.
            viewer.SizeMode = SizeModeType.FitHeight;
            Assert.Equal(100, viewer.SrcRect.Height);
            Assert.True(viewer.SrcRect.Width < 200);
            viewer.SizeMode = SizeModeType.FullScale;
            Assert.Equal(100f, viewer.ZoomPercent);
            // At 100% the 200 x 100 image is centred: x (400 - 200) / 2 = 100, y (300 - 100) / 2 =
            // 100.
            Assert.Equal(new Rectangle(100, 100, 200, 100), viewer.ImageRect);

            viewer.FilePath = Page("p3.jp2");                             // 1100 x 100
            // With p3's 1100-pixel width at 300%, about 133 pixels are shown. The anchor picks
            // which end: left gives X 0, right gives Right 1100, and plain FitHeight centres near
            // 550.
            viewer.SizeMode = SizeModeType.FitHeightLeft;
            var left = viewer.SrcRect;
            Assert.Equal(0, left.X);
            Assert.Equal(100, left.Height);
            viewer.SizeMode = SizeModeType.FitHeightRight;
            Assert.Equal(1100, viewer.SrcRect.Right);
            viewer.SizeMode = SizeModeType.FitHeight;
            Assert.InRange(viewer.SrcRect.X + viewer.SrcRect.Width / 2, 545, 555);
            // SrcRect stays in unturned image coordinates. After a 90-degree turn, the view's top
            // and bottom therefore map to X 0 and Right 1100.
            viewer.Angle = Rotation.Degree90;                             // turned: 100 x 1100
            viewer.SizeMode = SizeModeType.FitWidthTop;
            Assert.Equal(0, viewer.SrcRect.X);
            viewer.SizeMode = SizeModeType.FitWidthBottom;
            Assert.Equal(1100, viewer.SrcRect.Right);
            Assert.Equal(SizeModeType.FitWidthBottom, viewer.SizeMode);

            // FitWindow combined with an anchor flag is refused, and the previous mode is kept.
            Assert.Throws<ArgumentException>(() => viewer.SizeMode = SizeModeType.FitWindow | SizeModeType.AnchorTop);
            Assert.Equal(SizeModeType.FitWidthBottom, viewer.SizeMode);
        }

        [Fact]
        public void ZoomPercentAndZoomLevelKeepTheirBounds()
        {
            Open();
            viewer.ZoomPercent = 400;
            // Setting a zoom switches SizeMode to Scale.
            Assert.Equal(SizeModeType.Scale, viewer.SizeMode);
            var shown = viewer.SrcRect;
            // At 4x the 400 x 300 view shows at most 100 x 75 image pixels. The centre (100,50) is
            // kept from the fitted view.
            Assert.True(shown.Width <= 100 && shown.Height <= 75);
            Assert.InRange(shown.X + shown.Width / 2, 99, 101);                // the centre is kept
            Assert.InRange(shown.Y + shown.Height / 2, 49, 51);
            // Neither 0 nor 1200.5 takes effect here: the zoom still reads the 400 set before.
            viewer.ZoomPercent = 0;
            viewer.ZoomPercent = 1200.5f;
            Assert.Equal(400f, viewer.ZoomPercent);
            // With p1's three levels, level 2 gives 100 / 2^2 = 25%.
            viewer.ZoomLevel = 2;
            Assert.Equal(25f, viewer.ZoomPercent);
            // A level outside 0 to 3 throws. Afterwards ZoomLevel reads the nearest bound (3 after
            // 4, 0 after -1) while ZoomPercent stays at 25.
            Assert.Throws<ArgumentException>(() => viewer.ZoomLevel = 4);
            Assert.Equal(3, viewer.ZoomLevel);
            Assert.Throws<ArgumentException>(() => viewer.ZoomLevel = -1);
            Assert.Equal(0, viewer.ZoomLevel);
            Assert.Equal(25f, viewer.ZoomPercent);
        }

        [Fact]
        public void SrcRectSetZoomsToTheRectangle()
        {
            Open();
            viewer.SrcRect = new Rectangle(100, 50, 40, 30);
            Assert.Equal(SizeModeType.Scale, viewer.SizeMode);
            // A 40 x 30 source rectangle in the 400 x 300 view gives 400 / 40 = 300 / 30 = 10,
            // that is 1000%.
            Assert.Equal(1000f, viewer.ZoomPercent);
            var shown = viewer.SrcRect;
            Assert.True(shown.Contains(new Rectangle(100, 50, 40, 30)));
            // The view centre (200,150) shows image point (120,65), which lies in the white
            // quarter.
            Assert.Equal(White, Shown(200, 150));
        }

        [Fact]
        public void AngleMirrorInverseAndBackgroundChangeWhatIsShown()
        {
            Open();
            viewer.ViewAreaBackgroundColor = Color.Navy;
            // Point (200,20) lies in the band above the fitted image, so it shows the background
            // colour.
            Assert.Equal(Color.Navy.ToArgb(), Shown(200, 20));
            viewer.Angle = Rotation.Degree90;                      // blue | red over white | green
            // Turned 90 degrees, the image is 100 x 200 and fits at 300 / 200 = 1.5 as 150 x 300.
            // It is centred at x (400 - 150) / 2 = 125.
            Assert.Equal(new Rectangle(125, 0, 150, 300), viewer.ImageRect);
            Assert.Equal(Blue, Shown(160, 60));
            Assert.Equal(Red, Shown(240, 60));
            Assert.Equal(Green, Shown(240, 240));
            viewer.Angle = Rotation.Degree180;
            Assert.Equal(White, Shown(100, 100));
            viewer.Angle = Rotation.Degree270;
            Assert.Equal(Green, Shown(160, 60));
            viewer.Angle = Rotation.Degree0;
            // Mirroring swaps left and right: green now shows at the top left and red at the top
            // right.
            viewer.Mirror = true;
            Assert.Equal(Green, Shown(100, 100));
            Assert.Equal(Red, Shown(300, 100));
            viewer.Inverse = true;
            // Inverse complements each channel, so red becomes 0, 255, 255. The mirrored
            // bottom-left white becomes black.
            Assert.Equal(Color.FromArgb(0, 255, 255).ToArgb(), Shown(300, 100));
            Assert.Equal(Color.Black.ToArgb(), Shown(100, 200));
            // An undefined Rotation value is refused, and the angle stays Degree0.
            Assert.Throws<ArgumentException>(() => viewer.Angle = (Rotation)4);
            Assert.Equal(Rotation.Degree0, viewer.Angle);
        }

        [Fact]
        public void ScrollBarsShowWhereTheImageOverflows()
        {
            Open();
            var bars = viewer.Controls.OfType<ScrollBar>().ToList();
            Func<bool> horizontal = () => bars.OfType<HScrollBar>().Single().Visible;
            Func<bool> vertical = () => bars.OfType<VScrollBar>().Single().Visible;
            // The fitted image lies fully inside the view, so neither bar shows.
            Assert.False(horizontal() || vertical());
            viewer.ZoomPercent = 300;                              // 600 x 300 in 400 x 300
            Assert.True(horizontal());
            // ScrollBarH set to false hides the horizontal bar even while the image overflows.
            viewer.ScrollBarH = false;
            Assert.False(horizontal());
            viewer.ScrollBarH = true;
            // With ScrollBarAuto off, both bars show even at 100%, where the 200 x 100 image fits.
            viewer.ScrollBarAuto = false;
            viewer.ZoomPercent = 100;
            Assert.True(horizontal() && vertical());
        }

        [Fact]
        public void DragPansTheView()
        {
            Open();
            viewer.MouseMode = MouseModeType.Drag;
            viewer.ZoomPercent = 800;
            var before = viewer.SrcRect;
            // Both events must report the left button for the messages sent by Drag.
            MouseButtons moved = MouseButtons.None, released = MouseButtons.None;
            viewer.MouseMove += (s, e) => moved = e.Button;
            viewer.MouseUp += (s, e) => released = e.Button;
            Drag(200, 150, 120, 110);                              // 80 x 40 pixels = 10 x 5 image pixels
            Assert.Equal(MouseButtons.Left, moved);
            Assert.Equal(MouseButtons.Left, released);
            var after = viewer.SrcRect;
            // At 800%, moving the content 80 pixels left and 40 up shifts SrcRect by 80 / 8 = 10
            // and 40 / 8 = 5 image pixels, to the right and down.
            Assert.Equal(before.X + 10, after.X);
            Assert.Equal(before.Y + 5, after.Y);
        }

        [Fact]
        public void SelectRegionRaisesRegionSelected()
        {
            Open();
            viewer.MouseMode = MouseModeType.SelectRegion;
            RegionSelectedEventArgs selected = null;
            viewer.RegionSelected += (s, e) => selected = e;
            Drag(20, 60, 220, 160);
            Ui.Pump(() => selected != null);
            // The dragged screen rectangle is 200 x 100. In the image it becomes x 20 / 2 = 10, y
            // (60 - 50) / 2 = 5, size 100 x 50.
            Assert.Equal(new Rectangle(20, 60, 200, 100), selected.SelectedRegion);
            Assert.Equal(new Rectangle(10, 5, 100, 50), selected.SelectedSrcRegion);
            Assert.Equal(selected.SelectedSrcRegion, viewer.SelectedSrcRegion);
            // Selecting a region leaves the zoom unchanged.
            Assert.Equal(200f, viewer.ZoomPercent);
        }

        [Fact]
        public void ZoomToRegionZoomsToTheDraggedPart()
        {
            Open();
            viewer.MouseMode = MouseModeType.ZoomToRegion;
            Drag(200, 150, 280, 210);                              // image 100,50 to 140,80
            // An 80 x 60 screen drag is 40 x 30 in the image, which fills the view at 1000%, as in
            // SrcRectSetZoomsToTheRectangle.
            Assert.Equal(1000f, viewer.ZoomPercent);
            Assert.True(viewer.SrcRect.Contains(new Rectangle(100, 50, 40, 30)));
        }

        [Fact]
        public void MicroscopeMagnifiesUnderThePointer()
        {
            Open();
            Mouse(0x200, 180, 100, 0);
            // At 200% with the image at y 50, screen (180,100) maps to image (90,25).
            Assert.Equal(new Point(90, 25), viewer.MousePoint);
            // Without the lens, screen (205,100) maps to image (102,25), in the green quarter.
            Assert.Equal(Green, Shown(205, 100));
            viewer.MouseMode = MouseModeType.Microscope;
            Mouse(0x200, 180, 100, 0);
            // The lens doubles the 200% zoom. Its 25 screen pixels right of the pointer are about
            // 6 image pixels, x 96, still in the red quarter.
            Assert.Equal(Red, Shown(205, 100));                    // 6 image pixels to the right at 2 x 2
            Assert.Equal(Green, Shown(225, 65));                   // outside the round box
            viewer.MicroscopeZoomRatio = 4;
            viewer.MicroscopeRoundRatio = 100;
            Mouse(0x200, 180, 100, 0);
            // A round ratio of 100 makes the 100 x 100 box square, so (225,65) falls inside its
            // corner. At 4 x 200%, that is about 6 image pixels right and 4 up, still red.
            Assert.Equal(Red, Shown(225, 65));                     // a square box's corner
            Assert.Equal(MouseModeType.Microscope, viewer.MouseMode);
            viewer.MouseMode = MouseModeType.None;
            // Leaving Microscope mode removes the lens, and the plain view shows again.
            Assert.Equal(Green, Shown(205, 100));

            // Out-of-range values are refused: a round ratio outside 1 to 100, a zoom ratio of 5,
            // or a negative size. The earlier values are kept.
            Assert.Throws<ArgumentException>(() => viewer.MicroscopeRoundRatio = 0);
            Assert.Throws<ArgumentException>(() => viewer.MicroscopeRoundRatio = 101);
            Assert.Throws<ArgumentException>(() => viewer.MicroscopeZoomRatio = 5);
            Assert.Throws<ArgumentException>(() => viewer.MicroscopeSize = new Size(-1, 10));
            Assert.Equal(100, viewer.MicroscopeRoundRatio);
            Assert.Equal(4, viewer.MicroscopeZoomRatio);
            Assert.Equal(new Size(100, 100), viewer.MicroscopeSize);
        }

        [Fact]
        public void TelescopeOpensWhereSetAndTellsWhenClosed()
        {
            Open();
            int closed = 0;
            viewer.TelescopeClosed += (s, e) => closed++;
            viewer.TelescopeTitle = "Overview";
            viewer.TelescopePos = new Point(30, 40);
            viewer.TelescopeSize = new Size(160, 120);
            // A negative size or position is refused before the window opens.
            Assert.Throws<ArgumentException>(() => viewer.TelescopeSize = new Size(-1, 5));
            Assert.Throws<ArgumentException>(() => viewer.TelescopePos = new Point(-1, 5));
            viewer.Telescope = true;
            // The telescope window is found among the open forms by the title set above.
            var window = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Overview");
            Assert.Equal(new Point(30, 40), window.Location);
            Assert.Equal(new Size(160, 120), window.Size);
            // Turning the property off closes the window without raising TelescopeClosed.
            viewer.Telescope = false;
            Ui.Pump(ms: 100);
            Assert.Equal(0, closed);
            viewer.Telescope = true;
            // Closing the window directly raises TelescopeClosed once and turns the Telescope
            // property back to false.
            Application.OpenForms.Cast<Form>().Single(f => f.Text == "Overview").Close();
            Ui.Pump(() => closed > 0);
            Assert.Equal(1, closed);
            Assert.False(viewer.Telescope);
        }

        [Fact]
        public void GetBitmapReturnsTheRegionAsked()
        {
            Open();
            // The right half (100 x 100) is scaled into 50 x 50. Pixel y 10 maps to image y 20
            // (green), and y 40 maps to image y 80 (white).
            using (var bitmap = viewer.GetBitmap(new Rectangle(100, 0, 100, 100), new Size(50, 50), 0))
            {
                Assert.Equal(new Size(50, 50), bitmap.Size);
                Assert.Equal(Green, bitmap.GetPixel(25, 10).ToArgb());
                Assert.Equal(White, bitmap.GetPixel(25, 40).ToArgb());
            }
            using (var firstLayer = viewer.GetBitmap(new Rectangle(0, 0, 200, 100), new Size(20, 10), 1))
                Assert.Equal(new Size(20, 10), firstLayer.Size);
            // An empty region, a negative size and layer 4 (beyond p1's 3 layers) are refused,
            // while layer 3 is accepted.
            Assert.Throws<ArgumentException>(() => viewer.GetBitmap(Rectangle.Empty, new Size(5, 5), 0));
            Assert.Throws<ArgumentException>(() => viewer.GetBitmap(new Rectangle(0, 0, 5, 5), new Size(-5, 5), 0));
            Assert.Throws<ArgumentException>(() => viewer.GetBitmap(new Rectangle(0, 0, 5, 5), new Size(5, 5), 4));
            Assert.NotNull(viewer.GetBitmap(new Rectangle(0, 0, 5, 5), new Size(5, 5), 3));
        }

        [Fact]
        public void StaticGetBitmapCentresTheRegionOfAFile()
        {
            // The 200 x 100 region scaled into 100 x 100 becomes 100 x 50, centred with 25-pixel
            // transparent bands at the top and bottom. (20,35) maps to image (40,20) red, and
            // (80,65) maps to (160,80) white.
            using (var bitmap = JuGeMuViewer.GetBitmap(Page("p1.jp2"), new Rectangle(0, 0, 200, 100), new Size(100, 100), 0))
            {
                Assert.Equal(0, bitmap.GetPixel(50, 20).A);
                Assert.Equal(Red, bitmap.GetPixel(20, 35).ToArgb());
                Assert.Equal(White, bitmap.GetPixel(80, 65).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(50, 80).A);
            }
            // Unlike the FilePath setter, the static call answers null for an undecodable file
            // instead of throwing.
            Assert.Null(JuGeMuViewer.GetBitmap(Ui.Data("bad.jp2"), new Rectangle(0, 0, 10, 10), new Size(10, 10), 0));
        }

        [Fact]
        public void PrintDrawsThePartIntoThePage()
        {
            Open();
            using (var page = new Bitmap(300, 300))
            using (var g = Graphics.FromImage(page))
            {
                var e = new PrintPageEventArgs(g, new Rectangle(0, 0, 300, 300), new Rectangle(0, 0, 300, 300), new PageSettings());
                // The source is the blue bottom-left quarter, drawn into 200 x 100 at (50,100).
                // Page point (150,90) lies above it, so it keeps the new bitmap's transparent
                // pixel.
                viewer.Print(e, new Rectangle(0, 50, 100, 50), new Rectangle(50, 100, 200, 100));
                Assert.False(e.HasMorePages);
                Assert.Equal(Blue, page.GetPixel(150, 150).ToArgb());
                Assert.Equal(0, page.GetPixel(150, 90).A);
                // An empty source rectangle is refused, and the next call must still draw the
                // white quarter into 40 x 20 at the origin.
                Assert.Throws<ArgumentException>(() => viewer.Print(e, Rectangle.Empty, new Rectangle(0, 0, 5, 5)));
                viewer.Print(e, new Rectangle(100, 50, 100, 50), new Rectangle(0, 0, 40, 20));   // not locked by the refused call
                Assert.False(e.Cancel);
                Assert.Equal(White, page.GetPixel(20, 10).ToArgb());
            }
        }

        [Fact]
        public void XmlBoxesOfAJp2File()
        {
            viewer.FilePath = Ui.Data("xml.jp2");
            // Boxes are counted from 0 in file order, and the non-ASCII text must survive as
            // UTF-8.
            Assert.Equal("<page no=\"1\">一</page>", viewer.GetXMLBox(0));
            Assert.Equal(new[] { "<page no=\"1\">一</page>", "<meta/>" }, viewer.GetXMLBoxes());
            // xml.jp2 has two boxes, so index 2 is refused.
            Assert.Throws<ArgumentException>(() => viewer.GetXMLBox(2));
        }

        [Fact]
        public void RemoteSettingsAreCheckedAndKept()
        {
            // The default cache directory is a folder under the temp path, given with a trailing
            // separator.
            Assert.Equal(Path.GetFullPath(Path.GetTempPath() + @"JuGeMuViewer\"), viewer.CacheDir);
            var cache = Path.Combine(Path.GetTempPath(), "jallania-cache-" + Guid.NewGuid().ToString("N"));
            // Setting CacheDir creates the directory. The test removes it again below.
            viewer.CacheDir = cache;
            Assert.True(Directory.Exists(cache));
            Assert.Equal(cache, viewer.CacheDir);
            Directory.Delete(cache);
            viewer.ChannelTransport = ChannelTransportType.HttpTcp;
            // Undefined enum values are refused for both ChannelTransport and DisplayMode, and the
            // previous values are kept.
            Assert.Throws<ArgumentException>(() => viewer.ChannelTransport = (ChannelTransportType)5);
            Assert.Equal(ChannelTransportType.HttpTcp, viewer.ChannelTransport);
            viewer.DisplayMode = DisplayModeType.Block;
            Assert.Throws<ArgumentException>(() => viewer.DisplayMode = (DisplayModeType)7);
            Assert.Equal(DisplayModeType.Block, viewer.DisplayMode);
            // A proxy is accepted as a host or as host:port. A value with two colons is refused,
            // and an empty string clears it.
            viewer.Proxy = "proxy.example";
            Assert.Equal("proxy.example", viewer.Proxy);
            viewer.Proxy = "proxy.example:8080";
            Assert.Equal("proxy.example:8080", viewer.Proxy);
            Assert.Throws<ArgumentException>(() => viewer.Proxy = "a:b:c");
            Assert.Equal("proxy.example:8080", viewer.Proxy);
            viewer.Proxy = "";
            Assert.Equal("", viewer.Proxy);
        }

        [Fact]
        public void ProxySetInTheDesignerIsKept()
        {
            // With a DesigntimeLicenseContext the control is built in design-time usage. The
            // finally block restores the runtime context for the other tests.
            var runtime = LicenseManager.CurrentContext;
            LicenseManager.CurrentContext = new DesigntimeLicenseContext();
            try
            {
                using (var designed = new JuGeMuViewer())
                {
                    designed.Proxy = "proxy.example:8080";
                    Assert.Equal("proxy.example:8080", designed.Proxy);
                    designed.Proxy = "proxy.example";
                    Assert.Equal("proxy.example", designed.Proxy);
                }
            }
            finally { LicenseManager.CurrentContext = runtime; }
        }
    }
}

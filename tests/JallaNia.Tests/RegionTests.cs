/*
 * Tests RegionCanvas, which wraps a viewer, and the RegionDefiner frames placed on it. Each frame
 * is a set of panels on the canvas (edge lines and handles). The tests find those panels by their
 * bounds, drag them by raising their mouse handlers, and check both the frame's image region and
 * its display rectangle. They also check how frames behave when the view zooms, turns, pans or
 * loads another file. The first call to Region creates the canvas, so every frame in a test shares
 * one canvas.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaNia.Jpeg2000;
using Xunit;
using static JallaNia.Jpeg2000.JuGeMuViewer;

namespace JallaNia.Tests
{
    /// <summary>RegionCanvas and RegionDefiner: frames over the image, through their public members.</summary>
    public class RegionTests : IDisposable
    {
        static readonly int White = Color.White.ToArgb();
        /// <summary>
        /// In p1.jp2 this is the bottom-right quarter, the only white part of the image.
        /// </summary>
        static readonly Rectangle WhiteQuarter = new Rectangle(100, 50, 100, 50);   // of p1.jp2
        readonly Form host = new Form { ClientSize = new Size(400, 300) };
        readonly JuGeMuViewer viewer = new JuGeMuViewer { Dock = DockStyle.Fill };
        RegionCanvas canvas;

        public RegionTests()
        {
            host.Controls.Add(viewer);
            host.Show();
        }

        public void Dispose() => host.Dispose();

        void Open(string file = "p1.jp2")
        {
            viewer.SizeMode = SizeModeType.FitWindow;
            viewer.FilePath = Ui.Data(Path.Combine("pages", file));
            Ui.Pump(ms: 100);
        }

        RegionDefiner Region(Rectangle region)
        {
            // The canvas is built on first use, after any Open, and is then reused for every
            // further frame in the test.
            if (canvas == null) canvas = new RegionCanvas(viewer);
            return new RegionDefiner(region, canvas);
        }

        int Shown(int x, int y) => Ui.Shown(viewer, x, y);

        /// <summary>The frame stands over the white quarter: white just inside its corners, not just outside.</summary>
        void AssertOverWhiteQuarter(RegionDefiner region)
        {
            var d = region.DisplayRegion;
            Assert.Equal(White, Shown(d.X + 5, d.Y + 5));
            Assert.NotEqual(White, Shown(d.X - 5, d.Y - 5));
            // At high zoom the frame can run past the viewer, so the far-corner checks run only
            // when that corner is visible.
            if (d.Right < viewer.Width && d.Bottom < viewer.Height)
            {
                Assert.Equal(White, Shown(d.Right - 6, d.Bottom - 6));
                Assert.NotEqual(White, Shown(d.Right + 5, d.Bottom + 5));
            }
        }

        Panel[] Panels => canvas.Controls.OfType<Panel>().ToArray();

        Panel PanelAt(Rectangle bounds) => Panels.Single(p => p.Bounds == bounds);

        /// <summary>
        /// Gives the panel a press at (1,1), then a move and a release offset by dx and dy, then a
        /// leave. All coordinates are in panel space.
        /// </summary>
        static void Drag(Control panel, int dx, int dy)
        {
            Ui.Raise(panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Ui.Raise(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 1 + dx, 1 + dy, 0));
            Ui.Raise(panel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1 + dx, 1 + dy, 0));
            Ui.Raise(panel, "OnMouseLeave", EventArgs.Empty);
        }

        void ViewerMouse(int msg, int x, int y, int keys) => Ui.Mouse(viewer, msg, x, y, keys);

        [Fact]
        public void FrameStandsOverItsRegionAtEachZoomAndAngle()
        {
            Open();
            var region = Region(WhiteQuarter);
            // At 200% with the image at y 50, the quarter (100,50) 100 x 50 shows at (200, 50 +
            // 100) with size 200 x 100.
            Assert.Equal(new Rectangle(200, 150, 200, 100), region.DisplayRegion);
            AssertOverWhiteQuarter(region);
            foreach (var angle in new[] { Rotation.Degree90, Rotation.Degree180, Rotation.Degree270 })
            {
                viewer.Angle = angle;
                Ui.Pump(ms: 100);
                AssertOverWhiteQuarter(region);
            }
            viewer.Angle = Rotation.Degree0;
            viewer.ZoomPercent = 300;
            Ui.Pump(ms: 100);
            AssertOverWhiteQuarter(region);
            // At 300% the frame is 100 x 3 = 300 pixels wide.
            Assert.Equal(300, region.DisplayRegion.Width);
        }

        [Fact]
        public void FrameFollowsWhenTheViewIsDragged()
        {
            Open();
            viewer.ZoomPercent = 300;
            var region = Region(WhiteQuarter);
            Ui.Pump(ms: 100);
            var before = region.DisplayRegion;
            viewer.MouseMode = MouseModeType.Drag;
            ViewerMouse(0x201, 200, 150, 1);
            Assert.False(Panels[0].Visible);                            // hidden while the button is down
            ViewerMouse(0x200, 170, 150, 1);
            ViewerMouse(0x200, 140, 150, 1);
            ViewerMouse(0x202, 140, 150, 0);
            Assert.True(Panels.All(p => p.Visible));
            // The view is dragged 60 screen pixels left at 300%, so the frame moves about 60
            // pixels left while its image Region stays the same.
            Assert.InRange(region.DisplayRegion.X, before.X - 64, before.X - 56);   // within a pixel at 300%
            Assert.Equal(before.Y, region.DisplayRegion.Y);
            AssertOverWhiteQuarter(region);
            Assert.Equal(WhiteQuarter, region.Region);
        }

        [Fact]
        public void DraggingTheFrameMovesOrResizesTheRegion()
        {
            Open();
            var region = Region(new Rectangle(20, 10, 40, 20));     // shown at 40,70 80x40, zoom 2
            int changed = 0, clicked = 0;
            region.RegionChanged += (s, e) => changed++;
            region.Clicked += (s, e) => clicked++;
            // A 20 x 10 screen move at zoom 2 moves the region by 10 x 5 image pixels. The same
            // drag counts as one RegionChanged and one Clicked.
            Drag(PanelAt(new Rectangle(40, 70, 80, 5)), 20, 10);      // the top line moves it
            Assert.Equal(new Rectangle(30, 15, 40, 20), region.Region);
            Assert.Equal(1, changed);
            Assert.Equal(1, clicked);
            // The frame now shows at (60,80) 80 x 40, so its bottom-right handle starts at
            // (140,120). A move of +20, -10 adds 10 to the width and removes 5 from the height.
            Drag(PanelAt(new Rectangle(140, 120, 5, 5)), 20, -10);    // the bottom right handle resizes it
            Assert.Equal(new Rectangle(30, 15, 50, 15), region.Region);
            // The frame shows at (60,80) 100 x 30, so the left handle is at (55,95). A 30-pixel
            // move shifts the left edge 15 image pixels and narrows the region to 35.
            Drag(PanelAt(new Rectangle(55, 95, 5, 5)), 30, 0);        // the left handle
            Assert.Equal(new Rectangle(45, 15, 35, 15), region.Region);
            Assert.Equal(3, changed);
            // The left edge would move to 95, past the right edge at 80. The region then spans 80
            // to 95, width 15.
            Drag(PanelAt(new Rectangle(85, 95, 5, 5)), 100, 0);       // the left handle past the right edge
            Assert.Equal(new Rectangle(80, 15, 15, 15), region.Region);
            // The frame shows at (160,80) 30 x 30, so its top handle is at (175,75). Moving it 25
            // image pixels down takes the top to 40, past the bottom at 30, giving y 30 and height
            // 10.
            Drag(PanelAt(new Rectangle(175, 75, 5, 5)), 0, 50);       // the top handle past the bottom edge
            Assert.Equal(new Rectangle(80, 30, 15, 10), region.Region);
        }

        [Fact]
        public void FrameLooksAndOrderFollowItsSettings()
        {
            Open();
            var a = Region(new Rectangle(20, 10, 40, 20));
            var b = Region(new Rectangle(30, 20, 40, 20));
            Assert.Equal(new[] { a, b }, canvas.RegionDefiner);
            a.Color = Color.Blue;
            a.LineWidth = 3;
            a.HandleSize = 7;
            var top = PanelAt(new Rectangle(40, 70, 80, 3));
            Assert.Equal(Color.Blue, top.BackColor);
            PanelAt(new Rectangle(33, 63, 7, 7));
            a.Enabled = false;
            Assert.False(top.Enabled);
            a.Visible = false;
            Assert.False(top.Visible);
            a.Visible = true;
            // Each frame is identified by its top line: a's is 3 high after the change, while b's
            // keeps the 5 default at (60,90).
            Func<RegionDefiner, int> index = r => canvas.Controls.GetChildIndex(PanelAt(r == a ? new Rectangle(40, 70, 80, 3) : new Rectangle(60, 90, 80, 5)));
            a.SendToBack();
            // A higher child index lies further back, so a now sits behind b. The viewer stays at
            // the last index, behind every frame.
            Assert.True(index(a) > index(b));
            Assert.Equal(canvas.Controls.Count - 1, canvas.Controls.GetChildIndex(viewer));
            a.BringToFront();
            Assert.True(index(a) < index(b));
            // A zero width or a negative height is refused with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Region(new Rectangle(0, 0, 0, 10)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Region(new Rectangle(0, 0, 10, -1)));
        }

        [Fact]
        public void CanvasClearsItsFramesOnANewFileAndOnClearRegion()
        {
            Open();
            Region(new Rectangle(20, 10, 40, 20));
            Region(new Rectangle(30, 20, 40, 20));
            // Two frames give 24 panels, 12 for each frame.
            Assert.Equal(24, Panels.Length);
            // Loading another file drops every frame and its panels.
            Open("p2.jp2");
            Assert.Empty(canvas.RegionDefiner);
            Assert.Empty(Panels);
            Region(new Rectangle(20, 10, 40, 20));
            canvas.ClearRegion();
            Assert.Empty(canvas.RegionDefiner);
            Assert.Empty(Panels);
        }

        [Fact]
        public void AViewerAssignedToACanvasReplacesItsOwn()
        {
            // A canvas made without a viewer creates its own. Assigning another viewer removes
            // that one from the canvas's controls.
            canvas = new RegionCanvas();
            var own = canvas.Viewer;
            canvas.Viewer = viewer;
            Open();
            Region(WhiteQuarter);
            Assert.DoesNotContain(own, canvas.Controls.Cast<Control>());
            // A press on the replaced viewer must no longer hide the frames.
            Ui.Mouse(own, 0x201, 100, 100, 1);
            Assert.True(Panels.All(p => p.Visible));                   // the old viewer no longer hides the frames
        }

        [Fact]
        public void ClickOnAViewerWrappedWhileShowingAnImageShowsTheFramesAgain()
        {
            Open();
            var region = Region(WhiteQuarter);
            // The image is loaded before the canvas wraps the viewer. Pressing there must still
            // hide the frames, and releasing must show them again.
            ViewerMouse(0x201, 100, 100, 1);
            Assert.False(Panels[0].Visible);
            ViewerMouse(0x202, 100, 100, 0);
            Assert.True(Panels.All(p => p.Visible));
        }
    }
}

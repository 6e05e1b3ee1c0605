/*
 * Wraps a JuGeMuViewer in a panel and keeps the RegionDefiner overlays in step with what the
 * viewer shows. The canvas caches the viewer's source rectangle, image offset, zoom factor and
 * rotation. Viewer events refresh that cache and pass it to each region's RegionRedraw. A mouse
 * press hides every region and the release shows them again. Adding or redrawing regions sends the
 * viewer to the back, and a file change disposes the listed regions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaNia.Jpeg2000
{
    public class RegionSelectedEventArgs : EventArgs
    {
        public Rectangle SelectedRegion;
        public Rectangle SelectedSrcRegion;
    }

    public class RegionCanvas : Panel
    {
        private JuGeMuViewer _viewer;
        private Size _imageSize;
        private Rectangle _viewRegion;
        private Point _margin;
        /// <summary>
        /// Zoom as a factor: a ZoomPercent of 150 is stored as 1.5.
        /// </summary>
        private float _zoom;
        private JuGeMuViewer.Rotation _rotate;
        private IContainer components;

        public List<RegionDefiner> RegionDefiner { 
            get { return _displayRegions; }
            // Disposes each region in the current list before the new list takes its place.
            set { ClearRegion(); _displayRegions = value; }
        }

        public JuGeMuViewer Viewer
        {
            get { return _viewer; }
            set 
            { 
                // The viewer that is replaced, such as the one the default constructor made, is
                // let go with its handlers.
                if (_viewer != null)
                {
                    RemoveViewerEventHandler();
                    this.Controls.Remove(_viewer);
                }
                _viewer = value;
                // Removing before adding keeps repeated calls to this setter from stacking the
                // LayoutChanged handler.
                this.Layout -= new LayoutEventHandler(LayoutChanged);
                this.Layout += new LayoutEventHandler(LayoutChanged);
                // The canvas takes over the viewer's bounds so it occupies the viewer's former
                // place.
                this.Left = _viewer.Left;
                this.Top = _viewer.Top;
                this.Width = _viewer.Width;
                this.Height = _viewer.Height;
                _imageSize = _viewer.ImageSize;
                _viewRegion = _viewer.SrcRect;
                _margin = _viewer.ImageRect.Location;
                _zoom = _viewer.ZoomPercent / 100f;
                _rotate = _viewer.Angle;
                // The parent must be read before the viewer is reparented, since that assignment
                // changes _viewer.Parent. The canvas then sits between the old parent and the
                // viewer.
                var parent = _viewer.Parent;
                this.Parent = parent;
                _viewer.Parent = this;
                // The canvas inherits the viewer's anchor and dock, and the viewer then fills the
                // canvas.
                this.Anchor = _viewer.Anchor;
                this.Dock = _viewer.Dock;
                _viewer.Dock = DockStyle.Fill;
                SetViewerEventHandler();
            }
        }

        private List<RegionDefiner> _displayRegions = new List<RegionDefiner>();
        
        internal void AddDisplayRegion(RegionDefiner region)
        {
            _displayRegions.Add(region);
            // Sending the viewer to the back keeps it behind the other children of the canvas.
            _viewer.SendToBack();
        }
        
        internal void RemoveDisplayRegion(RegionDefiner region)
        {
            _displayRegions.Remove(region);
        }
        
        public RegionCanvas()
        {
            InitializeComponent();
            _viewer = new JuGeMuViewer();
            _viewer.Width = this.Width;
            _viewer.Height = this.Height;
            _viewer.Parent = this;
            _viewer.Dock = DockStyle.Fill;
            SetViewerEventHandler();
            this.Layout += new LayoutEventHandler(LayoutChanged);
        }

        public RegionCanvas(JuGeMuViewer viewer)
        {
            InitializeComponent();
            Viewer = viewer;
            this.Layout += new LayoutEventHandler(LayoutChanged);
        }

        private void SetViewerEventHandler()
        {
            _viewer.FileChanged += FileChanged;
            _viewer.ImageLoaded += ImageLoaded;
            _viewer.ImageUpdating += ImageUploading;
            _viewer.MouseDown += Viewer_MouseDown;
            _viewer.MouseUp += Viewer_MouseUp;
        }

        private void RemoveViewerEventHandler()
        {
            _viewer.FileChanged -= FileChanged;
            _viewer.ImageLoaded -= ImageLoaded;
            _viewer.ImageUpdating -= ImageUploading;
            _viewer.MouseDown -= Viewer_MouseDown;
            _viewer.MouseUp -= Viewer_MouseUp;
        }

        public void ClearRegion()
        {
            // Counting down from the count taken at the start visits each index once, even if
            // disposing a region shortens the list from its end.
            var t = _displayRegions.Count;
            while (t > 0)
                _displayRegions[--t].Dispose();
        }
        #region JallaNia function overrides
        private void FileChanged(object sender, EventArgs e)
        {
            ClearRegion();
        }
        #endregion

        #region Mouse function overrides
        private void Viewer_MouseDown(object sender, MouseEventArgs e)
        {
            // Regions stay hidden while the button is held. The canvas then raises its own
            // MouseDown with the same arguments.
            foreach (var g in _displayRegions)
                g.NeedHide = true;
            this.OnMouseDown(e);
        }

        private void Viewer_MouseUp(object sender, MouseEventArgs e)
        {
            // True only when the source rectangle, offset and angle all still match the cache, as
            // for a click without a pan or rotation. Only then are regions redrawn here; otherwise
            // they are just unhidden.
            var unmoved = _viewRegion.Equals(_viewer.SrcRect);
            unmoved &= _margin.Equals(_viewer.ImageRect.Location);
            unmoved &= _rotate.Equals(_viewer.Angle);

            foreach (var g in _displayRegions)
            {
                g.NeedHide = false;
                if(unmoved)
                    g.RegionRedraw(_viewRegion, _margin, _zoom, _rotate);
            }
            _viewer.SendToBack();
            this.OnMouseUp(e);
        }
        #endregion

        #region Viewer Events overrides

        /// <summary>
        /// Refreshes the whole cache, including the image size, and redraws every region after a
        /// load.
        /// </summary>
        private void ImageLoaded(object sender, EventArgs e)
        {
            _imageSize = _viewer.ImageSize;
            _viewRegion = _viewer.SrcRect;
            _zoom = _viewer.ZoomPercent/100f;
            _margin = _viewer.ImageRect.Location;
            _rotate = _viewer.Angle;
            foreach (var g in _displayRegions)
                g.RegionRedraw(_viewRegion, _margin, _zoom, _rotate);
        }

        private void ImageUploading(object sender, EventArgs e)
        {
            // Returns early when the source rectangle, offset and angle are unchanged. Zoom is not
            // compared, and the image size is not refreshed on this path.
            if (_viewRegion.Equals(_viewer.SrcRect))
            {
                if (_margin.Equals(_viewer.ImageRect.Location) && _rotate.Equals(_viewer.Angle))
                    return;
            }

            _viewRegion = _viewer.SrcRect;
            _margin = _viewer.ImageRect.Location;
            _zoom = _viewer.ZoomPercent / 100f;
            _rotate = _viewer.Angle;
            foreach (var g in _displayRegions)
                g.RegionRedraw(_viewRegion, _margin, _zoom, _rotate);
            _viewer.SendToBack();
        }

        #endregion

        private void LayoutChanged(object sender, EventArgs e)
        {
            // Update repaints areas of the viewer that are already invalidated, so it follows the
            // new layout at once.
            _viewer.Update();
        }

        internal void KeepViewerOnBackGround()
        {
            _viewer.SendToBack();
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}

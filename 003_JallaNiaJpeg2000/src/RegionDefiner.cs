/*
 * Lets a user mark a rectangle on a zoomed, rotated image view and keeps it matched to the image.
 * RegionDefiner holds the rectangle in unrotated image pixels. From the viewer's source rectangle,
 * image offset, zoom and angle, it works out where the border goes on a RegionCanvas. The nested
 * Frame draws that border as twelve WinForms panels, four lines and eight handles, and turns mouse
 * drags on them into a new display rectangle. After each drag step Frame raises RegionChanged, and
 * RegionDefiner maps the display rectangle back into image pixels before raising its own
 * RegionChanged. The stored view values change only in RegionRedraw, so the border follows pans,
 * zooms and rotations only when that is called.
 */
using System;
using System.Drawing;
using static JallaNia.Jpeg2000.JuGeMuViewer;

namespace JallaNia.Jpeg2000
{
	/// <summary>
	/// 領域を設定するコントロールを作成します。
	/// 通常、境界線を表示するコントロールを作成します。
	/// </summary>
	public class RegionDefiner
	{
		/// <summary>
		/// Rectangle in unrotated image pixels. GetFrameRegion projects it onto the canvas, and
		/// FrameChanged rewrites it after each drag step.
		/// </summary>
		private Rectangle _region;				// 本来の位置とサイズ
		private Frame _frame;					// 標示用

		private Size _imageSize;				// 出力画像（回転する前）のサイズ
		/// <summary>
		/// These view values are copied in the constructor and replaced only by RegionRedraw.
		/// GetFrameRegion and FrameChanged both read them, so a drag is mapped back against the
		/// view the border was last drawn for.
		/// </summary>
		private Rectangle _viewRegion;			// 表示領域
		private Point _margin;					// 表示画像と実画像の開始位置の差
		/// <summary>
		/// Scale factor, not percent: the constructor divides ZoomPercent by 100, so 150 percent is
		/// stored as 1.5.
		/// </summary>
		private float _zoom;					// ズーム値（１で100％）
		private Rotation _rotate;				// 回転角度

		#region プロパティ

		/// <summary>
		/// 領域を取得します。
		/// </summary>
		public Rectangle Region
		{
			get { return _region; }
		}

		/// <summary>
		/// 表示領域を取得/設定します。
		/// </summary>
		public Rectangle DisplayRegion
		{
			// In canvas pixels, unlike Region, which is in image pixels.
			get { return _frame.DrawingRegion; }
		}

		/// <summary>
		/// 所属するコントロールを取得/設定します。
		/// </summary>
		public RegionCanvas Canvas
		{
			get { return _frame.Canvas; }
			// Setting null reparents all twelve panels to null through Frame.Canvas, which takes
			// the border off the canvas without disposing it. A new canvas receives the panels,
			// but the view values copied from the first canvas stay until RegionRedraw runs.
			set
			{
				if (_frame.Canvas != null)	_frame.Canvas.RemoveDisplayRegion(this);
				_frame.Canvas = value;
				if (value != null)	value.AddDisplayRegion(this);
			}
		}

		/// <summary>
		/// 境界線の色を取得/設定します。
		/// </summary>
		public Color Color
		{
			get { return _frame.Color; }
			set { _frame.Color = value; }
		}

		/// <summary>
		/// 境界線の太さを取得/設定します。
		/// </summary>
		public uint LineWidth
		{
			get { return (uint)_frame.LineWidth; }
			// Each set goes through Frame, which lays the panels out again at once.
			set { _frame.LineWidth = (int)value; }
		}

		/// <summary>
		/// ハンドラの大きさを取得/設定します。
		/// </summary>
		public uint HandleSize
		{
			get { return (uint)_frame.HandleSize; }
			set { _frame.HandleSize = (int)value; }
		}

		/// <summary>
		/// 有効かどうかを取得/設定します。
		/// </summary>
		public bool Enabled
		{
			get { return _frame.Enabled; }
			set { _frame.Enabled = value; }
		}

		/// <summary>
		/// 表示するかどうかを取得/設定します。
		/// </summary>
		public bool Visible
		{
			get { return _frame.Visible; }
			set { _frame.Visible = value; }
		}

		/// <summary>
		/// 表示領域からはずれたので一時的に表示をなくす場合はtrueになります。
		/// </summary>
		internal bool NeedHide
		{
			// Forwarded to Frame, where true hides the panels at once and false takes effect only
			// at the next layout pass.
			get { return _frame.NeedHide; }
			set { _frame.NeedHide = value; }
		}
		#endregion

		/// <summary>
		/// 表示領域の枠をクリックしたときに発生します。
		/// </summary>
		public EventHandler Clicked = delegate { };
		
		/// <summary>
		/// 表示領域のサイズが変更されたときに発生します。
		/// </summary>
		public event EventHandler RegionChanged = delegate { };

		/// <summary>
		/// RegionDefinerクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="region">枠のサイズ</param>
		/// <param name="canvas">親となるRegionCanvasクラスのインスタンス</param>
		public RegionDefiner(Rectangle region, RegionCanvas canvas, 
			Color lineColor = default(Color), uint lineWidth = 5, uint handleSize = 5)
		{
			// Zero or negative width or height throws before any panel is created, so a failed
			// construction leaves nothing on the canvas.
			if (region.Width <= 0 || region.Height <= 0)	throw new ArgumentOutOfRangeException("region");
			// Color.Empty, the default, stands for a colour that was not given and becomes red, so
			// an explicit Color.Empty cannot be chosen.
			if (lineColor == default(Color))	lineColor = Color.Red;

			_region = region;

			// A null canvas fails here with a NullReferenceException. The view state has to be
			// copied before GetFrameRegion runs, because that method reads only these fields.
			_imageSize = canvas.Viewer.ImageSize;
			_viewRegion = canvas.Viewer.SrcRect;
			_margin = canvas.Viewer.ImageRect.Location;
			_zoom = canvas.Viewer.ZoomPercent / 100.0f;
			_rotate = canvas.Viewer.Angle;

			Rectangle frameRegion = GetFrameRegion();

			// Frame parents its panels to the canvas and lays them out in its own constructor.
			_frame = new Frame(frameRegion, canvas, lineColor, (int)lineWidth, (int)handleSize);
			// Canvas registration happens here as well as in the Canvas setter, which first
			// takes the instance off the canvas it leaves.
			canvas.AddDisplayRegion(this);

			// 領域がクリックされたときと変更されたときのイベントハンドラを設定します。
			_frame.Clicked += new EventHandler(FrameClicked);
			// Subscribed last, so nothing raised during construction reaches these handlers.
			// FrameChanged is what turns a drag into a new Region.
			_frame.RegionChanged += new EventHandler(FrameChanged);
		}

		/// <summary>
		/// Detaches from the canvas and disposes the panels owned by Frame. Calling this twice is
		/// harmless because Canvas is null after the first call.
		/// </summary>
		public void Dispose()
		{
			if (_frame.Canvas != null)
			{
				_frame.Canvas.RemoveDisplayRegion(this);
				_frame.Canvas = null;
			}
			// The panels are disposed even when no canvas was set.
			_frame.Dispose();
		}
		
		/// <summary>
		/// 映像を描画するときの再描画時に呼び出されるメソッド
		/// </summary>
		/// <param name="viewRegion"></param>
		/// <param name="margin"></param>
		/// <param name="zoom"></param>
		/// <param name="rotate"></param>
		internal void RegionRedraw(Rectangle viewRegion, Point margin, float zoom, Rotation rotate)
		{
			// All four view values are replaced before GetFrameRegion runs, and any later drag is
			// read back against these same values.
			_viewRegion = viewRegion;
			_margin = margin;
			_zoom = zoom;
			_rotate = rotate;

			Rectangle frameRegion = GetFrameRegion();
			
			// 領域を再描画する
			_frame.DrawingRegion = frameRegion;
		}

		/// <summary>
		/// _regionはオリジナル（回転前）の画像に対する領域ですので、
		/// 表示領域用に変更する。使用する変数とそのデータは次のとおり
		/// public	imageSize	出力画像（回転する前）のサイズ
		/// public	viewRegion	表示領域
		/// public	margin		表示画像と実画像の開始位置の差
		/// public	zoom		ズーム値（１で100％）
		/// public	rotate		回転角度
		/// </summary>
		/// <returns></returns>
		private Rectangle GetFrameRegion()
		{
			// Scales the size, measures the offset from the view edge that the angle puts at the
			// top-left, then scales that offset and adds the margin. For 0 degrees, _region
			// (100,50,40,20), view origin (80,30), zoom 2 and margin (10,5) give a size of 80x40,
			// an offset of (20,20) and a result of (50,45,80,40). Adding 0.5 before each int cast
			// rounds halves up for non-negative values.
			int w, h, tmp, x = 0, y = 0;
			Rectangle region = new Rectangle();

			w = (int)(_region.Width * _zoom + 0.5);					// 表示サイズの画像に対する領域の幅
			h = (int)(_region.Height * _zoom + 0.5);				// 表示サイズの画像に対する領域の高さ

			// An angle outside these four cases leaves x and y at 0, which puts the border at the
			// margin.
			switch (_rotate)										// 回転を除いた表示領域のＸ位置とＹ位置
			{
				case Rotation.Degree0:								// すなわち画像の左上座標からの座標
					x = _region.X - _viewRegion.X;
					y = _region.Y - _viewRegion.Y;
					break;
				case Rotation.Degree90:
					// Quarter turn: the distance from the region's bottom to the view's bottom
					// becomes display x, and the distance from the view's left becomes display y.
					// With view (0,0,200,100), region (10,20,30,40) and zoom 1, x = 100 - 60 = 40
					// and y = 10, and the swapped size is 40x30.
					x = -(_region.Y + _region.Height) + (_viewRegion.Y + _viewRegion.Height);
					y = _region.X - _viewRegion.X;
					tmp = w; w = h; h = tmp;

					break;
				case Rotation.Degree180:
					// Half turn: offsets run from the region's right and bottom edges to the
					// view's right and bottom edges, and the size keeps its orientation.
					x = _viewRegion.X + _viewRegion.Width - _region.X - _region.Width;
					y = _viewRegion.Y + _viewRegion.Height - _region.Y - _region.Height;
					break;
				case Rotation.Degree270:
					// Three-quarter turn: display x is the distance from the view's top, and
					// display y the distance from the region's right edge to the view's right
					// edge.
					x = -_viewRegion.Y + _region.Y;
					y = _viewRegion.X + _viewRegion.Width - _region.X - _region.Width;
					tmp = w; w = h; h = tmp;
					break;
			}
			// Width and height were already scaled above, so only the offset is scaled here. The
			// margin is in canvas pixels and is added unscaled.
			region.X = (int)(x * _zoom + 0.5) + _margin.X;			// 回転も考慮した領域のＸ位置
			region.Y = (int)(y * _zoom + 0.5) + _margin.Y;			// 回転も考慮した領域のＹ位置
			region.Width = w;										// 回転も考慮した領域のサイズ
			region.Height = h;
			return region;
		}
		/// <summary>
		/// コントロールの前に領域を持ってきます。
		/// </summary>
		public void BringToFront()
		{
			_frame.BringToFront();
		}

		/// <summary>
		/// コントロールの後ろに領域を送ります。
		/// </summary>
		public void SendToBack()
		{
			_frame.SendToBack();
		}

		/// <summary>
		/// 領域の中をクリックしたときに呼び出されます。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrameClicked(object sender, EventArgs e)
		{
			OnClicked();
		}

		/// <summary>
		/// 領域のサイズや位置が変更されたときに呼び出されます。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrameChanged(object sender, EventArgs e)
		{
			// Inverse of GetFrameRegion. Width and height are unscaled first in display
			// orientation and swapped below for quarter turns, where a display width spans image
			// rows. Continuing the 90-degree example, a frame at (40,10,40,30) gives X = 10, Y =
			// 100 - 80 = 20 and, after the swap, 30x40, the region it came from.
			_region.Width = (int)(_frame.DrawingRegion.Width / _zoom + 0.5);		// 枠に対応したオリジナルの画像の枠のサイズ
			_region.Height = (int)(_frame.DrawingRegion.Height / _zoom + 0.5);

			int tmp = 0;
			switch (_rotate)
			{
				case Rotation.Degree0:
					// No rotation: the display offset minus the margin, unscaled, plus the view
					// origin.
					_region.X = _viewRegion.X + (int)((_frame.DrawingRegion.X - _margin.X) / _zoom + 0.5);		// オリジナルの画像の枠のＸ位置
					_region.Y = _viewRegion.Y + (int)((_frame.DrawingRegion.Y - _margin.Y) / _zoom + 0.5);		// オリジナルの画像の枠のＹ位置
					break;
				case Rotation.Degree90:
					_region.X = _viewRegion.X + (int)((_frame.DrawingRegion.Y - _margin.Y) / _zoom + 0.5);
					// Under a quarter turn the image's top is drawn at the frame's right edge, so
					// Y is measured back from the view's bottom using that edge.
					_region.Y = _viewRegion.Y + _viewRegion.Height - (int)((_frame.DrawingRegion.X + _frame.DrawingRegion.Width - _margin.X) / _zoom + 0.5);
					tmp = _region.Width;
					_region.Width = _region.Height;
					_region.Height = tmp;

					break;
				case Rotation.Degree180:
					// Under a half turn the frame's right and bottom edges carry the image's left
					// and top, so both are measured back from the view's far edges.
					_region.X = _viewRegion.X + _viewRegion.Width - (int)((_frame.DrawingRegion.X + _frame.DrawingRegion.Width - _margin.X) / _zoom + 0.5);
					_region.Y = _viewRegion.Y + _viewRegion.Height - (int)((_frame.DrawingRegion.Y + _frame.DrawingRegion.Height - _margin.Y) / _zoom + 0.5);
					break;
				case Rotation.Degree270:
					// Under a three-quarter turn the frame's bottom edge carries the image's left
					// and its left edge carries the image's top.
					_region.X = _viewRegion.X + _viewRegion.Width - (int)((_frame.DrawingRegion.Y + _frame.DrawingRegion.Height - _margin.Y) / _zoom + 0.5);
					_region.Y = _viewRegion.Y + (int)((_frame.DrawingRegion.X - _margin.X) / _zoom + 0.5);
					tmp = _region.Width;
					_region.Width = _region.Height;
					_region.Height = tmp;

					break;
			}
			// Raised only after _region is fully updated, so handlers reading Region see the new
			// value.
			OnRegionChanged();
		}

		/// <summary>
		/// Clickedイベントを発生させます。
		/// </summary>
		protected virtual void OnClicked()
		{
			// Clicked starts with an empty delegate, so raising it needs no null check.
			Clicked(this, EventArgs.Empty);
		}

		/// <summary>
		/// RegionChangedイベントを発生させます。
		/// </summary>
		protected virtual void OnRegionChanged()
		{
			RegionChanged(this, EventArgs.Empty);
		}

		#region Frame クラス

		/// <summary>
		/// 領域の表示を行うクラス
		/// </summary>
		private class Frame
		{
			/// <summary>
			/// Same order as _listComponents and the rectangle array in DrawRegion.
			/// </summary>
			private enum Part
			{
				LineTop,
				LineLeft,
				LineRight,
				LineBottom,
				HandleLeftTop,
				HandleTop,
				HandleRightTop,
				HandleLeft,
				HandleRight,
				HandleLeftBottom,
				HandleBottom,
				HandleRightBottom,
			}

			/// <summary>
			/// Edge modes are bit flags so that corner modes combine them and DrawRegion can test
			/// for the dragged edges with a mask. Body is kept apart from the edge bits.
			/// </summary>
			private enum DragMode
			{
				None,
				Left	= 0x1,
				Right	= 0x2,
				Top		= 0x4,
				Bottom	= 0x8,
				LeftTop = Left|Top,
				LeftBottom = Left|Bottom,
				RightTop = Right|Top,
				RightBottom = Right|Bottom,
				All		= Left|Right|Top|Bottom,
				Body	= 0x10,
			}
			/// <summary>
			/// Loop bound for _listComponents and for the rectangle array in DrawRegion. Both hold
			/// exactly this many entries in the same order and are matched by index.
			/// </summary>
			private const int _Components = 12;
			private System.Windows.Forms.Panel[] _listComponents;

			private RegionCanvas _canvas;				// 親となるRegionCanvasクラスのインスタンス
			private Rectangle _drawingRegion;			// 領域の大きさ
			private Color _color;						// 枠と３角の色
			private int _lineWidth;						// 枠の太さ
			private int _handleSize;					// ３角の大きさ
			private bool _enabled;						// 有効かどうか、無効では描画しない
			private bool _visible;						// 見えているかどうか、描画しても見えない
			/// <summary>
			/// While true, DrawRegion skips layout and SetVisible hides every panel, whatever
			/// _visible says.
			/// </summary>
			private bool _needHide;						// 表示領域から外したので、隠すとき

			private System.Windows.Forms.Panel _lineTop = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _lineLeft = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _lineRight = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _lineBottom = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleLeftTop = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleTop = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleRightTop = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleLeft = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleRight = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleLeftBottom = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleBottom = new System.Windows.Forms.Panel();
			private System.Windows.Forms.Panel _handleRightBottom = new System.Windows.Forms.Panel();
			/// <summary>
			/// _dragMode is picked from the panel under the pointer and kept while _move is true.
			/// _oldMousePos is the press point in that panel's own coordinates.
			/// </summary>
			private DragMode _dragMode;					// ドラッグの動き
			private Point _oldMousePos;					// 前回のマウス位置
			private bool _move;							// マウスキャプチャをしているかどうか

			#region プロパティ

			/// <summary>
			/// 所属するコントロールを取得/設定します。
			/// </summary>
			public RegionCanvas Canvas
			{
				get { return _canvas; }
				set
				{
					// Reparenting moves every panel onto the new canvas; null takes them off any
					// canvas.
					_canvas = value;
					SetCanvas();
				}
			}

			/// <summary>
			/// 領域を取得/設定します。
			/// </summary>
			public Rectangle DrawingRegion
			{
				get { return _drawingRegion; }
				set
				{
					// Stored even while NeedHide is set, though DrawRegion then leaves the panels
					// where they were.
					_drawingRegion = value;
					DrawRegion();
				}
			}

			/// <summary>
			/// 領域と３角の色を取得/設定します。
			/// </summary>
			public Color Color
			{
				get { return _color; }
				set
				{
					_color = value;
					SetColor();
				}
			}

			/// <summary>
			/// 境界線の太さを取得/設定します。
			/// </summary>
			public int LineWidth
			{
				get { return _lineWidth; }
				set
				{
					_lineWidth = value;
					DrawRegion();
				}
			}

			/// <summary>
			/// ハンドラの大きさを取得/設定します。
			/// </summary>
			public int HandleSize
			{
				get { return _handleSize; }
				set
				{
					_handleSize = value;
					DrawRegion();
				}
			}

			/// <summary>
			/// 有効かどうかを取得/設定します。
			/// </summary>
			public bool Enabled
			{
				get { return _enabled; }
				set
				{
					_enabled = value;
					SetEnabled();
				}
			}

			/// <summary>
			/// 表示するかどうかを取得/設定します。
			/// </summary>
			public bool Visible
			{
				get { return _visible; }
				set
				{
					_visible = value;
					SetVisible();
				}
			}

			/// <summary>
			/// 表示領域からはずれたので、隠すかどうかを取得/設定します。
			/// </summary>
			public bool NeedHide
			{
				get { return _needHide; }
				set
				{
					// Only true acts at once. Clearing the flag leaves the panels hidden until the
					// next DrawRegion call, made by setting DrawingRegion, LineWidth or
					// HandleSize.
					_needHide = value;
					if (_needHide)
					{
						SetVisible();
					}
				}
			}

			#endregion


			public Frame(Rectangle region, RegionCanvas parent, Color color, int lineWidth, int handleSize)
			{
				#region メンバ初期化
				// The order must match DrawRegion's rectangle array, which is applied by index.
				_listComponents = new System.Windows.Forms.Panel[]
				{
					_lineTop, _lineLeft, _lineRight, _lineBottom,
					_handleLeftTop, _handleTop, _handleRightTop,
					_handleLeft, _handleRight, _handleLeftBottom,
					_handleBottom, _handleRightBottom,
				};

				for (int i = 0; i < _Components; i++)
				{
					// Every panel, line or handle, gets the same handlers; ChangeCursor tells them
					// apart by sender.
					SetEventHandler(_listComponents[i]);
					_listComponents[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
				}
				_canvas = parent;
				_drawingRegion = region;
				_color = color;
				_lineWidth = lineWidth;
				_handleSize = handleSize;
				_enabled = true;
				_visible = true;
				#endregion

				// Each of these reads the fields set above, so they run last.
				SetCanvas();
				DrawRegion();
				SetColor();
			}

			public void Dispose()
			{
				foreach (System.Windows.Forms.Panel panel in _listComponents)
				{
					panel.Dispose();
				}
			}
			
			private void SetEventHandler(System.Windows.Forms.Panel panel)
			{
				panel.MouseDown	+= new System.Windows.Forms.MouseEventHandler(Frame_MouseDown);
				panel.MouseMove	+= new System.Windows.Forms.MouseEventHandler(Frame_MouseMove);
				panel.MouseUp	+= new System.Windows.Forms.MouseEventHandler(Frame_MouseUp);
				panel.MouseHover += new EventHandler(Frame_MouseHover);
				panel.MouseLeave += new EventHandler(Frame_MouseLeave);
				panel.MouseCaptureChanged += new EventHandler(Frame_MouseCaptureChanged);
			}

			public void BringToFront()
			{
				// Each panel is raised in turn, which brings the whole border in front of the
				// other controls on the canvas.
				for (int i = 0; i < _Components; i++)
				{
					_listComponents[i].BringToFront();
				}
			}
			public void SendToBack()
			{
				for (int i = 0; i < _Components; i++)
				{
					_listComponents[i].SendToBack();
				}

				// 表示イメージが表Panelにあるときに領域が背後に回らないようにする
				_canvas.KeepViewerOnBackGround();
			}

			private void SetCanvas()
			{
				_lineTop.Parent = _lineLeft.Parent = _lineRight.Parent = _lineBottom.Parent =
				_handleLeftTop.Parent = _handleTop.Parent = _handleRightTop.Parent =
				_handleLeft.Parent = _handleRight.Parent =
				_handleLeftBottom.Parent = _handleBottom.Parent = _handleRightBottom.Parent = _canvas;
			}

			/// <summary>
			/// 領域の幅と高さが逆になっていたら正常な値に修正します。
			/// </summary>
			private void DrawRegion()
			{
				// Hidden frames are not laid out, and the sign correction below is skipped too, so
				// a negative size set meanwhile is kept until the next pass.
				if (_needHide)
				{
					return;
				}

				// 幅か高さの符号が反対になっている場合は補正する。
				if (_drawingRegion.Width < 0)
				{
					// A drag past the opposite edge leaves a negative size. Dragging the left edge
					// of X=100, W=20 right by 30 gives X=130, W=-10; the Left bit then moves X
					// back to 120, so the frame spans 120 to 130 with its far edge where the right
					// edge was. Body shares no bit with the mask, so a moved frame only has its
					// sign flipped.
					_drawingRegion.Width = Math.Abs(_drawingRegion.Width);
					if ((_dragMode & (DragMode.Left | DragMode.Right)) != 0)
					{
						_drawingRegion.X -= _drawingRegion.Width;
					}
				}
				if (_drawingRegion.Height < 0)
				{
					_drawingRegion.Height = Math.Abs(_drawingRegion.Height);
					if ((_dragMode & (DragMode.Top | DragMode.Bottom)) != 0)
					{
						_drawingRegion.Y -= _drawingRegion.Height;
					}
				}

				
				// 線
				Rectangle regionLeft = _drawingRegion;
				Rectangle regionTop = regionLeft;
				Rectangle regionRight = regionLeft;
				Rectangle regionBottom = regionLeft;
				// Top and bottom run the full width, and left and right fit between them. For
				// (10,10,100,50) and line width 5: top (10,10,100,5), bottom (10,55,100,5), left
				// (10,15,5,40), right (105,15,5,40).
				regionBottom.Y += _drawingRegion.Height - _lineWidth;
				regionLeft.Y = regionRight.Y = regionRight.Y + _lineWidth;
				regionRight.X += (_drawingRegion.Width - _lineWidth);

				regionTop.Size = regionBottom.Size = new Size(_drawingRegion.Width, _lineWidth);
				regionLeft.Size = regionRight.Size = new Size(_lineWidth, _drawingRegion.Height - (_lineWidth << 1));

				// ハンドル
				Rectangle handleLeftTop = new Rectangle(_drawingRegion.X - _handleSize, _drawingRegion.Y - _handleSize, _handleSize, _handleSize);
				// Every handle starts as the top-left one, a square just outside the corner, and
				// then only the coordinates that differ are changed.
				Rectangle handleTop = handleLeftTop;
				Rectangle handleRightTop = handleLeftTop;
				Rectangle handleLeft = handleLeftTop;
				Rectangle handleRight = handleLeftTop;
				Rectangle handleLeftBottom = handleLeftTop;
				Rectangle handleBottom = handleLeftTop;
				Rectangle handleRightBottom = handleLeftTop;

				// For X=10, width 100, handle size and line width 5, the top and bottom handles
				// start at 5 + 5 + 50 = 60. Right handles start at the frame's right edge and
				// bottom handles at its bottom edge, so all eight sit outside the border.
				handleTop.X = handleBottom.X = handleLeftTop.X + _lineWidth + (_drawingRegion.Width >> 1);
				handleRight.X = handleRightTop.X = handleRightBottom.X = _drawingRegion.Right;
				handleLeft.Y = handleRight.Y = handleLeftTop.Y + _lineWidth + (_drawingRegion.Height >> 1);
				handleLeftBottom.Y = handleBottom.Y = handleRightBottom.Y = _drawingRegion.Bottom;

				
				Rectangle[] components = 
				{
					regionTop, regionLeft, regionRight, regionBottom,
					handleLeftTop, handleTop, handleRightTop, handleLeft, handleRight, handleLeftBottom, handleBottom, handleRightBottom
				};

				int i;
				for (i = 0; i < _Components; i++)
				{
					// SetBounds sets location and size in one call per panel.
					_listComponents[i].SetBounds(components[i].X, components[i].Y, components[i].Width, components[i].Height);
				}

				// Every layout pass shows the frame again after NeedHide, as far as Visible allows.
				SetVisible();
			}

			private void SetColor()
			{
				// The panels have no border, so BackColor alone paints each line or handle as a
				// solid block.
				_lineTop.ForeColor
					= _lineLeft.ForeColor
					= _lineRight.ForeColor
					= _lineBottom.ForeColor
					= _handleLeftTop.ForeColor
					= _handleTop.ForeColor
					= _handleRightTop.ForeColor
					= _handleLeft.ForeColor
					= _handleRight.ForeColor
					= _handleLeftBottom.ForeColor
					= _handleBottom.ForeColor
					= _handleRightBottom.ForeColor
					= _lineTop.BackColor
					= _lineLeft.BackColor
					= _lineRight.BackColor
					= _lineBottom.BackColor
					= _handleLeftTop.BackColor
					= _handleTop.BackColor
					= _handleRightTop.BackColor
					= _handleLeft.BackColor
					= _handleRight.BackColor
					= _handleLeftBottom.BackColor
					= _handleBottom.BackColor
					= _handleRightBottom.BackColor = _color;
			}

			private void SetEnabled()
			{
				// A disabled panel receives no mouse input, so the border can be neither moved nor
				// resized.
				_lineTop.Enabled
					= _lineLeft.Enabled
					= _lineRight.Enabled
					= _lineBottom.Enabled
					= _handleLeftTop.Enabled
					= _handleTop.Enabled
					= _handleRightTop.Enabled
					= _handleLeft.Enabled
					= _handleRight.Enabled
					= _handleLeftBottom.Enabled
					= _handleBottom.Enabled
					= _handleRightBottom.Enabled = _enabled;
			}

			private void SetVisible()
			{
				// Both flags feed one result, so NeedHide hides the border without changing
				// Visible.
				_lineTop.Visible
					= _lineLeft.Visible
					= _lineRight.Visible
					= _lineBottom.Visible
					= _handleLeftTop.Visible
					= _handleTop.Visible
					= _handleRightTop.Visible
					= _handleLeft.Visible
					= _handleRight.Visible
					= _handleLeftBottom.Visible
					= _handleBottom.Visible
					= _handleRightBottom.Visible = _visible && !_needHide;
			}

			private void Frame_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
			{
				// Clicked is raised before the drag starts. ChangeCursor fixes the drag mode from
				// the pressed panel if none is set yet.
				OnClicked();
				ChangeCursor(sender);
				BringToFront();

				// e.Location is in the pressed panel's own coordinates.
				_oldMousePos = e.Location;
				_move = true;

			}

			private void Frame_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
			{
				ChangeCursor(sender);
				
				// Moves without a press still update the cursor above but change nothing.
				if (!_move)	return;
				
				Point newMousePos = e.Location;
				// _oldMousePos is never advanced. The dragged panel moves by the same delta, so
				// the pointer is back at the press point in that panel's coordinates and each
				// event yields only the newest step. For example, a 3-pixel Body move shifts the
				// panel 3 pixels, restoring the local position.
				Point deltaPos = new Point(newMousePos.X - _oldMousePos.X, newMousePos.Y - _oldMousePos.Y);
				
				// No movement means no layout and no RegionChanged.
				if (deltaPos.X == 0 && deltaPos.Y == 0)	return;
				
				Rectangle region = DrawingRegion;
				switch (_dragMode)
				{
					case DragMode.Body:
						region.X += deltaPos.X;
						region.Y += deltaPos.Y;
						break;
					case DragMode.Left:
						LeftChange(ref region, deltaPos.X);
						break;
					case DragMode.Right:
						RightChange(ref region, deltaPos.X);
						break;
					case DragMode.Top:
						TopChange(ref region, deltaPos.Y);
						break;
					case DragMode.Bottom:
						BottomChange(ref region, deltaPos.Y);
						break;
					case DragMode.LeftTop:
						LeftChange(ref region, deltaPos.X);
						TopChange(ref region, deltaPos.Y);
						break;
					case DragMode.RightTop:
						RightChange(ref region, deltaPos.X);
						TopChange(ref region, deltaPos.Y);
						break;
					case DragMode.LeftBottom:
						LeftChange(ref region, deltaPos.X);
						BottomChange(ref region, deltaPos.Y);
						break;
					case DragMode.RightBottom:
						RightChange(ref region, deltaPos.X);
						BottomChange(ref region, deltaPos.Y);
						break;
				}
				// Setting the property lays out the rectangle and corrects its signs before
				// RegionChanged is raised, so listeners read a positive size.
				DrawingRegion = region;
				OnRegionChanged();
			}

			private void LeftChange(ref Rectangle region, int deltaX)
			{
				// Moves the left edge while the right edge stays put: X grows by the delta and the
				// width shrinks by it.
				region.X += deltaX;
				region.Width -= deltaX;
			}

			private void RightChange(ref Rectangle region, int deltaX)
			{
				// Only the width changes, so the left edge stays where it is.
				region.Width += deltaX;
			}

			private void TopChange(ref Rectangle region, int deltaY)
			{
				// Moves the top edge while the bottom edge stays put.
				region.Y += deltaY;
				region.Height -= deltaY;
			}

			private void BottomChange(ref Rectangle region, int deltaY)
			{
				region.Height += deltaY;
			}

			private void Frame_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
			{
				_move = false;
			}
			
			private void Frame_MouseHover(object sender, System.EventArgs e)
			{
				// During a drag, the mode and cursor are left as they are.
				if (_move)	return;
				ChangeCursor(sender);
			}

			private void Frame_MouseLeave(object sender, System.EventArgs e)
			{
				if (_move)	return;

				// Clearing the mode lets the next panel entered pick its own mode in ChangeCursor.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				_dragMode = DragMode.None;
			}

			private void Frame_MouseCaptureChanged(object sender, System.EventArgs e)
			{
				// Losing capture ends the drag as a button release would, and also clears the
				// mode.
				if (!((System.Windows.Forms.Panel)sender).Capture)
				{
					_move = false;
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					_dragMode = DragMode.None;
				}
			}

			private void ChangeCursor(object sender)
			{
				// A mode is picked only when none is set, so during a drag the pressed panel's
				// mode holds even if the pointer passes over other panels. Any line panel moves
				// the whole frame; each handle resizes its own edges.
				if (_dragMode == DragMode.None)
				{
					if (sender.Equals(_lineLeft) | sender.Equals(_lineTop) |
						sender.Equals(_lineBottom) | sender.Equals(_lineRight))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeAll;
						_dragMode = DragMode.Body;
						return;
					}

					if (sender.Equals(_handleLeftTop))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNWSE;
						_dragMode = DragMode.LeftTop;
						return;
					}

					if (sender.Equals(_handleTop))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNS;
						_dragMode = DragMode.Top;
						return;
					}

					if (sender.Equals(_handleRightTop))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNESW;
						_dragMode = DragMode.RightTop;
						return;
					}

					if (sender.Equals(_handleLeft))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeWE;
						_dragMode = DragMode.Left;
						return;
					}

					if (sender.Equals(_handleRight))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeWE;
						_dragMode = DragMode.Right;
						return;
					}

					if (sender.Equals(_handleLeftBottom))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNESW;
						_dragMode = DragMode.LeftBottom;
						return;
					}

					if (sender.Equals(_handleBottom))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNS;
						_dragMode = DragMode.Bottom;
						return;
					}

					if (sender.Equals(_handleRightBottom))
					{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNWSE;
						_dragMode = DragMode.RightBottom;
						return;
					}
					// A sender that is none of the twelve panels leaves the mode at None.
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
				else // _dragMode != DragMode.None
				{
					// With a mode set, the cursor follows the mode rather than the panel under the
					// pointer.
					switch (_dragMode)
					{
						case DragMode.Body:
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeAll;
							break;
						case DragMode.Left:
						case DragMode.Right:
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeWE;
							break;
						case DragMode.Top:
						case DragMode.Bottom:
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNS;
							break;
						case DragMode.LeftTop:
						case DragMode.RightBottom:
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNWSE;
							break;
						case DragMode.RightTop:
						case DragMode.LeftBottom:
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeNESW;
							break;
						default:
							System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
							break;
					}
				}
			}

			#region イベント

			/// <summary>
			/// Clickedイベントのイベントハンドラが保持します。
			/// </summary>
			public event EventHandler Clicked = delegate { };
			
			/// <summary>
			/// RegionChangedイベントのイベントハンドラが保持します。
			/// </summary>
			public event EventHandler RegionChanged;
			
			/// <summary>
			/// Clickedイベントを発生させます。
			/// </summary>
			protected virtual void OnClicked()
			{
				Clicked(this, EventArgs.Empty);
			}

			/// <summary>
			/// RegionChangedイベントを発生させます。
			/// </summary>
			protected virtual void OnRegionChanged()
			{
				// RegionChanged has no default delegate, so it is checked for null; RegionDefiner
				// subscribes to it in its constructor.
				if (RegionChanged != null)
				{
					RegionChanged(this, EventArgs.Empty);
				}
			}

			#endregion
		}
		#endregion
	}
	
	/// <summary>
	/// 拡張領域を選択したときのイベントを処理するデリゲートです。
	/// </summary>
	/// <param name="sender">選択した拡張領域</param>
	/// <param name="e">拡張領域の所属するコレクションとインデックス</param>
	public delegate void RegionSelectedEventHandler(object sender, RegionSelectedEventArgs e);
}

/*
 * A Windows Forms control that shows JPEG 2000 images by passing nearly every property and method
 * to a native controller library object, ctrlLib, which the constructor creates and which draws
 * into this control's window handle. Each property keeps a backing field. The getter refreshes
 * that field from the library, and the setter checks the value before pushing it to the library.
 * In design mode, or when the library could not be created, only the fields are used. The library
 * answers through window messages handled in WndProc, which raise the control's events and end the
 * polling loops in GetBitmap and Print. Native errors reach the host through a callback that the
 * FilePath setter registers before a file is opened.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;


namespace JallaNia.Jpeg2000 {
	/// <summary>
	/// JuGeMuViewer
	/// </summary>
	public class JuGeMuViewer : Control
	{
		#region DLL_IMPORT
		/// <summary>
		/// setExceptionFunction
		/// </summary>
		/// <param name="cb">EXCEPTIONCB</param>
		[DllImport("controller.dll")]
		private static extern void setExceptionFunction(EXCEPTIONCB cb);

		#endregion DLL_IMPORT
		#region ENUM

		/// <summary>
		/// ChannelTransportType
		/// </summary>
		public enum ChannelTransportType
		{
			/// <summary>
			/// These numbers are cast to short for SetChannelTransport, and the getter casts the
			/// library's number straight back, so they must match the numbers the library uses.
			/// </summary>
			Http = 0,
			HttpTcp = 1
		}

		/// <summary>
		/// DisplayModeType
		/// </summary>
		public enum DisplayModeType
		{
			/// <summary>
			/// The library keeps this setting as a boolean, true for Layer and false for Block, so
			/// these numbers are never sent to it.
			/// </summary>
			Layer = 0,
			Block = 1
		}

		/// <summary>
		/// SizeModeType
		/// </summary>
		public enum SizeModeType
		{
			/// <summary>
			/// The low byte holds the fit mode and the bits from 0x100 up hold an anchor; the whole
			/// int is passed to SetSizeMode and read back by a cast.
			/// </summary>
			Scale = 0,
			FitWindow = 1,
			FitWidth = 2,
			FitHeight = 3,
			FullScale = 4,
			/// <summary>
			/// AnchorNone has the same value, 0, as Scale, so the two cannot be told apart.
			/// </summary>
			AnchorNone = 0x00000000,
			AnchorTop = 0x00000100,
			AnchorBottom = 0x00000200,
			AnchorLeft = 0x00000400,
			AnchorRight = 0x00000800,
			/// <summary>
			/// Only these four combinations are defined, and the SizeMode setter rejects anything
			/// Enum.IsDefined does not list; for example FitHeight | AnchorTop is 0x103 and throws
			/// ArgumentException.
			/// </summary>
			FitWidthTop = (FitWidth | AnchorTop),
			FitWidthBottom = (FitWidth | AnchorBottom),
			FitHeightLeft = (FitHeight | AnchorLeft),
			FitHeightRight = (FitHeight | AnchorRight)
		}

		/// <summary>
		/// Rotation
		/// </summary>
		public enum Rotation
		{
			/// <summary>
			/// Each step is a quarter turn; the value goes to SetAngle as an int and comes back
			/// from GetAngle by a cast.
			/// </summary>
			Degree0 = 0,
			Degree90 = 1,
			Degree180 = 2,
			Degree270 = 3
		}

		/// <summary>
		/// MouseModeType
		/// </summary>
		public enum MouseModeType
		{
			/// <summary>
			/// Microscope is never passed to SetMouseMode; the MouseMode setter switches it on with
			/// a separate library call.
			/// </summary>
			None = 0,
			Drag = 1,
			SelectRegion = 2,
			ZoomToRegion = 3,
			Microscope = 4
		}

		#endregion ENUM
		#region DELEGATE

		/// <summary>
		/// EXCEPTIONCB
		/// </summary>
		/// <param name="message">message</param>
		public delegate bool EXCEPTIONCB( string message );

		#endregion DELEGATE
		#region CLASS_MEMBERS

		// KduException発生時のコールバックメソッドデリゲート
		EXCEPTIONCB m_cb = null;

		// ライブラリに渡したコールバック(ライブラリが呼ぶ間、回収されないように保持する)
		EXCEPTIONCB m_exceptionCb = null;

		// 新規表示判定用の画像ファイル名
		string m_his_filepath = "";

		#endregion CLASS_MEMBERS
		#region CLASS_MEMBERS_API_LOCAL

		// コントロールライブラリ
		CControllerLib ctrlLib;

		// ロック用フラグ(GetBitmap)
		private bool m_flgLockGetBitmap = false;
		// 排他制御用フラグ(GetBitmap)
		private bool m_flgGetBitmap = false;
		// ロック用フラグ(Print)
		private bool m_flgLockPrint = false;
		// 排他制御用フラグ(Print)
		private bool m_flgGetPrint = false;

		#endregion CLASS_MEMBERS_API

		#region PROPERTIES_API_LOCAL

		/// <summary>
		/// FilePath
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue("")]
		[Description("ローカルまたはリモートのJPEG2000ファイル名を設定／取得します。\n値を設定すると、画像が表示されます。\nブランクを設定すると、表示がクリアされます。")]
		public string FilePath
		{
			get
			{
				// When the library is live, the name it reports replaces the field, so the field
				// only matters in design mode or when the library failed to load.
				if( this.DesignMode == false && ctrlLib != null ) {
					filepath = ctrlLib.GetFileName( );
				}
				return filepath;
			}
			set
			{
				filepath = value;
				// An empty or null value only clears the library's display; no callback is
				// registered and FileChanged is not raised.
				if( string.IsNullOrEmpty( value ) ) {
					if( this.DesignMode == false && ctrlLib != null ) {
						ctrlLib.SetFileName( value );
					}
					return;
				}
				int ret = 0;
				if( this.DesignMode == false && ctrlLib != null ) {
					// The callback is registered again on every non-empty assignment, before the
					// library opens the file, so errors raised while opening already reach
					// throwException.
					m_exceptionCb = new EXCEPTIONCB( throwException );
					setExceptionFunction( m_exceptionCb );
					// プロパティ設定より前に呼び出されるのでプロパティ設定時の検索用
					this.OnFileChanged( );
					// The library returns 0 on success. When ctrlLib is null, ret stays 0, so
					// nothing is thrown and only the field changes.
					ret = ctrlLib.SetFileName( value );
				}
				// On a failure code, both the field and the library are cleared before throwing,
				// leaving the control with no file. The code -1 becomes ArgumentException, -2
				// becomes PathTooLongException, and any other non-zero code becomes
				// FileNotFoundException.
				if( ret != 0 ) {
					filepath = "";
					ctrlLib.SetFileName("");
					switch( ret ) {
					case -1:
						throw new ArgumentException( );
					case -2:
						throw new PathTooLongException( );
					default:
						throw new FileNotFoundException( );
					}
				}
			}
		}
		/// <summary>
		/// Also read by WndProc, which compares it with m_his_filepath to decide whether an image
		/// update belongs to a newly opened file.
		/// </summary>
		string filepath = "";


		/// <summary>
		/// throwException
		/// </summary>
		/// <param name="message">message</param>
		/// <returns></returns>
		public bool throwException( string message )
		{
			// Passes a native error message to the callback set by SetKduErrorCallbackFunction and
			// returns that callback's answer to the library; with no callback set it returns
			// false.
			return (m_cb == null) ? false : m_cb.Invoke( message );
		}

		/// <summary>
		/// CacheDir
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[Description("リモートファイルのキャッシュを作成するフォルダを設定／取得します。\nブランクを指定すると、キャッシュを使用しません。")]
		public string CacheDir
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					// Relative paths reported by the library are made absolute with
					// Path.GetFullPath; an empty string is returned unchanged.
					cachedir = ctrlLib.GetCacheDir( );
					if( !string.IsNullOrEmpty( cachedir ) ) {
						cachedir = Path.GetFullPath( cachedir );
					}
				}
				return cachedir;
			}
			set
			{
				string orgCacheDir = cachedir;
				cachedir = value;
				try {
					// A missing folder is created and the field takes its full path, so a relative
					// name like "cache" is stored as an absolute path under the current directory.
					// Empty names and folders that already exist skip this step.
					if( !string.IsNullOrEmpty( cachedir ) && !Directory.Exists( cachedir ) ) {
						DirectoryInfo info = Directory.CreateDirectory( value );
						cachedir = info.FullName;
					}
				}
				catch( Exception ex )
				{
					// Any failure to create the folder is shown in a message box and the old value
					// is restored. The library is not called in this case and no exception reaches
					// the caller.
					MessageBox.Show( ex.ToString( ) );
					cachedir = orgCacheDir;
					return;
				}
				// If the library refuses the folder, the old value comes back without an
				// exception.
				if( this.DesignMode == false && ctrlLib != null && ctrlLib.SetCacheDir( cachedir ) == false ) {
					cachedir = orgCacheDir;
				}
			}
		}
		/// <summary>
		/// The default is a JuGeMuViewer folder inside the user's temp path; the constructor does
		/// not pass it to the library, only the setter does.
		/// </summary>
		string cachedir = Path.GetTempPath( ) + @"JuGeMuViewer\";

		/// <summary>
		/// ChannelTransport
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(ChannelTransportType.Http)]
		[Description("チャネルに使うプロトコルを設定／取得します。\n設定できる値は、httpまたはhttp-tcpとなります。")]
		public ChannelTransportType ChannelTransport
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					channeltransport = (ChannelTransportType)ctrlLib.GetChannelTransport( );
				}
				return channeltransport;
			}
			set
			{
				ChannelTransportType orgChannelTransport = channeltransport;
				channeltransport = value;
				// Undefined numbers, such as (ChannelTransportType)5, restore the old value and
				// throw ArgumentException.
				if( Enum.IsDefined( typeof( ChannelTransportType ), channeltransport ) ) {
					if( this.DesignMode == false && ctrlLib != null ) {
						ctrlLib.SetChannelTransport( (short)channeltransport );
					}
				}
				else {
					channeltransport = orgChannelTransport;
					throw new ArgumentException( );
				}
			}
		}
		ChannelTransportType channeltransport = ChannelTransportType.Http;

		/// <summary>
		/// Proxy
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue("")]
		[Description("プロキシサーバー名を設定／取得します。\nブランクの場合は、プロキシを使用しません。")]
		public string Proxy
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					proxy = ctrlLib.GetProxy( );
				}
				return proxy;
			}
			set
			{
				string orgProxy = proxy;
				proxy = value;
				// Text of the form "host:8080" is split at the colon into an address and a port.
				// Text with more than one colon, such as "a:b:c" with three parts, restores the
				// old value and throws.
				if( proxy.Contains( ":" ) ) {
					string[] spl = proxy.Split( ':' );
					if( spl.Length != 2 ) {
						proxy = orgProxy;
						throw new ArgumentException( );
					}
					ushort port;
					// A port that is not a number in 0 to 65535 fails TryParse, and then neither
					// address nor port is sent. The field keeps the new text until the getter
					// reads the library again.
					if( ushort.TryParse( spl[1], out port ) && this.DesignMode == false && ctrlLib != null ) {
						ctrlLib.SetProxyAddress( spl[0] );
						ctrlLib.SetProxyPort( port.ToString( ) );
					}
				}
				else {
					// Without a colon only the address is sent, and any port set earlier stays as
					// it was in the library.
					if( this.DesignMode == false && ctrlLib != null ) {
						ctrlLib.SetProxyAddress( proxy );
					}
				}
			}
		}
		string proxy = "";

		/// <summary>
		/// DisplayMode
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(DisplayModeType.Layer)]
		[Description("チャネルに使うプロトコルを設定／取得します。\n設定できる値は、httpまたはhttp-tcpとなります。")]
		public DisplayModeType DisplayMode
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					// The library's true means Layer and false means Block.
					if( ctrlLib.GetDisplayMode( ) == true ) {
						displaymode = DisplayModeType.Layer;
					}
					else {
						displaymode = DisplayModeType.Block;
					}
				}
				return displaymode;
			}
			set
			{
				DisplayModeType orgDisplayMode = displaymode;
				displaymode = value;
				// Layer and Block are the only defined values, so once this check passes exactly
				// one of the two branches below runs.
				if( Enum.IsDefined( typeof( DisplayModeType ), value ) ) {
					if( this.DesignMode == false && ctrlLib != null ) {
						if (DisplayModeType.Block == value) {
							ctrlLib.SetDisplayMode(false);
						}
						else if (DisplayModeType.Layer == value) {
							ctrlLib.SetDisplayMode(true);
						}
					}
				} else {
					displaymode = orgDisplayMode;
					throw new ArgumentException();
				}
			}
		}
		DisplayModeType displaymode = DisplayModeType.Layer;

		/// <summary>
		/// ImageSize
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[Description("画像のピクセルサイズを取得します。")]
		public Size ImageSize
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					imagesize = ctrlLib.GetImageSize( );
				}
				return imagesize;
			}
		}
		Size imagesize = new Size( 0, 0 );

		/// <summary>
		/// ScaleToGray
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(true)]
		[Description(" 2値画像をグレースケールに変換して表示および印刷するかどうかを設定／取得します。\ntrueを指定すると、画像が縮小表示されたときにアンチエイリアシングが適用されます")]
		public bool ScaleToGray
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					scaletogray = ctrlLib.GetScaleToGray( );
				}
				return scaletogray;
			}
			set
			{
				scaletogray = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetScaleToGray( value );
				}
			}
		}
		bool scaletogray = true;

		/// <summary>
		/// Layer
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(0)]
		[Description("画像のレイヤー数を取得します。")]
		public int Layer
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					layer = ctrlLib.GetImageLayer( );
				}
				return layer;
			}
		}
		int layer = 0;

		/// <summary>
		/// Component
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(0)]
		[Description("画像のコンポーネント数を取得します。")]
		public int Component
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					component = ctrlLib.GetImageComponent( );
				}
				return component;
			}
		}
		int component = 0;

		/// <summary>
		/// Level
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(0)]
		[Description("画像のレベル数を取得します。")]
		public int Level
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					level = ctrlLib.GetImageLevels( );
				}
				return level;
			}
		}
		int level = 0;

		#region SizeMode

		/// <summary>
		/// SizeMode
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(SizeModeType.Scale)]
		[Description("画像の表示サイズモードを設定／取得します。\n以下の中から設定できます。\n・ ZoomPercentプロパティの倍率で表示する\n・ 画像表示領域に合わせて全体を表示する\n・ 画像表示領域の横幅に合わせて表示する\n・ 画像表示領域の高さに合わせて表示する\n・ スケーリングせずに表示する")]
		public SizeModeType SizeMode
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					sizemode = (SizeModeType)ctrlLib.GetSizeMode( );
				}
				return sizemode;
			}
			set
			{
				SizeModeType orgSizeMode = sizemode;
				sizemode = value;
				// Enum.IsDefined accepts only the single values and the four anchored combinations
				// named in SizeModeType.
				if( Enum.IsDefined( typeof( SizeModeType ), value ) ) {
					if( this.DesignMode == false && ctrlLib != null ) {
						ctrlLib.SetSizeMode( (int)sizemode );
					}
				} else {
					sizemode = orgSizeMode;
					throw new ArgumentException();
				}
			}
		}
		SizeModeType sizemode = SizeModeType.Scale;

		/// <summary>
		/// SrcRect
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[Description("コントロール内で画像が表示されている領域を取得します。")]
		public Rectangle SrcRect
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					srcrect = ctrlLib.GetSrcRect( );
				}
				return srcrect;
			}
			set
			{
				// Unlike most setters, this one has no design-mode check. With no library the
				// value is dropped and the field keeps its old rectangle.
				if( ctrlLib != null ) {
					srcrect = value;	
					// The rectangle is handed to the library as the focus area, so the getter
					// later returns whatever the library reports, not necessarily this exact
					// value.
					ctrlLib.SetFocusArea( srcrect );
				}
			}
		}
		Rectangle srcrect = new System.Drawing.Rectangle(0, 0, 0, 0);

		/// <summary>
		/// ImageRect
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[Description("現在表示されている領域の、元画像における領域を取得します。")]
		public Rectangle ImageRect 
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					imagerect = ctrlLib.GetImageRect( );
				}
				return imagerect;
			}
		}
		Rectangle imagerect = new System.Drawing.Rectangle(0, 0, 0, 0);

		/// <summary>
		/// MousePoint
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[Description("マウスポインター位置の、元画像における座標を取得します。")]
		public Point MousePoint
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					mousepoint = ctrlLib.GetMousePoint( );
				}
				return mousepoint;
			}
		}
		Point mousepoint = new System.Drawing.Point(0, 0);

		/// <summary>
		/// ZoomPercent
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(100.0f)]
		[Description("表示倍率（パーセント）を設定／取得します。\n0より大きく、1200以下の値を設定できます。")]
		public float ZoomPercent
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					zoompercent = ctrlLib.GetZoomPercent( );
				}
				return zoompercent;
			}
			set
			{
				float orgZoomPercent = zoompercent;
				zoompercent = value;
				// Values outside (0, 1200] are ignored without an exception: 0 or 1500 keep the
				// old zoom, while 1200 is accepted.
				if( 0.0f >= zoompercent || 1200.0f < zoompercent ) {
					zoompercent = orgZoomPercent;
					return;
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetZoomPercent( zoompercent );
				}
			}
		}
		float zoompercent = 100.0f;

		/// <summary>
		/// ZoomLevel
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(0)]
		[Description("表示解像度レベルを設定／取得します。\n最小値は0、最大値はLevelプロパティの値となります。\n0は100%、1は50%、2は25%、3は12.5%と、2のべき乗の逆数となります。")]
		public int ZoomLevel
		{
			// The getter returns only the last value set here and is not read back from the
			// library, so a later ZoomPercent change does not show up in it.
			get { return zoomlevel; }
			set
			{
				zoomlevel = value;

				// Level is asked from the library on each call. A value above it sets the field to
				// Level, a value below zero sets it to 0, and both cases then throw
				// ArgumentException without sending anything.
				if( this.Level < value ) {
					zoomlevel = Level;
					throw new ArgumentException( );
				}
				if( value < 0 ) {
					zoomlevel = 0;
					throw new ArgumentException( );
				}

				// Each level halves the zoom: level 0 gives 100, level 1 gives 50, and level 3
				// gives 100 / 8 = 12.5 percent, which is sent as an ordinary zoom percentage.
				float zp = 100.0f / (float)Math.Pow( 2.0d, zoomlevel );

				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetZoomPercent( zp );
				}
			}
		}
		int zoomlevel = 0;

		/// <summary>
		/// Angle
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(Rotation.Degree0)]
		[Description("回転角度を設定／取得します。")]
		public Rotation Angle
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					angle = (Rotation)ctrlLib.GetAngle( );
				}
				return angle;
			}
			set
			{
				Rotation orgAngle = angle;
				angle = value;
				if( Enum.IsDefined( typeof( Rotation ), value ) ) {
					if( this.DesignMode == false && ctrlLib != null ) {
						ctrlLib.SetAngle( (int)angle );
					}
				} else {
					angle = orgAngle;
					throw new ArgumentException();
				}
			}
		}
		Rotation angle = Rotation.Degree0;

		/// <summary>
		/// Mirror
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(false)]
		[Description("水平方向の鏡像にするかどうかを設定／取得します。")]
		public bool Mirror
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					mirror = ctrlLib.GetMirror( );
				}
				return mirror;
			}
			set
			{
				mirror = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetMirror( value );
				}
			}
		}
		bool mirror = false;

		/// <summary>
		/// Inverse
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(false)]
		[Description("色を反転するかどうかを設定／取得します。")]
		public bool Inverse
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					inverse = ctrlLib.GetInverse( );
				}
				return inverse;
			}
			set
			{
				inverse = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetInverse( value );
				}
			}
		}
		bool inverse = false;

		#endregion SizeMode

		#region Microscope

		/// <summary>
		/// MicroscopeRoundRatio
		/// </summary>
		[Browsable(true)]
		[Category("Microscope")]
		[DefaultValue(1)]
		[Description("虫眼鏡の形状を設定／取得します。\n1～100の値を設定できます。\n虫眼鏡の幅と高さが等しい場合、1で円、100で正方形となります。")]
		public int MicroscopeRoundRatio
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					microscoperoundratio = ctrlLib.GetMicroscopeRoundRatio( );
				}
				return microscoperoundratio;
			}
			set
			{
				int orgMicroscopeRoundRatio = microscoperoundratio;
				microscoperoundratio = value;
				// The accepted range is 1 to 100 inclusive; anything else restores the old value
				// and throws.
				if( 1 > value || 100 < value ) {
					microscoperoundratio = orgMicroscopeRoundRatio;
					throw new ArgumentException( );
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					// When the microscope is showing, it is switched off through MouseMode before
					// the library changes it, and switched on again afterwards. The change
					// therefore lands while the microscope is inactive. In other mouse modes the
					// library is simply updated.
					MouseModeType mouseMode = MouseMode;
					if (MouseModeType.Microscope == mouseMode) {
						MouseMode = MouseModeType.None;
					}
					ctrlLib.SetMicroscopeRoundRatio( microscoperoundratio );
					if (MouseModeType.Microscope == mouseMode) {
						MouseMode = MouseModeType.Microscope;
					}
				}
			}
		}
		int microscoperoundratio = 1;

		/// <summary>
		/// MicroscopeSize
		/// </summary>
		[Browsable(true)]
		[Category("Microscope")]
		[Description("虫眼鏡のサイズを設定／取得します。")]
		public Size MicroscopeSize
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					microscopesize = ctrlLib.GetMicroscopeSize( );
				}
				return microscopesize;
			}
			set
			{
				Size orgMicroscopeSize = microscopesize;
				microscopesize = value;
				// Only negative sizes are rejected; a width or height of zero passes.
				if(value.Width < 0 || value.Height < 0) {
					microscopesize = orgMicroscopeSize;
					throw new ArgumentException( );
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					MouseModeType mouseMode = MouseMode;
					if (MouseModeType.Microscope == mouseMode) {
						MouseMode = MouseModeType.None;
					}
					ctrlLib.SetMicroscopeSize( microscopesize );
					if (MouseModeType.Microscope == mouseMode) {
						MouseMode = MouseModeType.Microscope;
					}
				}
			}
		}
		Size microscopesize = new System.Drawing.Size(100, 100);

		/// <summary>
		/// MicroscopeZoomRatio
		/// </summary>
		[Browsable(true)]
		[Category("Microscope")]
		[DefaultValue(2)]
		[Description("虫眼鏡の拡大率を設定／取得します。\n1～4の値を設定できます。")]
		public int MicroscopeZoomRatio
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					microscopezoomratio = ctrlLib.GetMicroscopeZoomRatio( );
				}
				return microscopezoomratio;
			}
			set
			{
				int orgMicroscopeZoomRatio = microscopezoomratio;
				microscopezoomratio = value;
				// The accepted range is 1 to 4 inclusive.
				if( 1 > value || 4 < value ) {
					microscopezoomratio = orgMicroscopeZoomRatio;
					throw new ArgumentException( );
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					// The same off-and-on-again switch around the change as in
					// MicroscopeRoundRatio.
					MouseModeType mouseMode = MouseMode;
					if (MouseModeType.Microscope == mouseMode) {
						MouseMode = MouseModeType.None;
					}
					ctrlLib.SetMicroscopeZoomRatio( value );
					if (MouseModeType.Microscope == mouseMode) {
						MouseMode = MouseModeType.Microscope;
					}
				}
			}
		}
		int microscopezoomratio = 2;

		#endregion Microscope

		#region Telescope

		/// <summary>
		/// Telescope
		/// </summary>
		[Browsable(false)]
		[Category("Telescope")]
		[DefaultValue(false)]
		[Description("テレスコープの表示／非表示を設定／取得します。")]
		public bool Telescope
		{
			// The getter returns the field only. WndProc also clears this field when the telescope
			// window reports that it has closed.
			get { return telescope; }
			set
			{
				telescope = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.Telescope( value );
				}
			}
		}
		bool telescope = false;

		/// <summary>
		/// TelescopeTitle
		/// </summary>
		[Browsable(false)]
		[Category("Telescope")]
		[DefaultValue("Telescope")]
		[Description("テレスコープウィンドウのタイトルを設定／取得します。")]
		public string TelescopeTitle
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					telescopetitle = ctrlLib.GetTelescopeTitle( );
				}
				return telescopetitle;
			}
			set
			{
				telescopetitle = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetTelescopeTitle( value );
				}
			}
		}
		string telescopetitle = "Telescope";

		/// <summary>
		/// TelescopePos
		/// </summary>
		[Browsable(false)]
		[Category("Telescope")]
		[Description("テレスコープのスクリーン座標上での位置を設定／取得します。")]
		public Point TelescopePos
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					telescopepos = ctrlLib.GetTelescopePos( );
				}
				return telescopepos;
			}
			set
			{
				Point orgTelescopePos = telescopepos;
				telescopepos = value;
				// Only negative coordinates are rejected; any other screen position is passed as
				// given.
				if( value.X < 0 || value.Y < 0 ) {
					telescopepos = orgTelescopePos;
					throw new ArgumentException( );
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					// A visible telescope is hidden through the Telescope property before the
					// position changes and shown again afterwards, so the library applies the
					// position while it is hidden.
					bool bOnDoubleTelescope = Telescope;
					if( bOnDoubleTelescope ) {
						Telescope = false;
					}
					ctrlLib.SetTelescopePos( value );
					if( bOnDoubleTelescope ) {
						Telescope = true;
					}
				}
			}
		}
		Point telescopepos = new System.Drawing.Point(0, 0);

		/// <summary>
		/// TelescopeSize
		/// </summary>
		[Browsable(false)]
		[Category("Telescope")]
		[Description("テレスコープのサイズを設定／取得します。")]
		public Size TelescopeSize
		{
			get
			{
				// Falls back to one eighth of the screen that holds the parent; for example a 1920
				// by 1080 screen gives 240 by 135. Whenever the library is live, its size replaces
				// this value.
				if( Parent != null ) {
					telescopesize = new Size(
						Screen.GetBounds( Parent ).Width / 8, 
						Screen.GetBounds( Parent ).Height / 8
					);
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					telescopesize = ctrlLib.GetTelescopeSize( );
				}
				return telescopesize;
			}
			set
			{
				Size orgTelescopeSize = telescopesize;
				telescopesize = value;
				if( value.Width < 0 || value.Height < 0 ) {
					telescopesize = orgTelescopeSize;
					throw new ArgumentException( );
				}
				if( this.DesignMode == false && ctrlLib != null ) {
					// The same hide-and-show around the change as in TelescopePos.
					bool bOnDoubleTelescope = Telescope;
					if( bOnDoubleTelescope ) {
						Telescope = false;
					}
					ctrlLib.SetTelescopeSize( value );
					if( bOnDoubleTelescope ) {
						Telescope = true;
					}
				}
			}
		}
		/// <summary>
		/// default(Size) is 0 by 0 and is only returned when there is neither a parent nor a
		/// library.
		/// </summary>
		Size telescopesize = default(Size);

		#endregion Telescope

		#region ScrollBar

		/// <summary>
		/// ScrollBarH
		/// </summary>
		[Browsable(true)]
		[Category("ScrollBar")]
		[DefaultValue(true)]
		[Description("水平方向スクロールバーの表示／非表示を設定／取得します。")]
		public bool ScrollBarH
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					scrollbarh = ctrlLib.GetScrollBarH();
				}
				return scrollbarh;
			}
			set
			{
				scrollbarh = value;
				if(this.DesignMode == false && ctrlLib != null) {
					ctrlLib.SetScrollBarH( value );
				}
			}
		}
		bool scrollbarh = true;

		/// <summary>
		/// ScrollBarV
		/// </summary>
		[Browsable(true)]
		[Category("ScrollBar")]
		[DefaultValue(true)]
		[Description("垂直方向スクロールバーの表示／非表示を設定／取得します。")]
		public bool ScrollBarV
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					scrollbarv = ctrlLib.GetScrollBarV( );
				}
				return scrollbarv;
			}
			set
			{
				scrollbarv = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetScrollBarV( value );
				}
			}
		}
		bool scrollbarv = true;

		/// <summary>
		/// ScrollBarAuto
		/// </summary>
		[Browsable(true)]
		[Category("ScrollBar")]
		[DefaultValue(true)]
		[Description("必要に応じてスクロールバーを自動で表示／非表示させるかどうかを設定／取得します。")]
		public bool ScrollBarAuto
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					scrollbarauto = ctrlLib.GetScrollBarAuto( );
				}
				return scrollbarauto;
			}
			set
			{
				scrollbarauto = value;
				if( this.DesignMode == false && ctrlLib != null ) {
					ctrlLib.SetScrollBarAuto( scrollbarauto );
				}
			}
		}
		bool scrollbarauto = true;

		#endregion ScrollBar

		#region MouseMode

		/// <summary>
		/// MouseMode
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue(MouseModeType.None)]
		[Description("マウスの挙動を設定／取得します。\n以下の中から設定できます。\n・なし\n・ドラッグで画像をスクロールする\n・領域を選択する\n・領域を選択して、拡大する\n・虫眼鏡")]
		public MouseModeType MouseMode {
			// Read from the field only; the library is not asked.
			get { return mousemode; }
			set
			{
				MouseModeType orgMouseMode = mousemode;
				mousemode = value;
				if(Enum.IsDefined(typeof(MouseModeType), value)) {
					if( this.DesignMode == false && ctrlLib != null ) {
						// The microscope has its own switch in the library. Every other mode first
						// turns the microscope off and then sets the mouse mode by its number, so
						// moving from Microscope to Drag, for example, makes two calls.
						if (MouseModeType.Microscope == value) {
							ctrlLib.Microscope( true );
						}
						else {
							ctrlLib.Microscope( false );
							ctrlLib.SetMouseMode( (int)value );
						}
					}
				} else {
					mousemode = orgMouseMode;
					throw new ArgumentException();
				}
			}
		}
		MouseModeType mousemode = MouseModeType.None;

		#endregion MouseMode

		/// <summary>
		/// SelectedRegion
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[Description("マウスで選択された領域を取得します。\nコントロール上での座標となります。")]
		public Rectangle SelectedRegion
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					// Control coordinates reported by the library; SelectedSrcRegion gives the
					// same selection in the source image's coordinates.
					selectedregion = ctrlLib.GetSelectedRegion( );
				}
				return selectedregion;
			}
		}
		Rectangle selectedregion = new Rectangle(0, 0, 0, 0);

		/// <summary>
		/// SelectedSrcRegion
		/// </summary>
		[Browsable(false)]
		[Category("Category に記述したカテゴリー")]
		[Description("マウスで選択された領域の、元画像における領域を取得します。")]
		public Rectangle SelectedSrcRegion
		{
			get
			{
				if( this.DesignMode == false && ctrlLib != null ) {
					selectedsrcregion = ctrlLib.GetSelectedSrcRegion( );
				}
				return selectedsrcregion;
			}
		}
		Rectangle selectedsrcregion = new Rectangle(0, 0, 0, 0);

		/// <summary>
		/// ViewAreaBackgroundColor
		/// </summary>
		[Browsable(true)]
		[Category("Category に記述したカテゴリー")]
		[DefaultValue("Color.Black")]
		[Description("背景色を変更します。")]
		public Color ViewAreaBackgroundColor
		{
			get {
				if (this.DesignMode == false && ctrlLib != null) {
					viewAreaBackgroundColor = ctrlLib.GetBackColor();
				}
				return viewAreaBackgroundColor;
			}
			set {
				// Ignored when no library exists; the field then keeps its old color.
				if (ctrlLib != null) {
					viewAreaBackgroundColor = value;
					ctrlLib.SetBackColor(viewAreaBackgroundColor);
				}
			}
		}
		Color viewAreaBackgroundColor = System.Drawing.Color.Black;

		#endregion PROPERTIES_API_LOCAL
		#region METHODS_API_LOCAL

		/// <summary>
		/// set callback
		/// </summary>
		/// <param name="cb">EXCEPTIONCB</param>
		public void SetKduErrorCallbackFunction( EXCEPTIONCB cb )
		{
			// The stored callback is called by throwException whenever the library reports an
			// error; passing null turns forwarding off.
			m_cb = cb;
		}

		/// <summary>
		/// Refresh
		/// </summary>
		public void Refresh( )
		{
			// Asks the library to redraw; the base Control refresh is not run here.
			if( this.DesignMode == false && ctrlLib != null ) {
				ctrlLib.Refresh();
			}
		}

		public void Stop()
		{
			// Forwarded to the library only outside design mode and when the library was created.
			if (this.DesignMode == false && ctrlLib != null) {
				ctrlLib.Stop();
			}
		}

        public string GetXMLBox(int index)
		{
			string xmlbox = "";
			if (this.DesignMode == false && ctrlLib != null) {
				xmlbox = ctrlLib.GetXMLBox(index);
				// An empty or null text from the library is reported as ArgumentException. In
				// design mode, or without a library, the method returns "" instead.
				if (string.IsNullOrEmpty(xmlbox)) {
					throw new ArgumentException();
				}
			}
			return xmlbox;
		}
        
        public List<string> GetXMLBoxes()
        {
			List<string> xmls = new List<string>();
            // The library fills the list passed in, and a new list is created on every call.
            ctrlLib.GetXMLBoxes(xmls);
            return xmls;
        }

		public Bitmap GetBitmap(Rectangle srcRect, Size destSize, int layer)
		{
			// A call made while another is still waiting, for example from an event handler run by
			// DoEvents below, returns null at once instead of starting a second request.
			if (m_flgLockGetBitmap) {
				return null;
			}
			m_flgLockGetBitmap = true;

			// srcRect,destSize,layer チェック
			if (Rectangle.Empty == srcRect) {
				// Each failed check clears the lock before throwing; otherwise every later call
				// would return null.
				m_flgLockGetBitmap = false;
				throw new ArgumentException();
			}
			// Only a 0 by 0 size and negative sizes are rejected by this check.
			if (Size.Empty == destSize || destSize.Width < 0 || destSize.Height < 0) {
				m_flgLockGetBitmap = false;
				throw new ArgumentException();
			}
			// layer must lie between 0 and Layer inclusive, with Layer read from the library.
			if (this.Layer < layer || 0 > layer) {
				m_flgLockGetBitmap = false;
				throw new ArgumentException();
			}

			// Bitmap生成
			Bitmap retBmp = new Bitmap(destSize.Width, destSize.Height);
			// The library draws through the bitmap's device context, so the hdc taken below stays
			// held until the library has finished.
			Graphics graph = System.Drawing.Graphics.FromImage(retBmp);
			// BitmapのDCハンドルを取得してライブラリに渡す
			IntPtr destHandle = graph.GetHdc();

			// ライブラリに「画像を取得して貰うように依頼する」
			ctrlLib.GetBitmap(destHandle, srcRect, destSize, layer);

			// ここから「画像が返ってくるのを待つ」処理
			while (!m_flgGetBitmap) {
				// The request completes asynchronously: the library sends the message WndProc
				// labels WM_GETBITMAP, which sets m_flgGetBitmap. Sleeping 100 ms and then calling
				// Application.DoEvents keeps this thread's messages pumped, which is what lets
				// that message arrive; a wait without pumping would never end.
				Thread.Sleep(100);
				Application.DoEvents();
			}

			// 画像取得終了の通知(m_flgGetBitmapを戻す)
			ctrlLib.ReleaseBitmapDC();

			// Cleared so the next request waits for its own completion message rather than seeing
			// this one.
			m_flgGetBitmap = false;

			// ロックを解除
			m_flgLockGetBitmap = false;

			// Bitmapを返す
			graph.ReleaseHdc();
			// The hdc is released before the Graphics is disposed, and the caller owns the
			// returned bitmap.
			graph.Dispose();
			return retBmp;
		}
		
		/// <summary>
		/// Renders a region of a file without a control instance, through a static library call.
		/// The scale is the smaller of the width and height ratios, so the scaled source fits
		/// inside dstSize and keeps its aspect ratio.
		/// </summary>
		public static Bitmap GetBitmap(string fileName, Rectangle srcRect, Size dstSize, int layer)
		{
			// 出力画像期待サイズ
			double x = ((double)dstSize.Width / srcRect.Width);
			double y = ((double)dstSize.Height / srcRect.Height);

			// 拡大率の算出
			// x, yはそれぞれの比率です。両方の小さい方を使わないと
			// 所定のサイズに収まらないので、小さい方を取得します。
			// 結果として長いほうに合わせていそうに見えるのは、
			// 画像が長方形で、アスペクト比を崩さないため。
			double ratio = x < y ? x : y;

			// 出力サイズを拡大率で算出した結果に合わせる
			double dstWidth = srcRect.Width * ratio;
			double dstHeight = srcRect.Height * ratio;

			// 期待サイズと出力画像値の差を算出
			int left = (int)((dstWidth - dstSize.Width) / 2.0d);
			// Example: srcRect 400 by 400 and dstSize 200 by 100 give ratios 0.5 and 0.25. The
			// ratio is 0.25, the scaled size is 100 by 100, left is (100 - 200) / 2 = -50 and top
			// is 0. The offset is zero on the axis whose ratio was chosen and negative or zero on
			// the other, and it positions the destination rectangle passed to the library.
			int top  = (int)((dstHeight - dstSize.Height) / 2.0d);
			Point lp = new Point(left, top);

			Bitmap retBmp = new Bitmap(dstSize.Width, dstSize.Height);
			using (Graphics graph = System.Drawing.Graphics.FromImage(retBmp)) {
				IntPtr destHandle = graph.GetHdc();
				try {
					// Any exception from the library makes the method return null instead of the
					// bitmap. The finally block releases the hdc either way, and using disposes
					// the Graphics.
					CControllerLib.GetBitmap(fileName, srcRect, layer, destHandle, new Rectangle(lp, dstSize));
				}
				catch {
					retBmp = null;
				}
				finally {
					graph.ReleaseHdc();
				}
			}
            return retBmp;
		}

		public void Print(PrintPageEventArgs e, Rectangle imageRect, Rectangle pageRect)
		{
			// A print request made while another is still waiting cancels this page instead of
			// waiting.
			if (m_flgLockPrint) {
				// 処理を中断
				e.Cancel = true;
				return;
			}
			// e、srcRect、destRectチェック
			if (EventArgs.Empty == e || (e == null)) {
				// e is compared with EventArgs.Empty by reference, and null is rejected too. All
				// three checks run before the lock is taken, so a throw leaves the lock clear.
				throw new ArgumentException();
			}
			if (Rectangle.Empty == imageRect || imageRect.Width < 0 || imageRect.Height < 0) {
				throw new ArgumentException();
			}
			if (Rectangle.Empty == pageRect || pageRect.Width < 0 || pageRect.Height < 0) {
				throw new ArgumentException();
			}
			m_flgLockPrint = true;

			// Bitmap生成
			Bitmap retBmp = new Bitmap(pageRect.Width, pageRect.Height);
			// The library renders imageRect into a bitmap the size of pageRect starting at 0,0;
			// the page's offset is applied only when the bitmap is drawn onto the printer Graphics
			// below.
			Graphics graph = System.Drawing.Graphics.FromImage(retBmp);
			// BitmapのDCハンドルを取得してライブラリに渡す
			IntPtr destHandle = graph.GetHdc();

			// ライブラリに「画像を取得して貰うように依頼する」
			ctrlLib.Print(destHandle, imageRect, new Rectangle(new Point(0, 0), pageRect.Size));

			// ここから「画像が返ってくるのを待つ」処理
			while (!m_flgGetPrint) {
				// The same polling as in GetBitmap, ended when WndProc sets m_flgGetPrint on the
				// completion message.
				Thread.Sleep(100);
				Application.DoEvents();
			}

			// 画像取得終了の通知(m_flgGetPrintを戻す)
			ctrlLib.ReleaseBitmapDC();

			m_flgGetPrint = false;

			// ロックを解除
			m_flgLockPrint = false;

			// Bitmapを返す
			graph.ReleaseHdc();
			graph.Dispose();
			// The finished bitmap is drawn into pageRect on the printer's Graphics and then
			// disposed; HasMorePages set to false ends the job after this page.
			e.Graphics.DrawImage(retBmp, pageRect);
			retBmp.Dispose();
			e.HasMorePages = false;
			m_flgLockPrint = false;
		}

		#endregion METHODS_API_LOCAL
		#region EVNETHANDLER_API_LOCAL

		/// <summary>
		/// ImageLoaded
		/// </summary>
		public event System.EventHandler ImageLoaded;
		/// <summary>
		/// Raised from WndProc only for the first image update after a new file name.
		/// </summary>
		protected void OnImageLoaded(System.EventArgs e)
		{
			if (ImageLoaded != null) {
				ImageLoaded(this, e);
			}
		}	

		public event EventHandler ImageUpdated;
		/// <summary>
		/// Raised from WndProc for later updates of the same file, right after ImageUpdating.
		/// </summary>
		protected void OnImageUpdated(EventArgs e) {
			if (ImageUpdated != null) {
				ImageUpdated(this, e);
			}
		}

		internal event EventHandler FileChanged;
		/// <summary>
		/// Raised by the FilePath setter before the library opens the file.
		/// </summary>
		protected void OnFileChanged() {
			if (FileChanged != null) {
				FileChanged(this, EventArgs.Empty);
			}
		}

		internal event EventHandler ImageUpdating;
		protected void OnImageUpdating() {
			if (ImageUpdating != null) {
				ImageUpdating(this, EventArgs.Empty);
			}
		}

		internal event EventHandler ImagePanned;
		protected void OnImagePanned() {
			if (ImagePanned != null) {
				ImagePanned(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// RegionSelected
		/// </summary>
		public event RegionSelectedEventHandler RegionSelected;
		/// <summary>
		/// The regions are read again from the library here, replacing what the caller put in e,
		/// and only when a handler is attached.
		/// </summary>
		protected void OnRegionSelected(RegionSelectedEventArgs e) {
			if (RegionSelected != null) {
				e.SelectedRegion = this.SelectedRegion;
				e.SelectedSrcRegion = this.SelectedSrcRegion;
				RegionSelected(this, e);
			}
		}

		public event EventHandler TelescopeClosed;
		protected void OnTelescopeClosed(EventArgs e) {
			if (TelescopeClosed != null) {
				TelescopeClosed(this, e);
			}
		}

		protected override void WndProc( ref Message m )
		{
			long position;
			switch(m.Msg)
			{
			case(0x0200): // WM_MOUSEMOVE
				position = (long)m.LParam;
				// wParam carries the MK_ button flags, and shifting them left 20 bits lines them
				// up with MouseButtons; for example MK_LBUTTON 0x1 becomes 0x100000, which is
				// MouseButtons.Left. lParam holds x in its low 16 bits and y in the next 16.
				OnMouseMove(new MouseEventArgs((MouseButtons) (int) (m.WParam.ToInt64() << 20), 0, (int) (position & 0xFFFF), (int) ((position >> 16) & 0xFFFF), (int) 0));
				// Returning here skips base.WndProc, so the event built above is the only handling
				// this message gets.
				return;

			case(0x0201): // WM_LBUTTONDOWN
			case(0x0204):	// WM_RBUTTONDOWN
				position = (long)m.LParam;
				OnMouseDown(new MouseEventArgs((MouseButtons) (int) (m.WParam.ToInt64() << 20), 0, (int) (position & 0xFFFF), (int) ((position >> 16) & 0xFFFF), (int) 0));
				return;
			
			case(0x0202): // WM_LBUTTONUP
			case(0x0205):	// WM_RBUTTONUP
				position = (long)m.LParam;
				// wParam no longer holds the released button, so its MK_ flag (MK_LBUTTON 0x1 or
				// MK_RBUTTON 0x2) is added from the message.
				OnMouseUp(new MouseEventArgs((MouseButtons) (int) ((m.WParam.ToInt64() | (m.Msg == 0x0202 ? 0x1 : 0x2)) << 20), 0, (int) (position & 0xFFFF), (int) ((position >> 16) & 0xFFFF), (int) 0));
				return;
			
			case(0x0465):	// WM_TELESCOPECLOSE
			{
					// The field is cleared directly rather than through the Telescope property, so
					// the library is not told to close a window that has already closed.
					if(telescope) {
						telescope = false;
					}
					OnTelescopeClosed(EventArgs.Empty);
			}
				break;

			case(0x0467): // WM_ORIGINALIMAGEUPDATE
			{
					// The first update after the file name changes raises ImageLoaded and records
					// the name; later updates raise ImageUpdating and then ImageUpdated. Example:
					// after FilePath is set to "a.jp2", the first message raises ImageLoaded and
					// stores "a.jp2", and the next raises ImageUpdated.
					if (string.IsNullOrEmpty(m_his_filepath) || !m_his_filepath.Equals(filepath)) {
						OnImageLoaded(EventArgs.Empty);
						m_his_filepath = filepath;
					}
					else {
						OnImageUpdating();
						OnImageUpdated(EventArgs.Empty);
					}
			}
				break;

			case(0x0469):	// WM_REGIONSELECT
			{
					// The regions are filled here and then again inside OnRegionSelected.
					RegionSelectedEventArgs e = new RegionSelectedEventArgs();
					e.SelectedRegion = SelectedRegion;
					e.SelectedSrcRegion = SelectedSrcRegion;
					OnRegionSelected(e);
			}
				break;
			
			// Marks completion of a pending GetBitmap or Print. If both are pending, the GetBitmap
			// wait is released first, and the print wait needs a later message.
			case (0x046A):	// WM_GETBITMAP
				if (m_flgLockGetBitmap) {
					m_flgGetBitmap = true;
				}
				else if (m_flgLockPrint) {
					m_flgGetPrint = true;
				}
				break;
			}

			// Every message that did not return above, including the custom ones, still reaches
			// the base Control.
			base.WndProc (ref m);
		}
		#endregion EVNETHANDLER_API_LOCAL
		#region WINDOWS_FORM
		/// <summary>
		/// Initializes a new instance of the <see cref="JuGeMuViewer"/> class.
		/// </summary>
		public JuGeMuViewer( )
		{

			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent( );

			// Uses this class's own DesignMode property. Reading Handle creates the window so the
			// library can draw into it, and mouse mode 0 is None. Any exception leaves ctrlLib
			// null, after which every property works on its field alone.
			if(this.DesignMode == false) {
				try {
					// コントロールライブラリクラスのインスタンス生成
					ctrlLib = new CControllerLib( );
					if( ctrlLib == null ) {
						// ライブラリファイル不在
						throw new DllNotFoundException( );
					}
					// コントロールライブラリの初期化
					ctrlLib.CreateArea( this.Handle );
					// マウスモードの初期化
					ctrlLib.SetMouseMode( 0 );
				}
				catch(DllNotFoundException ex) {
					ctrlLib = null;
					System.Console.WriteLine( ex.Message );
				}
				catch(Exception ex) {
					ctrlLib = null;
					System.Console.WriteLine( ex.Message );
				}
			}
		}

		protected override void InitLayout( )
		{
			base.InitLayout( );
		}

		#region DESIGN MODE CHECK

		/// <summary>
		/// Hides the base DesignMode so that LicenseManager design time, or a host process named
		/// DEVENV, also counts as design mode. The base property alone is false while the
		/// constructor runs.
		/// </summary>
		private bool DesignMode {
			get {
				bool retVal = base.DesignMode;
				if( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) {
					retVal = true;
				}
				else if( Process.GetCurrentProcess( ).ProcessName.ToUpper( ).Equals( "DEVENV" ) ) {
					// This doesn't work when you're within a User Control
					retVal = true;
				}
				return retVal;
			}
		}
		#endregion DESIGN MODE CHECK

		#region OVERRIDE
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) {
				components.Dispose( );
			}
			// ctrlLib is set to null so that property access after disposal falls back to the
			// fields.
			if( disposing && ctrlLib != null ) {
				ctrlLib.Dispose( );
				ctrlLib = null;
			}
			base.Dispose( disposing );
		}

        ~JuGeMuViewer()
        {
            // The finalizer also disposes the library when it is still set.
            if (ctrlLib != null)
            {
                 ctrlLib.Dispose();
            }
        }

		#endregion OVERRIDE
		#region PAINT

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );

			// One pixel is taken off because DrawRectangle covers width + 1 pixels. A 100 by 100
			// control gets a 99 by 99 rectangle covering pixels 0 to 99, so the black border stays
			// inside the client area.
			Rectangle rect = new 
				Rectangle(0, 0, 
					this.ClientRectangle.Width - 1, 
					this.ClientRectangle.Height - 1
				);
			Graphics g = e.Graphics;
			Pen p = new Pen( Color.Black );
			g.DrawRectangle( p, rect ); 
			p.Dispose( );
		}
		#endregion PAINT

		#region COMPONENTS

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent( )
		{
			this.SuspendLayout();
			//
			// JuGeMuViewer
			//
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Size = new System.Drawing.Size(100, 100);
			this.Resize += new System.EventHandler(this.JuGeMuViewer_Resize);
			this.ResumeLayout(false);
		}
		#endregion
			#endregion COMPONENTS
		#endregion WINDOWS_FORM
		#region MYFORM_EVENT
		private void JuGeMuViewer_Resize( object sender, EventArgs e )
		{
			if( this.DesignMode == false && ctrlLib != null ) {
				// The library is given the window handle on each resize so its drawing area
				// follows the control.
				ctrlLib.Resize( this.Handle );
			}
		}
		#endregion MYFORM_EVENT
	}
}

using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;

namespace PRISABEX.DesignControls.Controls
{
	public enum DesignPanelSpecialBorderStyle
	{
		Raised,
		Sunken
	};
	public enum DesignPanelSpecialBorderEffect
	{
		Normal,
		Extra
	};

	[ToolboxItem(true)]
	[DefaultEvent("Click")]
	[DefaultProperty("Text")]
	[ToolboxBitmap(typeof(DesignPanel))]
	public class DesignPanel : Panel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;
		private Bitmap _objBitmap;
		private DesignPanelSpecialBorderStyle _borderStyle;
		private DesignPanelSpecialBorderEffect _borderEffect;
		private bool _IsIdle;
		private bool _IsInitialized;

		#region Properties

		[Category("Appearance"),Description("Specifies the 3D border style")] 
		public DesignPanelSpecialBorderStyle BorderStyle3D
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				_borderStyle = value;
				// Before InitLayout only the field is stored. The bitmap is first loaded there, so
				// designer-set properties do not each load a resource.
				if(_IsInitialized)
				{
					LoadBitmap();
					this.Invalidate(false);
				}
			}
		}

		[Category("Appearance"),Description("Specifies the 3D border effect")] 
		public DesignPanelSpecialBorderEffect BorderEffect3D
		{
			get
			{
				return _borderEffect;
			}
			set
			{
				_borderEffect = value;
				if(_IsInitialized)
				{
					LoadBitmap();
					this.Invalidate(false);
				}
			}
		}

        /// <summary>
        /// Hidden, and obsolete as an error, because the panel paints its own border bitmap.
        /// </summary>
        [Browsable(false), Obsolete("Not supported", true)]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		#endregion

		/// <summary>
		/// Create a panel for the specified bitmap.
		/// </summary>
		public DesignPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Load Bitmap

		/// <summary>
		/// Picks the border bitmap from style and effect, scales it to the current size and cuts the
		/// panel's shape from it.
		/// </summary>
		private void LoadBitmap()
		{
            Assembly _objAssembly=Assembly.GetAssembly(typeof(DesignPanel));

			// Keeps the panel at least 10x10. Setting Width or Height raises Resize, which queues
			// one more idle reload once initialized.
			if(Width < 10)
			{
				Width=10;
			}
			if(Height < 10)
			{
				Height=10;
			}

            string resName = "";
            switch (BorderStyle3D)
            {
                case DesignPanelSpecialBorderStyle.Raised:
                    resName = "label_2.bmp";
                    if (BorderEffect3D == DesignPanelSpecialBorderEffect.Extra)
                    {
                        resName = "label_4.bmp";
                    }
                    // Resource names have no namespace prefix. A missing resource makes this load
                    // throw.
                    _objBitmap = (Bitmap)Image.FromStream(_objAssembly.GetManifestResourceStream(resName));
                    break;
                case DesignPanelSpecialBorderStyle.Sunken:
                    resName = "label_1.bmp";
                    if (BorderEffect3D == DesignPanelSpecialBorderEffect.Extra)
                    {
                        resName = "label_3.bmp";
                    }
                    _objBitmap = (Bitmap)Image.FromStream(_objAssembly.GetManifestResourceStream(resName));
                    break;
            }
            _objBitmap = Common.ScaleBitmap(_objBitmap, Width, Height);
            // The shape is rebuilt with each new bitmap, not on paint: setting Region redraws the
            // window. Magenta pixels are cut out of the control.
            this.Region = Common.BitmapToRegion(_objBitmap, Color.FromArgb(255, 0, 255), TransparencyMode.ColorKeyTransparent);
		}
		#endregion

		protected override void InitLayout()
		{
			base.InitLayout();
			// Set before loading, so later property changes and resizes reload the bitmap.
			_IsInitialized=true;
			LoadBitmap();
		}

		//To Get the new image when width or height changed 
		private void OnIdle(object sender, EventArgs e)
		{
			// Remove the handler since we don't need lots of resizes
			_IsIdle=false;
			// Unsubscribing makes one reload serve a burst of resizes. Clearing _IsIdle lets the
			// next resize queue again.
			Application.Idle-=new EventHandler(OnIdle);
			LoadBitmap();
			this.Invalidate(false);
		}

		//This is my Paint Handler
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Any drawing failure leaves the panel unpainted instead of throwing. This includes
			// _objBitmap still being null before InitLayout.
			try
			{			
				GraphicsUnit _units = GraphicsUnit.Pixel;		
                System.Drawing.Graphics _objGraphics = System.Drawing.Graphics.FromImage(_objBitmap);
				Rectangle _BitmapSpecs = Rectangle.Truncate(_objBitmap.GetBounds(ref _units));			
				// Changes the cached bitmap itself, so the gray key stays transparent on every
				// later paint.
				_objBitmap.MakeTransparent(Color.FromArgb(211,211,211));	//Gray
				if(this.Enabled)
					e.Graphics.DrawImage(_objBitmap,_BitmapSpecs,0,0,_objBitmap.Width,_objBitmap.Height,GraphicsUnit.Pixel);
				else
					ControlPaint.DrawImageDisabled( e.Graphics,_objBitmap, 0, 0, Color.FromArgb(240,242,243) );
			}
			catch
			{
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Before InitLayout resizes are ignored. After it, at most one idle reload is pending
			// at a time.
			if( ! _IsIdle && _IsInitialized)
            {
				_IsIdle=true;
				Application.Idle+=new EventHandler(OnIdle);
            }
			base.OnResize( e );
        }

		#region Dispose,InitializeComponent
		
		// Clean up any resources being used.

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.BackColor = Color.Transparent;
		}
        #endregion
    }
}

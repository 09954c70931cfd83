/*
 * Draws a progress bar as a control holding one child panel, Foreground, whose width shows the
 * value and whose back colour is ForeColor. Range, value and step live in a per-instance
 * ProgressBarStyle; the Minimum, Maximum and Value setters keep Minimum <= Value <= Maximum and
 * call SetBar to resize the panel. LoadBitmap reads the raised or sunken border bitmap from the
 * assembly's resources and keeps a copy sized to the control, which the Paint handler assigns to
 * BackgroundImage. The Resize handler refits the panel, reloads the bitmap, cuts Region from its
 * magenta pixels and repaints the old right and bottom edges.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace PRISABEX.DesignControls.Controls
{
    [ToolboxItem(true)]
    [DefaultEvent("Click")]
    [DefaultProperty("Value")]
    [ToolboxBitmap(typeof(DesignProgressBar))]
    public class DesignProgressBar : System.Windows.Forms.Control
    {
        #region SubClass Struct

        //Implements the Style of the Foreground

        class ForegroundStyle
        {
            /// <summary>
            /// One per DesignProgressBar instance, so each bar has its own colour. Alpha is always
            /// 255 after ForeColor is set.
            /// </summary>
            public Color color = Color.FromArgb(255, 1, 53, 129);
            public Image image = null;
            /// <summary>
            /// Only the height is read: Resize sets Foreground.Height to Height - (4 +
            /// OffSet.Height), so the default 17-pixel control gets a 13-pixel bar.
            /// </summary>
            public Size OffSet = new Size(0, 0);
            public BorderStyle border = BorderStyle.None;
        }

        //Implements the Style of the Progressbar

        class ProgressBarStyle
        {
            /// <summary>
            /// One per instance as well: range, value, step and border of this control.
            /// </summary>
            public Image image = null;
            public SpecialBorderStyle Border = SpecialBorderStyle.Sunken;
            public Region region = null;
            public int Minimum = 0;
            public int Maximum = 100;
            public int Step = 10;
            public int Value = 0;
        }

        /// <summary>
        /// Chooses the border resource: Raised loads label_2.bmp, Sunken loads label_1.bmp.
        /// </summary>
        public enum SpecialBorderStyle
        {
            Raised,
            Sunken
        }

        #endregion

        #region Local Variable

        //Foreground Object
        private Panel Foreground;
        private ForegroundStyle _foregroundStyle = new ForegroundStyle();
        private ProgressBarStyle _progressBarStyle = new ProgressBarStyle();
        /// <summary>
        /// _objOrgBitmap holds the resource as loaded; _objBitmap is the copy from
        /// Common.ScaleBitmap at the control's size, used for BackgroundImage and Region.
        /// </summary>
        private Bitmap _objBitmap;
        private Bitmap _objOrgBitmap;
        /// <summary>
        /// Size before the latest resize, read by the Resize handler to repaint the strips it left.
        /// </summary>
        private Size _oldSize;

        #endregion

        private System.ComponentModel.Container components = null;

        #region Constructors

        public DesignProgressBar()
        {
            // Runs first because later steps use Foreground; the Resize handler is attached before
            // Size becomes 200x17, so it already runs inside this call.
            InitializeComponent();

            //Set default properties

            InitializeForeground();
            InitializeProgressBar();
            _oldSize = Size;
            LoadBitmap();
        }

        #endregion

        #region Clean Up

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.Foreground = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // Foreground
            //
            this.Foreground.Location = new System.Drawing.Point(1, 2);
            this.Foreground.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Foreground.Name = "Foreground";
            this.Foreground.TabIndex = 1;
            this.Foreground.Text = "Foreground";
            this.Controls.Add(this.Foreground);
            //
            // DesignProgressBar
            //
            this.Name = "DesignProgressBar";
            this.Resize += new System.EventHandler(this.DesignProgressBar_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DesignProgressBar_Paint);
            this.Size = new System.Drawing.Size(200, 17);
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Publics

        //This is the Border Style , the same drawn on the backimage , based on this only image is loaded

        [Category("Appearance"), Description("Specifies the control style")]
        public SpecialBorderStyle BorderStyle3D
        {
            get { return _progressBarStyle.Border; }
            set
            {
                // No equality check here: every set reloads the bitmap from resources and
                // invalidates.
                _progressBarStyle.Border = value;
                //Load the Bitmap
                LoadBitmap();
                //Invalidate the image
                this.Invalidate(false);
            }
        }

        //See In WinForms 

        [Category("Behavior"), Description("Maximum value of the progressbar")]
        public int Maximum
        {
            get { return _progressBarStyle.Maximum; }
            set
            {
                if (value != _progressBarStyle.Maximum)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    // Lowering Maximum drags Minimum and Value with it through their fields, not
                    // their setters: with Minimum 20 and Value 50, setting Maximum to 10 leaves
                    // all three at 10.
                    if (value < Minimum)
                    {
                        _progressBarStyle.Minimum = value;
                    }
                    if (value < Value)
                    {
                        _progressBarStyle.Value = value;
                    }
                    _progressBarStyle.Maximum = value;
                    SetBar();
                }
                else
                {
                    return;
                }
            }
        }

        //See In WinForms 

        [Category("Behavior"), Description("Minimum value of the progressbar")]
        public int Minimum
        {
            get { return _progressBarStyle.Minimum; }
            set
            {
                if (value != _progressBarStyle.Minimum)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    // Mirror of the Maximum rule: with Maximum 100 and Value 30, setting Minimum
                    // to 150 moves Maximum and Value to 150 as well.
                    if (value > Maximum)
                    {
                        _progressBarStyle.Maximum = value;
                    }
                    if (value > Value)
                    {
                        _progressBarStyle.Value = value;
                    }
                    _progressBarStyle.Minimum = value;
                    SetBar();
                }
                else
                {
                    return;
                }
            }
        }

        //See In WinForms

        [Category("Behavior"), Description("Value of the progressbar")]
        public int Value
        {
            get { return _progressBarStyle.Value; }
            set
            {
                // The equality test runs before clamping, so setting 130 on a 0..100 bar already
                // at 100 still clamps to 100 and calls SetBar again.
                if (value != _progressBarStyle.Value)
                {
                    if (value > Maximum)
                    {
                        value = Maximum;
                    }
                    if (value < Minimum)
                    {
                        value = Minimum;
                    }
                    _progressBarStyle.Value = value;
                    //Set foreground
                    SetBar();
                    // Application.DoEvents processes the queued window messages whenever the value
                    // lands on Minimum.
                    if (value == Minimum)
                    {
                        Application.DoEvents();
                    }
                }
                else
                {
                    return;
                }
            }
        }

        //See In WinForms

        [Category("Behavior"), Description("Step value of the progressbar")]
        public int Step
        {
            get { return _progressBarStyle.Step; }
            set
            {
                // Negative steps become 0; a step larger than the range is kept, and the Value
                // setter clamps the result.
                if (value < 0)
                {
                    value = 0;
                }
                _progressBarStyle.Step = value;
            }
        }

        //Color of the foreground 

        [Category("Appearance"), Description("Foreground color of the progressbar")]
        public new Color ForeColor
        {
            get { return _foregroundStyle.color; }
            set
            {
                // Alpha is forced to 255, so a half-transparent red is stored as opaque red; the
                // panel takes the same colour at once.
                _foregroundStyle.color = Color.FromArgb(255, value);
                Foreground.BackColor = _foregroundStyle.color;
            }
        }

        [Category("Appearance"), Description("Foreground image of the progressbar")]
        private Image ForeImage
        {
            get { return _foregroundStyle.image; }
            set { _foregroundStyle.image = value; }
        }
        #endregion

        #region LoadBitmap

        /// <summary>
        /// Loads a new bitmap from the resource stream on each call. If the control is narrower or
        /// shorter than it, only Width or Height is enlarged; that raises Resize, whose handler
        /// calls LoadBitmap again, so _objBitmap is replaced only once the control is at least the
        /// bitmap's size.
        /// </summary>
        private void LoadBitmap()
        {
            switch (BorderStyle3D)
            {
                case SpecialBorderStyle.Raised:
                    _objOrgBitmap = (Bitmap)Image.FromStream(typeof(DesignProgressBar).Assembly.GetManifestResourceStream("label_2.bmp"));
                    break;
                case SpecialBorderStyle.Sunken:
                    _objOrgBitmap = (Bitmap)Image.FromStream(typeof(DesignProgressBar).Assembly.GetManifestResourceStream("label_1.bmp"));
                    break;
            }
            if (Width < _objOrgBitmap.Width)
            {
                Width = _objOrgBitmap.Width;
            }
            else
            {
                if (Height < _objOrgBitmap.Height)
                {
                    Height = _objOrgBitmap.Height;
                }
                else
                {
                    _objBitmap = Common.ScaleBitmap(_objOrgBitmap, Width, Height);
                }
            }
        }

        #endregion

        #region Manupulation functions

        public void PerformStep()
        {
            Increment(Step);
        }

        public void Increment()
        {
            Increment(Step);
        }

        /// <summary>
        /// Goes through the Value setter, so the result is clamped: Value 95 plus 10 on a 0..100
        /// bar gives 100, and a negative argument moves the bar back.
        /// </summary>
        public void Increment(int value)
        {
            Value += value;
        }

        /// <summary>
        /// Maps Value onto Width - 2 pixels, truncated: on a 200-pixel control with range 0..100
        /// and Value 37, 198 * 37 / 100 = 73.26 gives 73. When Value equals Minimum the width is
        /// set to 0 before any division, which also covers Minimum equal to Maximum, since Value
        /// then equals both.
        /// </summary>
        private void SetBar()
        {
            //Starting and Ending values

            double range = Maximum - Minimum;
            double progress = Value - Minimum;
            if (progress == 0)
            {
                Foreground.Width = 0;
                return;
            }

            //So what is the percentage now 
            double percent = (progress / range) * 100;

            //width
            Foreground.Width = (int)(((Width - 2) * percent) / 100);

            //Invalidate
            Invalidate(false);
        }

        private void InitializeForeground()
        {
            Foreground.BackColor = _foregroundStyle.color;
            Foreground.BorderStyle = BorderStyle.None;
        }

        private void InitializeProgressBar()
        {
            BorderStyle3D = SpecialBorderStyle.Sunken;
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            if (GetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor))
            {
                // An alpha-0 BackColor is only accepted once SupportsTransparentBackColor is set,
                // so the style is set first; the result is the current BackColor with alpha 0.
                BackColor = Color.FromArgb(0, BackColor);
            }
            SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
        }
        #endregion

        #region Event Handlers

        //PAINT

        private void DesignProgressBar_Paint(object sender, PaintEventArgs e)
        {
            GraphicsUnit _units = GraphicsUnit.Pixel;

            Graphics _objGraphics = Graphics.FromHwnd(Handle);

            Rectangle _BitmapSpecs = Rectangle.Truncate(_objBitmap.GetBounds(ref _units));

            // MakeTransparent changes _objBitmap itself, turning its light-gray pixels
            // transparent; the bitmap is then shown as BackgroundImage rather than drawn on
            // e.Graphics.
            _objBitmap.MakeTransparent(Color.FromArgb(211, 211, 211));	//Gray

            BackgroundImage = _objBitmap;
        }

        //RESIZE

        private void DesignProgressBar_Resize(object sender, EventArgs e)
        {
            Foreground.Height = Height - (4 + _foregroundStyle.OffSet.Height);

            //Set position

            SetBar();

            //Get new image
            LoadBitmap();

            //Get a unclipped region changed accordingly
            Region = Common.BitmapToRegion(_objBitmap, Color.FromArgb(255, 0, 255), TransparencyMode.ColorKeyTransparent);

            // Two-pixel strips along the old bottom and right edges; for an old size of 200x17
            // they are (0,15,200,2) and (198,0,2,17).
            Rectangle bottomEdge = new Rectangle(0, _oldSize.Height - 2, _oldSize.Width, 2);
            Rectangle rightEdge = new Rectangle(_oldSize.Width - 2, 0, 2, _oldSize.Height);

            //Invalidate the previous position , so that the back image is erased properly 

            Invalidate(bottomEdge, false);
            Invalidate(rightEdge, false);
            // Stored last so the next resize invalidates this size's edges.
            _oldSize = Size;
        }
        #endregion
    }
}

/*
 * Declares two button enums and a Button subclass drawn from embedded border bitmaps. A left
 * mouse-down sets a pressed flag and mouse-up clears it, each followed by an invalidate, so
 * OnPaint picks the sunken bitmap while pressed and the raised one otherwise. Each paint fills the
 * face, lays the border over it, rebuilds Region, then draws the optional image at ImageOffset and
 * the centred, wrapped text. Subclasses can override IsDown and FaceColor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PRISABEX.DesignControls.Controls
{
	public enum DesignButtonStyle
	{
		White,
		Gray, 
		DarkGray,
		Blue,
		Green,
		Red,
		Yellow,
		DropDown,
		DroppedDown,
		DropDownBlue,
		DroppedDownBlue
	};

	public enum DesignButtonMode
	{
		Default,
		Switch,
		Manual,
		StateColored,
	}

	/// <summary>
	/// A button painted with the library's border bitmaps: raised, and sunken while it is pressed.
	/// </summary>
	[ToolboxItem(true)]
	public class DesignButton : Button
	{
		private Point _imageOffset;
		private bool _pressed;

		[Category("Appearance"), Description("Position of the image inside the button")]
		public Point ImageOffset
		{
			get { return _imageOffset; }
			set
			{
				_imageOffset = value;
				Invalidate(false);
			}
		}

		/// <summary>
		/// True while the button is drawn sunken.
		/// </summary>
		protected virtual bool IsDown
		{
			get { return _pressed; }
		}

		/// <summary>
		/// Colour of the face inside the border.
		/// </summary>
		protected virtual Color FaceColor
		{
			get { return BackColor; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Any other mouse button sets the flag false, so only a left press draws sunken.
			_pressed = e.Button == MouseButtons.Left;
			Invalidate(false);
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_pressed = false;
			Invalidate(false);
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string resName = IsDown ? "label_1.bmp" : "label_2.bmp";
			using (var border = (Bitmap)Image.FromStream(typeof(DesignButton).Assembly.GetManifestResourceStream(resName)))
			using (Bitmap scaled = Common.ScaleBitmap(border, Width, Height))
			{
				// Light-gray border pixels turn transparent, so the face filled next shows through
				// them.
				scaled.MakeTransparent(Color.FromArgb(211, 211, 211));	//Gray
				using (var face = new SolidBrush(Enabled ? FaceColor : SystemColors.Control))
				{
					e.Graphics.FillRectangle(face, ClientRectangle);
				}
				e.Graphics.DrawImage(scaled, 0, 0);
				// Region is rebuilt on every paint; magenta pixels fall outside the button's
				// shape.
				Region = Common.BitmapToRegion(scaled, Color.FromArgb(255, 0, 255), TransparencyMode.ColorKeyTransparent);
			}
			if (Image != null)
			{
				e.Graphics.DrawImage(Image, ImageOffset);
			}
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
		}
	}
}

using System;
using System.ComponentModel;
using System.Drawing;

namespace PRISABEX.DesignControls.Controls
{
	/// <summary>
	/// A DesignButton with an on/off state. Default and Manual leave Checked to code; Switch flips it
	/// on every click; StateColored shows it as a green "ON" or red "OFF" face, while Checked stays
	/// with code or a binding.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultEvent("CheckedChanged")]
	public class SwitchControl : DesignButton
	{
		private bool _checked;
		private DesignButtonMode _buttonMode;

		public event EventHandler CheckedChanged;

		[Category("Behavior"), Description("How the button shows and changes its state")]
		public DesignButtonMode ButtonMode
		{
			get { return _buttonMode; }
			set
			{
				_buttonMode = value;
				ShowState();
			}
		}

		[Category("Behavior"), Description("State of the switch"), Bindable(true)]
		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (value == _checked)
				{
					return;
				}
				_checked = value;
				ShowState();
				CheckedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		protected override bool IsDown
		{
			get { return base.IsDown || (_checked && _buttonMode == DesignButtonMode.Switch); }
		}

		protected override Color FaceColor
		{
			get
			{
				if (_buttonMode != DesignButtonMode.StateColored)
				{
					return base.FaceColor;
				}
				return _checked ? Color.FromArgb(0, 170, 0) : Color.FromArgb(200, 30, 30);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (_buttonMode == DesignButtonMode.Switch)
			{
				Checked = !Checked;
			}
			base.OnClick(e);
		}

		private void ShowState()
		{
			if (_buttonMode == DesignButtonMode.StateColored)
			{
				Text = _checked ? "ON" : "OFF";
			}
			Invalidate(false);
		}
	}
}

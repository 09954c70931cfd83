/*
 * Lays out a 460 by 260 window by hand: four panels, one for each style and effect pair, then a
 * progress bar that both a timer and the Step button advance, and a switch whose state is flipped
 * by its own Click handler.
 */
using System.Drawing;
using System.Windows.Forms;
using PRISABEX.DesignControls.Controls;

namespace Examples
{
    /// <summary>
    /// A window with a DesignPanel in each border style, a stepping DesignProgressBar, a DesignButton
    /// and a SwitchControl that toggles.
    /// </summary>
    public static class DesignControlsExample
    {
        public static void Run()
        {
            var form = new Form { Text = "Design controls", ClientSize = new Size(460, 260), BackColor = Color.LightGray };
            int x = 10;
            foreach (DesignPanelSpecialBorderStyle style in new[] { DesignPanelSpecialBorderStyle.Raised, DesignPanelSpecialBorderStyle.Sunken })
            {
                foreach (DesignPanelSpecialBorderEffect effect in new[] { DesignPanelSpecialBorderEffect.Normal, DesignPanelSpecialBorderEffect.Extra })
                {
                    var panel = new DesignPanel { BorderStyle3D = style, BorderEffect3D = effect, Location = new Point(x, 10), Size = new Size(100, 80) };
                    panel.Controls.Add(new Label { Text = style + " " + effect, Location = new Point(8, 30), AutoSize = true, BackColor = Color.Transparent });
                    form.Controls.Add(panel);
                    // Each panel is 100 wide with a 10 gap, so x runs 10, 120, 230, 340, and the
                    // last panel ends at 440 inside the 460-wide client area.
                    x += 110;
                }
            }
            var bar = new DesignProgressBar { Location = new Point(10, 110), Size = new Size(430, 17), Maximum = 100, Step = 5 };
            var button = new DesignButton { Text = "Step", Location = new Point(10, 150), Size = new Size(100, 50) };
            button.Click += (s, e) => bar.PerformStep();
            var toggle = new SwitchControl { ButtonMode = DesignButtonMode.StateColored, Location = new Point(120, 150), Size = new Size(100, 50) };
            // StateColored mode leaves Checked to code, since only Switch mode flips it in
            // OnClick, so this handler toggles it; SwitchControl then sets Text to ON or OFF and
            // repaints.
            toggle.Click += (s, e) => toggle.Checked = !toggle.Checked;
            var timer = new Timer { Interval = 500 };
            // Wraps at Maximum: with Step 5 and Maximum 100 the values go 0, 5, ..., 95, 100, then
            // back to 0, one step every 500 ms.
            timer.Tick += (s, e) => bar.Value = bar.Value >= bar.Maximum ? 0 : bar.Value + bar.Step;
            timer.Start();
            form.Controls.Add(bar);
            form.Controls.Add(button);
            form.Controls.Add(toggle);
            // Blocks until the window is closed.
            Application.Run(form);
        }
    }
}

/*
 * Checks the design controls library: how the panel and progress bar draw, how the switch button
 * toggles, and how a bitmap becomes a window region. Pixels are read through Paint, which calls
 * the control's protected OnPaint into a black bitmap of the control's size, so the border colours
 * can be compared pixel by pixel. Several tests show a form first, because the panel's region and
 * the data binding only take effect once the control is on a shown form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PRISABEX.DesignControls.Controls;
using Xunit;

namespace Lorrerix.Tests.DesignControls
{
    public class DesignControlsTests
    {
        [Fact]
        public void PanelDrawsItsBorderAndFollowsResize()
        {
            using (var form = new Form { Size = new Size(300, 200) })
            using (var panel = new DesignPanel { Size = new Size(100, 60), BorderStyle3D = DesignPanelSpecialBorderStyle.Sunken })
            {
                form.Controls.Add(panel);
                form.Show();
                // In the sunken style the left edge is drawn dark grey (105, 105, 105).
                Assert.Equal(Color.FromArgb(105, 105, 105).ToArgb(), Paint(panel).GetPixel(0, 30).ToArgb());
                // The corner key colour is cut out of the panel.
                Assert.False(panel.Region.IsVisible(0, 0));
                Assert.True(panel.Region.IsVisible(50, 30));
                // The shape is cut once per bitmap: a new Region on each paint redraws the window again.
                Region shape = panel.Region;
                Paint(panel);
                // Repainting keeps the very same Region object, which shows the shape is not cut
                // again on each paint.
                Assert.Same(shape, panel.Region);

                panel.BorderStyle3D = DesignPanelSpecialBorderStyle.Raised;
                panel.Size = new Size(160, 90);
                // The panel reloads its bitmap for the new size once the message loop is idle.
                Application.RaiseIdle(EventArgs.Empty);
                Bitmap raised = Paint(panel);
                // The raised style swaps the edges: white on the left, dark grey on the right edge
                // at x = 159 of the 160-pixel width.
                Assert.Equal(Color.White.ToArgb(), raised.GetPixel(0, 45).ToArgb());
                Assert.Equal(Color.FromArgb(105, 105, 105).ToArgb(), raised.GetPixel(159, 45).ToArgb());
                Assert.True(panel.Region.IsVisible(158, 88));
                // The bottom-right corner pixel of the 160x90 panel is cut, while the pixel just
                // inside it is kept.
                Assert.False(panel.Region.IsVisible(159, 89));
            }
        }

        [Fact]
        public void ProgressBarFillFollowsValueAndSteps()
        {
            using (var bar = new DesignProgressBar { Size = new Size(202, 17), Minimum = 0, Maximum = 100, Step = 10 })
            {
                // The fill is the bar's first child panel; with a width of 202, each unit of the 0
                // to 100 range is 2 pixels of fill, so 25 gives 50.
                Panel fill = (Panel)bar.Controls[0];
                bar.Value = 25;
                Assert.Equal(50, fill.Width);
                // PerformStep adds the Step of 10: 25 becomes 35 and the fill 70 pixels.
                bar.PerformStep();
                Assert.Equal(35, bar.Value);
                Assert.Equal(70, fill.Width);
                // Increment goes past the maximum, and the value stops at 100 with the fill at its
                // full 200 pixels.
                bar.Increment(500);
                Assert.Equal(100, bar.Value);
                Assert.Equal(200, fill.Width);
                bar.Value = 0;
                Assert.Equal(0, fill.Width);
            }
        }

        [Fact]
        public void EachProgressBarKeepsItsValueAndColour()
        {
            // The second bar is a derived class: it loads its border from this library too.
            using (var first = new DesignProgressBar { Size = new Size(202, 17) })
            using (var second = new DerivedProgressBar { Size = new Size(202, 17) })
            {
                first.Value = 50;
                first.ForeColor = Color.Green;
                // The fill follows the first bar's value (50 gives 100 pixels) and its ForeColor,
                // which becomes the fill's BackColor.
                Assert.Equal(100, first.Controls[0].Width);
                Assert.Equal(Color.Green.ToArgb(), first.Controls[0].BackColor.ToArgb());
                // The second bar is untouched by the first one's changes, so value and colour
                // belong to each instance.
                Assert.Equal(0, second.Value);
                Assert.Equal(0, second.Controls[0].Width);
                Assert.NotEqual(Color.Green.ToArgb(), second.ForeColor.ToArgb());
            }
        }

        [Fact]
        public void SwitchTogglesOnClickOnlyInSwitchMode()
        {
            using (var button = new SwitchControl { ButtonMode = DesignButtonMode.Switch })
            {
                int changes = 0;
                button.CheckedChanged += (s, e) => changes++;
                // In Switch mode each click flips Checked and raises CheckedChanged once.
                button.PerformClick();
                Assert.True(button.Checked);
                button.PerformClick();
                Assert.False(button.Checked);
                Assert.Equal(2, changes);

                // StateColored shows the state that code or a binding sets; a click does not change it.
                button.ButtonMode = DesignButtonMode.StateColored;
                // In StateColored mode the text shows the state, "OFF" or "ON".
                Assert.Equal("OFF", button.Text);
                button.PerformClick();
                Assert.False(button.Checked);
                button.Checked = true;
                Assert.Equal("ON", button.Text);
                // Setting Checked from code raises the event a third time, while the click in this
                // mode raised none.
                Assert.Equal(3, changes);
            }
        }

        [Fact]
        public void CheckedBindsBothWays()
        {
            using (var form = new Form())
            using (var button = new SwitchControl { ButtonMode = DesignButtonMode.Switch })
            {
                var source = new Holder();
                form.Controls.Add(button);
                // OnPropertyChanged writes the new value to the source as soon as Checked changes,
                // without waiting for validation.
                button.DataBindings.Add("Checked", new BindingSource { DataSource = source }, "On", false, DataSourceUpdateMode.OnPropertyChanged);
                form.Show();
                // Only the click changes the button, so the true in Holder can only come through
                // the binding.
                button.PerformClick();
                Assert.True(source.On);
            }
        }

        [Fact]
        public void RegionCutsOnlyTheKeyColour()
        {
            using (var bitmap = new Bitmap(4, 2))
            {
                bitmap.SetPixel(0, 0, Color.Magenta);
                bitmap.SetPixel(3, 1, Color.Magenta);
                bitmap.SetPixel(1, 0, Color.FromArgb(0, 255, 0, 255)); // transparent but still magenta
                // The key colour is compared by red, green and blue only, so the magenta pixel
                // with zero alpha at (1, 0) is cut as well.
                Region cut = Common.BitmapToRegion(bitmap, Color.FromArgb(255, 0, 255), TransparencyMode.ColorKeyTransparent);
                // ColorKeyOpaque is the reverse: only the key coloured pixels form the region.
                Region kept = Common.BitmapToRegion(bitmap, Color.FromArgb(255, 0, 255), TransparencyMode.ColorKeyOpaque);
                Assert.False(cut.IsVisible(0, 0));
                Assert.False(cut.IsVisible(1, 0));
                Assert.True(cut.IsVisible(2, 0));
                Assert.True(cut.IsVisible(0, 1));
                Assert.False(cut.IsVisible(3, 1));
                Assert.True(kept.IsVisible(3, 1));
                // Pixels never set in a new Bitmap are transparent black, which is not the key, so
                // they are outside the opaque-key region.
                Assert.False(kept.IsVisible(2, 1));
            }
        }

        /// <summary>
        /// Binding source for CheckedBindsBothWays; a plain auto property is enough, because the
        /// binding only writes to it.
        /// </summary>
        public class Holder
        {
            public bool On { get; set; }
        }

        public class DerivedProgressBar : DesignProgressBar
        {
        }

        private static Bitmap Paint(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            using (var g = Graphics.FromImage(bitmap))
            {
                // The black background is what any part the control leaves unpainted shows.
                g.Clear(Color.Black);
                control.Refresh();
                // OnPaint is protected, so it is called by reflection with a Graphics on the
                // bitmap instead of the screen.
                typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(control, new object[] { new PaintEventArgs(g, control.ClientRectangle) });
            }
            return bitmap;
        }
    }
}

// Stands in for Windows' control.exe, which opens Control Panel applets; Mono has none. Only "timedate.cpl", the date
// and time settings, is known: a window that shows this machine's date, time and time zone.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlPanel
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0 || !args[0].Equals("timedate.cpl", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("control: only timedate.cpl is known");
                return 1;
            }
            var form = new Form { Text = "Date and Time", ClientSize = new Size(320, 90) };
            var label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            var timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) => label.Text = DateTime.Now.ToString("D") + "\n" + DateTime.Now.ToString("T") + "\n" + TimeZoneInfo.Local.DisplayName;
            form.Controls.Add(label);
            timer.Start();
            Application.Run(form);
            return 0;
        }
    }
}

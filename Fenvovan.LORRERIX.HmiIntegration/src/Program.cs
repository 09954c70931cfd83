using System;
using System.Linq;
using System.Windows.Forms;

namespace Fenvovan.LORRERIX.HmiIntegration {
    static class Program {
        /// <summary>
        /// Shows the window; with "tray" on the command line it starts hidden behind a tray icon.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();
            var form = new FormLorrerixHmi {
                TrayIconHost = args.Contains("tray", StringComparer.OrdinalIgnoreCase)
            };
            Application.Run(form);
        }
    }
}

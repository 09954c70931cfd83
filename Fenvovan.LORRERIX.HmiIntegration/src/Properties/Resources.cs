using System.Drawing;

namespace Fenvovan.LORRERIX.HmiIntegration.Properties {
    /// <summary>
    /// The tray icons, embedded in the assembly (res/icon_*.ico).
    /// </summary>
    internal static class Resources {
        internal static Icon icon_green => Load("icon_green.ico");

        internal static Icon icon_orange => Load("icon_orange.ico");

        internal static Icon icon_red => Load("icon_red.ico");

        static Icon Load(string name) {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream(name)) {
                return new Icon(stream);
            }
        }
    }
}

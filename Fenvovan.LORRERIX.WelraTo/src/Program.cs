using System.ServiceProcess;

namespace Fenvovan.LORRERIX.WelraTo {
	public static class Program {
		public static void Main() {
			// Runs until the service stops; it must be started by the service control manager.
			ServiceBase.Run(new WelraTo());
		}
	}
}

/*
 * Passes each message and routing key unchanged to the wrapped message client.
 */
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.Mic;

namespace Fenvovan.LORRERIX.WelraTo {
	public class MicMessageClient : IMicMessageClient {
		public readonly IMessageClient MessageClient;

		public MicMessageClient(IMessageClient messageClient) {
			MessageClient = messageClient;
		}

		public void EnqueueMessage(string data, string routingKey) {
			MessageClient.EnqueueMessage(data, routingKey);
		}
	}
}

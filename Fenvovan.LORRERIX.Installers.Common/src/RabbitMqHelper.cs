/*
 * Tests a RabbitMQ broker for the installer and turns each failure into a DialogHelper with a code
 * from RabbitMqErrors. TestWhole opens and closes a connection with ConnectionCheck, then
 * EndpointCheck publishes a test message to the data_input exchange. Each kind of exception is
 * mapped to its own result. When the broker is unreachable and its host is an IPv4 literal,
 * GetQuestionableNetworkInterfaces and HelpSubnetMessage add help that lists local addresses
 * sharing no subnet with it.
 */
namespace Fenvovan.LORRERIX.Installers.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    using Fenvovan.LORRERIX.Rabbit;

    using RabbitMQ.Client;
    using RabbitMQ.Client.Exceptions;

    public class RabbitMqHelper
    {
        /// <summary>
        /// The values double as DialogHelper error codes, and the short messages show the member
        /// name, e.g. WrongCredentials - Wrong credentials.
        /// </summary>
        public enum RabbitMqErrors
        {
            BrokerIpNotCorrect = 400,
            BrokerNotAccessible = 401,
            WrongCredentials = 402,
            EndpointDoesNotExistOnBroker = 403
        }

        /// <summary>
        /// Returns null when the host is not an IP literal, or when any up, non-loopback IPv4
        /// address shares a subnet with it, since then no subnet hint is needed. Otherwise it
        /// returns every such address, which can be an empty list. An IPv6 literal parses but makes
        /// GetAsUint throw.
        /// </summary>
        public static List<UnicastIPAddressInformation> GetQuestionableNetworkInterfaces(string rabbitMqHostName)
        {
            IPAddress mxsIpAddress;
            if (!IPAddress.TryParse(rabbitMqHostName, out mxsIpAddress))
            {
                // resolving of hostname to IPv4 is not ok... we cant help here
                return null;
            }

            uint mxsAddress = GetAsUint(mxsIpAddress);

            var questionableNetworkInterfaces = new List<UnicastIPAddressInformation>();
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback && 
                    networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    var unicastIpInfos = networkInterface.GetIPProperties().UnicastAddresses;
                    foreach (var unicastIpInfo in unicastIpInfos)
                    {
                        if (unicastIpInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            uint otherAdressMask = GetAsUint(unicastIpInfo.IPv4Mask);
                            uint otherAddress = GetAsUint(unicastIpInfo.Address);

                            if ((mxsAddress & otherAdressMask) == (otherAddress & otherAdressMask))
                            {
                                return null;
                            }

                            questionableNetworkInterfaces.Add(unicastIpInfo);
                        }
                    }
                }
            }
            return questionableNetworkInterfaces;
        }

        /// <summary>
        /// Folds the four bytes in order, most significant first; e.g. bytes 1,2,3,4 give
        /// 0x01020304, which is 16909060. Any length other than 4 throws NotImplementedException.
        /// </summary>
        public static uint GetAsUint(IPAddress address)
        {
            uint result = 0;
            var bytes = address.GetAddressBytes();
            if (bytes.Length != 4)
            {
                throw new NotImplementedException("This should be IPv4 address");
            }
            foreach (var b in bytes)
            {
                result <<= 8;
                result |= b;
            }
            return result;
        }

        /// <summary>
        /// Builds a header naming the host, then one tab-indented address / mask line per
        /// candidate, joined by newlines. An empty list leaves only the header and a trailing
        /// newline.
        /// </summary>
        public static string HelpSubnetMessage(
            List<UnicastIPAddressInformation> candidates,
            string rabbitMqHostName)
        {
            string message =
                "Mxs on address [" + rabbitMqHostName + "]"
                + " is not on same subnet as any of network interaces: ";

            IEnumerable<string> interfaceDescr =
                candidates.Select(
                     x => "\t-" + x.Address.ToString() + " / " + x.IPv4Mask.ToString());

            string detail = string.Join(Environment.NewLine, interfaceDescr);
            return message + Environment.NewLine + detail;
        }


        /// <summary>
        /// The subnet hint is computed first and used by the connect-failure and generic branches;
        /// wrong credentials get fixed text instead. The inner exception's type picks the code:
        /// AuthenticationFailureException gives 402, ConnectFailureException gives 401, and any
        /// other type gives 400. With no inner exception the result is 400 with only the outer
        /// message.
        /// </summary>
        public static DialogHelper DialogHelperFromBrokerUnreachableException(
            BrokerUnreachableException ex,
            string rabbitMqHostName)
        {
            string newl = Environment.NewLine + Environment.NewLine;
            List<UnicastIPAddressInformation> candidates = GetQuestionableNetworkInterfaces(rabbitMqHostName);
            string subnetHelp = candidates != null ? HelpSubnetMessage(candidates, rabbitMqHostName) : null;

            if (ex.InnerException != null)
            {

                // Two Environment.NewLine sequences set the inner cause apart as its own
                // paragraph.
                string message = ex.Message + " " + newl + " " + ex.InnerException.Message;
                if (ex.InnerException is AuthenticationFailureException)
                {
                    return new DialogHelper(
                                 (int)RabbitMqErrors.WrongCredentials,
                                 string.Format("{0} - Wrong credentials", RabbitMqErrors.WrongCredentials),
                                 message,
                                 "Check username and / or password");
                }
                else if (ex.InnerException is ConnectFailureException)
                {
                    return new DialogHelper(
                                 (int)RabbitMqErrors.BrokerNotAccessible,
                                 string.Format("{0} - Broker not accessible", RabbitMqErrors.BrokerNotAccessible),
                                 message,
                                 subnetHelp ?? "<use diagnostics tool on MXS>");
                }
                else
                {
                    return new DialogHelper(
                                 (int)RabbitMqErrors.BrokerIpNotCorrect,
                                 string.Format("{0} - Broker IP not correct", RabbitMqErrors.BrokerIpNotCorrect),
                                 message,
                                 subnetHelp ?? "Set correct broker IP");
                }
            }

            {
                return new DialogHelper(
                             (int)RabbitMqErrors.BrokerIpNotCorrect,
                             string.Format("{0} - Broker IP not correct", RabbitMqErrors.BrokerIpNotCorrect),
                             ex.Message,
                             subnetHelp ?? "Set correct broker IP");
            }
        }

        /// <summary>
        /// Succeeds by not throwing: the connection is opened and closed at once, and any failure
        /// reaches the caller as an exception. ReconnectTimeout, in milliseconds, becomes the
        /// connection timeout.
        /// </summary>
        public static void ConnectionCheck(RabbitSettings rabbitSettings)
        {
            ConnectionFactory factory = new ConnectionFactory
            {
                HostName = rabbitSettings.HostName,
                UserName = rabbitSettings.UserName,
                Password = rabbitSettings.Password,
                VirtualHost = rabbitSettings.VirtualHost,
                AutomaticRecoveryEnabled = false,
                RequestedConnectionTimeout = TimeSpan.FromMilliseconds(rabbitSettings.ReconnectTimeout)
            };

            using (IConnection conn = factory.CreateConnection())
            {
                // This is all we need to do
            }
        }

        /// <summary>
        /// Needs the data_input exchange to exist. ExchangeDeclarePassive only checks for it, and
        /// when it is missing the broker closes the channel with NOT_FOUND, which TestWhole maps to
        /// 403.
        /// </summary>
        public static Tuple<EndPoint, EndPoint> EndpointCheck(RabbitSettings rabbitSettings)
        {
            ConnectionFactory factory = new ConnectionFactory
            {
                HostName = rabbitSettings.HostName,
                UserName = rabbitSettings.UserName,
                Password = rabbitSettings.Password,
                VirtualHost = rabbitSettings.VirtualHost,
                AutomaticRecoveryEnabled = false,
                RequestedConnectionTimeout = TimeSpan.FromMilliseconds(rabbitSettings.ReconnectTimeout)
            };

            // Takes the MAC of the first up interface in enumeration order, loopback included.
            // With no up interface, mac is null and the routing key is just .test.
            var mac = NetworkInterface
                        .GetAllNetworkInterfaces()
                        .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                        .Select(nic => nic.GetPhysicalAddress().ToString())
                        .FirstOrDefault();


            var data = new byte[] { };
            var routingKey = mac + ".test";

            using (IConnection conn = factory.CreateConnection())
            {
                IModel channel = conn.CreateModel();
                channel.ExchangeDeclarePassive("data_input");
                // Publishes an empty body with no properties under routing key MAC.test.
                channel.BasicPublish("data_input", routingKey, null, data);
                // Returns this machine's host name with the local port and the broker host with
                // the remote port; TestWhole shows both in the success detail.
                return new Tuple<EndPoint, EndPoint>(
                    new DnsEndPoint(Dns.GetHostName(), conn.LocalPort),
                    new DnsEndPoint(conn.Endpoint.HostName, conn.RemotePort));
            }
        }

        /// <summary>
        /// Both checks must pass for the Ok result. BrokerUnreachableException and
        /// OperationInterruptedException are handled on their own, before the general Exception
        /// catch turns anything else into 400.
        /// </summary>
        public static DialogHelper TestWhole(
            string rabbitMqHostName,
            string rabbitMqUserName,
            string rabbitMqPassword)
        {
            RabbitSettings rabbitSettings = null;
            try
            {
                // The virtual host is fixed to / and the connection timeout to 2000 ms.
                rabbitSettings = new RabbitSettings
                {
                    HostName = rabbitMqHostName,
                    UserName = rabbitMqUserName,
                    Password = rabbitMqPassword,
                    VirtualHost = "/",
                    ReconnectTimeout = 2000,
                    TimeBetweenSends = 100
                };

                ConnectionCheck(rabbitSettings);
                var endpoints = EndpointCheck(rabbitSettings);

                return new DialogHelper(
                     0,
                     "MXS is available",
                     string.Format("Local IP : {0}\r\nRemote IP: {1}\r\nVirtual Host: {2}", endpoints.Item1, endpoints.Item2, rabbitSettings.VirtualHost),
                     null,
                     DialogHelper.Level.Ok);
            }
            catch (BrokerUnreachableException ex)
            {
                return DialogHelperFromBrokerUnreachableException(ex, rabbitMqHostName);
            }
            catch (OperationInterruptedException ex)
            {
                // NOT_FOUND means the connection and login worked but the exchange is missing,
                // which gives 403.
                if (ex.ShutdownReason.ReplyCode == Constants.NotFound)
                {
                    return new DialogHelper(
                        (int)RabbitMqErrors.EndpointDoesNotExistOnBroker,
                        string.Format(
                            "{0} - Broker exists, but exchange is missing on it.",
                            RabbitMqErrors.EndpointDoesNotExistOnBroker),
                        "RabbitMq is running and request was authorized, but expected endpoint is missing. " +
                        "If this is hostname of MXS broker, check that MXS is up and running.",
                        "<use diagnostics tool on MXS>");
                }
                // The detail text is wrapped as RTF only when there is an inner exception; a
                // message without one stays plain.
                var message = ex.InnerException == null 
                                    ? ex.Message 
                                    : DialogHelper.WrapAsRtf(ex.Message + " \n\n " + ex.InnerException.Message);

                return new DialogHelper(
                             (int)RabbitMqErrors.BrokerIpNotCorrect,
                             string.Format("{0} - Broker IP not correct", RabbitMqErrors.BrokerIpNotCorrect),
                             message,
                             "<use diagnostics tool on MXS>");
            }
            catch (Exception ex)
            {
                // Every remaining exception is reported as 400, using the same RTF rule as above.
                var message = ex.InnerException == null
                                   ? ex.Message
                                   : DialogHelper.WrapAsRtf(ex.Message + " \n\n " + ex.InnerException.Message);

                return new DialogHelper(
                             (int)RabbitMqErrors.BrokerIpNotCorrect,
                             string.Format("{0} - Broker IP not correct", RabbitMqErrors.BrokerIpNotCorrect),
                             message,
                             "<use diagnostics tool on MXS>");
            }
        }
    }
}

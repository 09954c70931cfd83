using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Fenvovan.LORRERIX.DataAcquiring.Status.Http
{
    /// <summary>
    /// Serves the control requests over HTTP on localhost: the path names the endpoint
    /// (http://localhost:8765/GetStatus), the body holds its parameters as a query string, the answer is
    /// Helper.Evaluate's result. A failed request is logged and answered with status 500 and the error.
    /// </summary>
    public class ServerHttpController : IRpcController
    {
        private readonly IStatusEndpoint _statusEndpoint;
        private readonly IErrorLogger _errorLogger;
        private readonly IParameterParser _parameterParser = new ParameterParserHttp();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly object _answering = new object();

        public ServerHttpController(IStatusEndpoint statusEndpoint, IErrorLogger errorLogger, int port)
        {
            _statusEndpoint = statusEndpoint;
            _errorLogger = errorLogger;
            _listener.Prefixes.Add("http://localhost:" + port + "/");
            _listener.Start();
            _thread = new Thread(Listen);
            _thread.Name = "ServerHttpController";
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                lock (_answering)
                {
                    Answer(context);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var status = 200;
            string answer;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var endpoint = context.Request.Url.AbsolutePath.Trim('/');
                answer = Helper.Evaluate(_statusEndpoint, _parameterParser, endpoint, body);
            }
            catch (Exception ex)
            {
                _errorLogger.Log("HTTP request [" + context.Request.Url + "] failed.", ex, ErrorLevel.Error);
                status = 500;
                answer = ex.Message;
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                _errorLogger.Log("HTTP answer to [" + context.Request.Url + "] failed.", ex, ErrorLevel.Warning);
            }
        }

        public void Dispose()
        {
            // Waits for the answer being written (a restart asked over HTTP runs on a thread of its own).
            lock (_answering)
            {
                _listener.Close();
            }
            // A request that disposes the server (a restart) runs on its thread, which ends after answering.
            if (Thread.CurrentThread != _thread)
            {
                _thread.Join();
            }
        }
    }
}

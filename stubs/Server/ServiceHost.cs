// Stand-in for the app's web service (https://www.service.example/wcf/), which can't be had here:
// an HttpListener on 127.0.0.1 that takes Connection's POSTs to {prefix}{controller}/{action}&once={guid}
// and hands them to Service.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Chinese.Server
{
    public sealed class ServiceHost : IDisposable
    {
        readonly HttpListener listener;
        readonly Task loop;
        readonly string prefixPath;

        /// <summary>
        /// The address the server answers on, e.g. "http://127.0.0.1:5080/wcf/": the value for
        /// Connection.BaseAddress.
        /// </summary>
        public string BaseAddress { get; }

        public Service Service { get; }

        ServiceHost(string prefixUrl, string dataFolder)
        {
            BaseAddress = prefixUrl.EndsWith("/") ? prefixUrl : prefixUrl + "/";
            prefixPath = new Uri(BaseAddress).AbsolutePath;
            Service = new Service(dataFolder);
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            loop = Task.Run(Listen);
        }

        /// <summary>
        /// Starts answering on prefixUrl (e.g. "http://127.0.0.1:5080/wcf/"), keeping its data in
        /// dataFolder (seeded from the shipped Data folder the first time). Dispose stops it.
        /// </summary>
        public static ServiceHost Start(string prefixUrl, string dataFolder)
        {
            return new ServiceHost(prefixUrl, dataFolder);
        }

        /// <summary>
        /// Starts on a free port of 127.0.0.1, under /wcf/.
        /// </summary>
        public static ServiceHost Start(string dataFolder)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return Start($"http://127.0.0.1:{port}/wcf/", dataFolder);
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    // Dispose stopped the listener.
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            int status = 200;
            JsonObject reply;
            try
            {
                // The action runs up to '&' (or '?'): the "&once={guid}" part only makes the
                // address unique.
                string path = context.Request.RawUrl ?? "";
                path = path.Substring(path.StartsWith(prefixPath, StringComparison.OrdinalIgnoreCase) ? prefixPath.Length : 0);
                int end = path.IndexOfAny(new[] { '&', '?' });
                if (end >= 0)
                {
                    path = path.Substring(0, end);
                }
                path = Uri.UnescapeDataString(path).Trim('/');

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                if (context.Request.HttpMethod != "POST")
                {
                    status = 405;
                    reply = Service.Error("only POST is answered");
                }
                else
                {
                    JsonObject parameters = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject;
                    if (parameters == null)
                    {
                        status = 400;
                        reply = Service.Error("the body is not a JSON object");
                    }
                    else
                    {
                        reply = Service.Handle(path, parameters);
                        if (reply == null)
                        {
                            status = 404;
                            reply = Service.Error("unknown action: " + path);
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                status = 400;
                reply = Service.Error(e.Message);
            }
            catch (Exception e)
            {
                status = 500;
                reply = Service.Error(e.Message);
            }

            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(Service.JsonOptions));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away or the host is stopping.
            }
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
            try
            {
                loop.Wait();
            }
            catch (AggregateException)
            {
            }
        }
    }
}

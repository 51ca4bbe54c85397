/*
 * Tests Connection against a one-shot HTTP server on the loopback address. PostTo points the
 * static Connection.BaseAddress at a listener on a free port, posts, restores the old address, and
 * returns the parsed reply together with the path the server saw. The asserts fix three reply
 * shapes: a JSON object or array comes back as sent, text that is not JSON comes back as an error
 * array holding that text, and a post to a port with no listener gives an error string.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Chinese.Proxy;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Chinese.Tests
{
    public class ConnectionTests
    {
        // Answers one request on 127.0.0.1 with the given body and returns the path asked for.
        static async Task<(JContainer reply, string path)> PostTo(string body)
        {
            // Port 0 lets the operating system pick a free port, which the next lines read back,
            // so the address the client is given always points at this listener.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var server = Task.Run(async () =>
            {
                using (var client = await listener.AcceptTcpClientAsync())
                using (var stream = client.GetStream())
                {
                    var buffer = new byte[65536];
                    var request = new StringBuilder();
                    // TCP may deliver the request in pieces, so reading repeats until the blank
                    // line after the headers has arrived and the characters after it reach
                    // Content-Length. For example, a 7-character body {"a":1} sent with
                    // Content-Length 7 ends the loop once 7 characters follow the blank line. A
                    // read of 0 means the client closed, which also ends the loop.
                    while (true)
                    {
                        int n = await stream.ReadAsync(buffer, 0, buffer.Length);
                        request.Append(Encoding.UTF8.GetString(buffer, 0, n));
                        string text = request.ToString();
                        int end = text.IndexOf("\r\n\r\n");
                        if (n == 0 || (end >= 0 && text.Length - end - 4 >= ContentLength(text))) break;
                    }
                    var bytes = Encoding.UTF8.GetBytes(body);
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(head, 0, head.Length);
                    await stream.WriteAsync(bytes, 0, bytes.Length);
                    // The request line is "POST <path> HTTP/1.1", so the second space-separated
                    // token is the path the client asked for.
                    return request.ToString().Split(' ')[1];
                }
            });
            // BaseAddress is static and shared by every Connection, so it is saved and put back
            // after the post. The assembly runs its tests one at a time, so no other test sees the
            // swapped address.
            var previous = Connection.BaseAddress;
            Connection.BaseAddress = "http://127.0.0.1:" + port + "/wcf/";
            var reply = await new Connection().PostAsync("zenrinia", "sendmessage", new JObject { ["a"] = 1 });
            Connection.BaseAddress = previous;
            string path = await server;
            listener.Stop();
            return (reply, path);
        }

        /// <summary>
        /// Cuts the 15 characters of "Content-Length:" and parses the rest. With no such header the
        /// body counts as 0 characters, so a request without a body ends at the blank line.
        /// </summary>
        static int ContentLength(string head)
        {
            foreach (var line in head.Split("\r\n"))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    return int.Parse(line.Substring(15).Trim());
            return 0;
        }

        [Fact]
        public async Task RepliesComeBackAsObjectArrayOrError()
        {
            var (obj, path) = await PostTo("{\"response\": true}");
            Assert.True((bool)((JObject)obj)["response"]);
            // Connection joins the two names onto the base path with slashes and then appends an
            // "&once=" part, which is why only the start of the path is compared.
            Assert.StartsWith("/wcf/zenrinia/sendmessage&once=", path);

            var (array, _) = await PostTo("[1, 2]");
            Assert.Equal(2, ((JArray)array).Count);

            var (bad, _) = await PostTo("not json");
            var error = (JArray)((JObject)bad)["error"];
            Assert.Equal("not json", (string)error[1]);
        }

        [Fact]
        public async Task RefusedConnectionGivesError()
        {
            // Binding port 0 and stopping the listener at once leaves a port with nothing
            // listening on it, so the post below is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var previous = Connection.BaseAddress;
            Connection.BaseAddress = "http://127.0.0.1:" + port + "/wcf/";
            var reply = (JObject)await new Connection().PostAsync("getdrawinglists", new JObject());
            Connection.BaseAddress = previous;
            Assert.Equal(JTokenType.String, reply["error"].Type);
        }
    }
}

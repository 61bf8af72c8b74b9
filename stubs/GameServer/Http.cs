// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): the HTTP side.
// A small HTTP/1.1 server on a TcpListener (127.0.0.1), reached through http_proxy, so a request
// line may carry the absolute URL ("POST http://www.game-server.example:9090/admin-module/... HTTP/1.1")
// or just the path. It dispatches on the URL path alone; the host is not looked at.
// Parameters: the query string, plus the body as application/x-www-form-urlencoded.
// The answer is plain text. An area adds a path with OnHttp(path, handler) in its Setup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public partial class Server
    {
        private readonly Dictionary<string, Func<Dictionary<string, string>, string>> httpRoutes =
            new Dictionary<string, Func<Dictionary<string, string>, string>>(StringComparer.OrdinalIgnoreCase);
        private TcpListener httpListener;

        /// <summary>Registers a path (e.g. "/admin-module/forgotpassword"); the handler gets the
        /// parameters and returns the body of the answer. It runs under Sync.</summary>
        internal void OnHttp(string path, Func<Dictionary<string, string>, string> handler)
        {
            httpRoutes.Add(path.TrimEnd('/'), handler);
        }

        private void StartHttp(int port)
        {
            httpListener = new TcpListener(IPAddress.Loopback, port);
            httpListener.Start();
            HttpPort = ((IPEndPoint)httpListener.LocalEndpoint).Port;
            new Thread(HttpAcceptLoop) { IsBackground = true, Name = "gs-http" }.Start();
        }

        private void StopHttp()
        {
            httpListener.Stop();
        }

        private void HttpAcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = httpListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => HttpConnection(c)) { IsBackground = true, Name = "gs-http-conn" }.Start();
            }
        }

        private void HttpConnection(TcpClient c)
        {
            using (c)
            {
                try
                {
                    NetworkStream net = c.GetStream();
                    BufferedStream input = new BufferedStream(net);
                    while (HttpExchange(input, net)) { }
                }
                catch (Exception) { }
            }
        }

        /// <summary>Reads one request and answers it; false when the connection should close.</summary>
        private bool HttpExchange(Stream input, Stream output)
        {
            string requestLine = ReadHttpLine(input);
            if (string.IsNullOrEmpty(requestLine)) return false;
            string[] parts = requestLine.Split(' ');
            if (parts.Length < 3) return false;
            string method = parts[0], target = parts[1], version = parts[2];

            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string h;
            while (!string.IsNullOrEmpty(h = ReadHttpLine(input)))
            {
                int colon = h.IndexOf(':');
                if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
            }
            byte[] body = ReadHttpBody(input, headers);
            string path, query;
            Uri absolute;
            if (Uri.TryCreate(target, UriKind.Absolute, out absolute) && (absolute.Scheme == "http" || absolute.Scheme == "https"))
            {
                path = absolute.AbsolutePath;
                query = absolute.Query.TrimStart('?');
            }
            else
            {
                int q = target.IndexOf('?');
                path = q < 0 ? target : target.Substring(0, q);
                query = q < 0 ? "" : target.Substring(q + 1);
            }
            path = path.Length > 1 ? path.TrimEnd('/') : path;

            Dictionary<string, string> args = ParseForm(query);
            foreach (KeyValuePair<string, string> kv in ParseForm(Encoding.UTF8.GetString(body))) args[kv.Key] = kv.Value;

            int status = 200;
            string answer;
            lock (Sync)
            {
                Func<Dictionary<string, string>, string> route;
                if (httpRoutes.TryGetValue(path, out route))
                {
                    try { answer = route(args); }
                    catch (Exception e) { status = 500; answer = "error"; Write("   http handler failed: " + e); }
                }
                else { status = 404; answer = "not found"; }
                Write("http " + method + " " + target + " " + string.Join("&", args.Select(kv => kv.Key + "=" + kv.Value)) + " -> " + status + " " + answer);
            }

            string v;
            bool close = (headers.TryGetValue("Connection", out v) || headers.TryGetValue("Proxy-Connection", out v))
                ? v.Equals("close", StringComparison.OrdinalIgnoreCase)
                : version == "HTTP/1.0";
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            // Only 200 and 404 get their standard reason phrases. A failed handler's 500 goes out
            // as "Error" rather than HTTP's "Internal Server Error".
            WriteAscii(output, "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Error") + "\r\n" +
                "Content-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\n" +
                "Connection: " + (close ? "close" : "keep-alive") + "\r\n\r\n");
            output.Write(bytes, 0, bytes.Length);
            output.Flush();
            return !close;
        }

        private static byte[] ReadHttpBody(Stream input, Dictionary<string, string> headers)
        {
            string v;
            // Only Content-Length sets how much body is read. HTTP/1.1 also allows a body sent
            // with Transfer-Encoding: chunked, and that form is not decoded here.
            byte[] body = new byte[headers.TryGetValue("Content-Length", out v) ? int.Parse(v) : 0];
            input.ReadExactly(body, 0, body.Length);
            return body;
        }

        private static string ReadHttpLine(Stream input)
        {
            List<byte> line = new List<byte>();
            int b;
            while ((b = input.ReadByte()) != -1 && b != '\n') line.Add((byte)b);
            if (b == -1 && line.Count == 0) return null;
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        private static void WriteAscii(Stream output, string s)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            output.Write(bytes, 0, bytes.Length);
        }

        private static Dictionary<string, string> ParseForm(string s)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (string pair in (s ?? "").Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                d[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return d;
        }
    }
}

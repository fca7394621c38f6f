// Stand-in for the favicon service the tile designer names (www.google.com/s2/favicons), which
// can't be had here: a small HTTP server on 127.0.0.1, used as the http_proxy, that answers
// /s2/favicons?domain=D with a 16x16 PNG drawn in a colour taken from D.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ToolStackPNGWriterLib;

namespace Favicons
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            var listener = Start(int.Parse(args.FirstOrDefault() ?? "8089"));
            Console.WriteLine("favicons on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Serves in the background; port 0 takes a free one.</summary>
        public static TcpListener Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                    using (var client = await listener.AcceptTcpClientAsync())
                        Answer(client.GetStream());
            });
            return listener;
        }

        static void Answer(Stream stream)
        {
            var reader = new StreamReader(stream);
            var target = reader.ReadLine().Split(' ')[1];
            while (reader.ReadLine() is { Length: > 0 }) { }
            var query = target.Contains("/s2/favicons?") ? target.Substring(target.IndexOf('?') + 1).Split('&').FirstOrDefault(p => p.StartsWith("domain=")) : null;
            var body = query == null ? new byte[0] : Icon(Uri.UnescapeDataString(query.Substring(7)));
            var head = (query == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK\r\nContent-Type: image/png") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(body);
        }

        static byte[] Icon(string domain)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(domain));
            var icon = new WriteableBitmap(16, 16);
            icon.Clear(Color.FromArgb(255, hash[0], hash[1], hash[2]));
            var png = new MemoryStream();
            PNGWriter.WritePNG(icon, png);
            return png.ToArray();
        }
    }
}

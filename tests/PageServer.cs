using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// One test at a time: a test may point the process's proxy at its own listener.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace byond2exe.Tests
{
    /// <summary>
    /// Answers every HTTP request on 127.0.0.1 with one page and keeps each request line.
    /// </summary>
    sealed class PageServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, which Url reads back from
        /// LocalEndpoint.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly byte[] response;

        public List<string> RequestLines { get; } = new List<string>();

        public string Url => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";

        public PageServer(string body)
        {
            // Content-Length counts UTF-8 bytes, not characters, so a body with non-ASCII text is
            // still framed correctly.
            response = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: "
                + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        RequestLines.Add(reader.ReadLine());
                        // Header lines are read and dropped until the blank line that ends them,
                        // or end of stream, before the page is written; any request body is left
                        // unread.
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        stream.Write(response, 0, response.Length);
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw one of the filtered
            // exceptions, so Serve returns quietly.
            listener.Stop();
        }
    }
}

// Stand-in for the activation server that ActivationCode.cs posts to. It listens on 127.0.0.1
// (port from the first argument, 8082 by default) and answers every HTTP request, including a
// proxy-style request whose target is an absolute URL (the game reaches it through the standard
// http_proxy setting), with a JSON refusal {"message": "..."}. It never accepts a code.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class LicenceServer
{
    const string Refusal = "{\"message\": \"This activation code is not valid.\"}";

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8082;
        // A plain TCP listener: HttpListener matches requests by host, so an absolute URL for
        // another host would not reach a 127.0.0.1 prefix.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                string requestLine = ReadLine(stream);
                if (string.IsNullOrEmpty(requestLine))
                    return;
                long contentLength = 0;
                bool chunked = false, expectContinue = false;
                string line;
                while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                {
                    int colon = line.IndexOf(':');
                    if (colon <= 0)
                        continue;
                    string name = line.Substring(0, colon).Trim().ToLowerInvariant();
                    string value = line.Substring(colon + 1).Trim();
                    if (name == "content-length") long.TryParse(value, out contentLength);
                    else if (name == "transfer-encoding") chunked = value.ToLowerInvariant().Contains("chunked");
                    else if (name == "expect") expectContinue = value.ToLowerInvariant() == "100-continue";
                }
                if (expectContinue)
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                // The body (the device key and code) is read and dropped: every code is refused.
                if (chunked)
                    SkipChunkedBody(stream);
                else
                    Skip(stream, contentLength);

                // A tunnel cannot be offered; every other method gets the refusal.
                bool connect = requestLine.StartsWith("CONNECT ", StringComparison.OrdinalIgnoreCase);
                byte[] body = Encoding.UTF8.GetBytes(Refusal);
                Write(stream, (connect ? "HTTP/1.1 405 Method Not Allowed" : "HTTP/1.1 200 OK") + "\r\n"
                    + "Content-Type: application/json; charset=utf-8\r\n"
                    + "Content-Length: " + body.Length + "\r\n"
                    + "Connection: close\r\n\r\n");
                stream.Write(body, 0, body.Length);
                stream.Flush();
                client.Client.Shutdown(SocketShutdown.Send);
            }
            catch (IOException) { }
            catch (SocketException) { }
        }
    }

    // One header line (ASCII, CRLF or LF ended), without its line end; null at the end of input.
    static string ReadLine(Stream stream)
    {
        var sb = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) != -1 && b != '\n')
        {
            if (b != '\r')
                sb.Append((char)b);
            if (sb.Length > 65536)
                throw new IOException("header line too long");
        }
        return b == -1 && sb.Length == 0 ? null : sb.ToString();
    }

    static void Skip(Stream stream, long count)
    {
        byte[] buffer = new byte[8192];
        while (count > 0)
        {
            int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
            if (n <= 0)
                return;
            count -= n;
        }
    }

    static void SkipChunkedBody(Stream stream)
    {
        while (true)
        {
            string sizeLine = ReadLine(stream);
            if (sizeLine == null)
                return;
            long size = Convert.ToInt64(sizeLine.Split(';')[0].Trim(), 16);
            if (size == 0)
            {
                // Trailer lines end with an empty line.
                while (!string.IsNullOrEmpty(ReadLine(stream))) { }
                return;
            }
            Skip(stream, size);
            ReadLine(stream);
        }
    }

    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }
}

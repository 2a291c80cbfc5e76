// Plain stand-in for the app's sign-in and download server (not that server): a small HTTP proxy on
// a loopback port. A request for signin.php has its five values decoded, printed and appended as one
// line to signins.txt in its folder; any other path is served from that folder, or answered 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class SigninServer
{
    public static readonly string[] Fields = { "nombre", "edad", "genero", "forma", "nivel" };

    /// <summary>Usage: SigninServer PORT FOLDER</summary>
    public static void Main(string[] args)
    {
        var listener = Start(int.Parse(args[0]), args.Length > 1 ? args[1] : ".");
        Console.WriteLine("Listening on " + listener.LocalEndpoint);
        Thread.Sleep(Timeout.Infinite);
    }

    public static TcpListener Start(int port, string folder)
    {
        Directory.CreateDirectory(folder);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Answer(client, folder));
            }
        });
        return listener;
    }

    static void Answer(TcpClient client, string folder)
    {
        using (client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var request = reader.ReadLine().Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            var uri = new Uri(new Uri("http://localhost/"), request[1]);
            var file = Path.Combine(folder, Path.GetFileName(uri.AbsolutePath));
            string status = "200 OK";
            byte[] body;
            if (uri.AbsolutePath.EndsWith("/signin.php"))
            {
                var query = HttpUtility.ParseQueryString(uri.Query);
                var line = string.Join("\t", Array.ConvertAll(Fields, f => (query[f] ?? string.Empty).Trim('\'')));
                Console.WriteLine("signin: " + line);
                lock (Fields) File.AppendAllText(Path.Combine(folder, "signins.txt"), line + "\n");
                body = Encoding.UTF8.GetBytes("OK");
            }
            else if (File.Exists(file)) body = File.ReadAllBytes(file);
            else
            {
                status = "404 Not Found";
                body = Encoding.UTF8.GetBytes("Not found");
            }
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(body);
        }
    }
}

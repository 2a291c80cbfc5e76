// Plain stand-in for the app's sign-in and download server (not that server): a small HTTP proxy on
// a loopback port. An HTTPS request (CONNECT) is answered over TLS with a certificate for its host,
// signed by a root of its own that it writes to ca.pem in its folder. A request for signin.php has
// its five values decoded, printed and appended as one line to signins.txt in its folder; any other
// path is served from that folder, or answered 404.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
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
        var key = RSA.Create(2048);
        var root = new CertificateRequest("CN=SigninServer stand-in root", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        root.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        var ca = root.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        File.WriteAllText(Path.Combine(folder, "ca.pem"), ca.ExportCertificatePem());
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Answer(client, folder, ca));
            }
        });
        return listener;
    }

    static void Answer(TcpClient client, string folder, X509Certificate2 ca)
    {
        using (client)
        {
            Stream stream = client.GetStream();
            var request = ReadRequest(stream);
            if (request[0] == "CONNECT")
            {
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                var tls = new SslStream(stream);
                tls.AuthenticateAsServer(CertificateFor(request[1].Split(':')[0], ca));
                stream = tls;
                request = ReadRequest(stream);
            }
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

    /// <summary>Reads the request line and skips the headers.</summary>
    static string[] ReadRequest(Stream stream)
    {
        var reader = new StreamReader(stream);
        var request = reader.ReadLine().Split(' ');
        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
        return request;
    }

    static X509Certificate2 CertificateFor(string host, X509Certificate2 ca)
    {
        var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName(host);
        request.CertificateExtensions.Add(names.Build());
        using var cert = request.Create(ca, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1), RandomNumberGenerator.GetBytes(8));
        return cert.CopyWithPrivateKey(key);
    }
}

// Stand-in for the sign-in service that Util.Naver.NaverLogin logs in to, which can't be had here.
// Usage: signin PORT ID PW FOLDER. It listens on 127.0.0.1:PORT. A POST to /nidlogin.login with
// id=ID and pw=PW in the query gets a Set-Cookie of a new session value; anything else there is
// refused without a cookie. Any other path serves the file of that name from FOLDER, only to a
// request whose Cookie header carries a session value this run gave. It reads HTTP itself, since
// NaverLogin posts with no body and no Content-Length, which HttpListener refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SignIn
{
    public class Program
    {
        const string LOGIN_PATH = "/nidlogin.login";
        const string COOKIE_NAME = "NID_SES";

        public static void Main(string[] args)
        {
            string id = args[1];
            string pw = args[2];
            string folder = args[3];
            List<string> sessions = new List<string>();

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);

            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = reader.ReadLine().Split(' ');
                    string cookie = "";
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                        if (line.StartsWith("Cookie:", StringComparison.OrdinalIgnoreCase))
                            cookie = line.Substring(7).Trim();
                    }

                    Uri url = new Uri("http://127.0.0.1" + requestLine[1]);
                    string status = "200 OK";
                    string headers = "";
                    byte[] body = new byte[0];
                    if (url.AbsolutePath == LOGIN_PATH)
                    {
                        string query = url.Query.TrimStart('?');
                        bool accepted = requestLine[0] == "POST"
                            && Array.IndexOf(query.Split('&'), "id=" + id) != -1
                            && Array.IndexOf(query.Split('&'), "pw=" + pw) != -1;
                        if (accepted)
                        {
                            string session = Guid.NewGuid().ToString("N");
                            sessions.Add(session);
                            headers = "Set-Cookie: " + COOKIE_NAME + "=" + session + "; Path=/\r\n";
                            Console.WriteLine("login " + id);
                        }
                        else
                        {
                            status = "403 Forbidden";
                        }
                    }
                    else
                    {
                        string file = Path.Combine(folder, Uri.UnescapeDataString(url.AbsolutePath.TrimStart('/')));
                        if (!sessions.Exists(s => cookie.Contains(COOKIE_NAME + "=" + s)))
                            status = "403 Forbidden";
                        else if (!File.Exists(file))
                            status = "404 Not Found";
                        else
                            body = File.ReadAllBytes(file);
                    }

                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers
                        + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }
    }
}

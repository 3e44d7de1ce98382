/*
 * Exercises the HTTP download helpers and the name lookups against local servers. One server is an
 * in-process HttpListener serving fixed random bytes, and two are signin.exe child processes
 * serving files from a temporary folder behind a login. FreePort picks each port by briefly
 * binding port 0 on loopback. SignIn blocks until the child prints its listening line, so every
 * request below goes out only after its server is up. The cookie test sets the login helper's
 * static account and address before each download, so the order of those assignments decides which
 * server is asked to sign in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MintPadCore.Data;
using MintPadCore.Util;
using Util.Naver;
using Xunit;

namespace MintPadCore.Tests
{
    public class NetTests
    {
        /// <summary>
        /// Records each status callback as its string form, a space and the value, so the sequence
        /// can be compared as strings; a null value leaves only the trailing space, as in
        /// "DOWNLOAD_READY ".
        /// </summary>
        class Listener : HttpDownloadListener
        {
            public List<string> Seen = new List<string>();

            public void DownloadStatusChanged(HttpDownloadStatus status, object value, object extra)
            {
                Seen.Add(status + " " + value);
            }
        }

        /// <summary>
        /// Binds port 0 on loopback so the OS picks a free port, then releases it at once; the port
        /// is only likely to stay free until a server binds it, and the last download in the first
        /// test relies on nothing listening there.
        /// </summary>
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void HttpDownloadReportsProgressAndGivesNullOnError()
        {
            // Seeded with 1 so the payload is the same on every run; its 10000 bytes are what the
            // final DOWNLOADING and DOWNLOAD_END entries must report.
            byte[] data = new byte[10000];
            new Random(1).NextBytes(data);
            int port = FreePort();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves on a background thread until Stop makes GetContext throw, which ends the
            // loop; any path but /data gets an empty 404 response.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext c;
                    try { c = server.GetContext(); } catch { return; }
                    if (c.Request.Url.AbsolutePath == "/data")
                        c.Response.OutputStream.Write(data, 0, data.Length);
                    else
                        c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                Listener listener = new Listener();
                Assert.Equal(data, HttpUtil.HttpDownload("http://127.0.0.1:" + port + "/data", listener));
                // The expected trace is READY with no value, then DOWNLOADING entries whose last
                // one reports the full 10000, then END with 10000; the range check covers every
                // entry between the first and the last.
                Assert.Equal("DOWNLOAD_READY ", listener.Seen[0]);
                Assert.Equal("DOWNLOAD_END 10000", listener.Seen[listener.Seen.Count - 1]);
                Assert.Equal("DOWNLOADING 10000", listener.Seen[listener.Seen.Count - 2]);
                Assert.All(listener.Seen.GetRange(1, listener.Seen.Count - 2), s => Assert.StartsWith("DOWNLOADING ", s));

                listener = new Listener();
                // A 404 must give null and no DOWNLOAD_END entry; the entries before it are not
                // checked.
                Assert.Null(HttpUtil.HttpDownload("http://127.0.0.1:" + port + "/missing", listener));
                Assert.DoesNotContain(listener.Seen, s => s.StartsWith("DOWNLOAD_END"));
            }
            finally
            {
                server.Stop();
            }
            // After Stop, a fresh free port has no listener, so the refused connection must also
            // give null; this call passes no listener at all.
            Assert.Null(HttpUtil.HttpDownload("http://127.0.0.1:" + FreePort() + "/data"));
        }

        /// <summary>
        /// Runs signin.exe from the test output folder under mono, passing port, id, password and
        /// the quoted folder; reading the first output line blocks until the child writes it, and
        /// the test fails unless that line starts with listening.
        /// </summary>
        static Process SignIn(int port, string id, string pw, string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "signin.exe") + "\" " + port + " " + id + " " + pw + " \"" + folder + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process p = Process.Start(info);
            Assert.StartsWith("listening", p.StandardOutput.ReadLine());
            return p;
        }

        [Fact]
        public void NaverDownloadLogsInOnceForACookie()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            byte[] data = { 1, 2, 3, 4, 5 };
            File.WriteAllBytes(Path.Combine(folder, "file.bin"), data);
            // The refusing server is started with a different account, so a login there as
            // pad_user fails; both children serve the same folder.
            int refusing = FreePort();
            Process refuser = SignIn(refusing, "other", "secret", folder);
            int accepting = FreePort();
            Process signin = SignIn(accepting, "pad_user", "pad_pw", folder);
            try
            {
                // The account is a setting of the program's.
                NaverLogin.LoginId = "pad_user";
                NaverLogin.LoginPassword = "pad_pw";
                string url = "http://127.0.0.1:" + accepting + "/file.bin";
                NaverLogin.LoginAddress = "http://127.0.0.1:" + refusing + "/nidlogin.login";
                // The file is on the accepting server, but logging in at the refusing address
                // gives no cookie, so the download must give null.
                Assert.Null(NaverLogin.HttpDownloadWithCookie(url));

                NaverLogin.LoginAddress = "http://127.0.0.1:" + accepting + "/nidlogin.login";
                Assert.Equal(data, NaverLogin.HttpDownloadWithCookie(url));
                // With the login address closed, only the kept cookie can fetch the file.
                NaverLogin.LoginAddress = "http://127.0.0.1:" + refusing + "/closed";
                Assert.Equal(data, NaverLogin.HttpDownloadWithCookie(url));
            }
            finally
            {
                // Kills whichever child is still running and removes the temporary folder, even
                // after a failed assertion.
                foreach (Process p in new[] { refuser, signin })
                    if (!p.HasExited)
                        p.Kill();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PingResolvesNamesAndListsLocalAddresses()
        {
            // localhost must resolve to the single IPv4 loopback string.
            Assert.Equal("127.0.0.1", Ping.GetIpAddressList("localhost"));
            // A label over 63 characters fails in the resolver itself, with no query sent.
            Assert.Null(Ping.GetIpAddressList(new string('x', 70) + ".invalid"));
            // LocalIP returns addresses as text with CRLF line ends, and the loopback address must
            // be one of those lines.
            Assert.Contains("127.0.0.1\r\n", Ping.LocalIP());
        }
    }
}

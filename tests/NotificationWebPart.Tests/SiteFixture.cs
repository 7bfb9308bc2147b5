/*
 * Runs the site under test as a separate process for each test class and gives tests HTTP helpers
 * to fetch pages and submit forms. The constructor finds the repository root, picks a free port,
 * starts stubs/serve and polls until the site answers; Dispose stops the whole process group. Post
 * rebuilds a form from a fetched page, so a test names only the fields it changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace NotificationWebPart.Tests
{
    /// <summary>Starts the site with the start command (stubs/serve) on a free port, and stops it after the tests.</summary>
    public class SiteFixture : IDisposable
    {
        private readonly Process serve;
        public readonly HttpClient Http;

        public SiteFixture() : this(null) { }

        /// <summary>Starts the site; a faketime offset (+seconds), when given, shifts the clock of its Mono server alone.</summary>
        protected SiteFixture(string faketime)
        {
            var root = AppContext.BaseDirectory;
            // Walks up from the test binaries until a folder holds stubs/serve.
            while (!File.Exists(Path.Combine(root, "stubs", "serve")))
                root = Path.GetDirectoryName(root);
            // Binding port 0 lets the system pick a free port, which is released at once for the
            // server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // setsid puts the server in a process group of its own, so Dispose can stop it and its
            // children with one signal.
            var start = new ProcessStartInfo("setsid", $"bash stubs/serve {port}") { WorkingDirectory = root };
            if (faketime != null)
            {
                // A wrapper with the server's name, placed first on PATH, runs the real server
                // under faketime with the offset.
                var server = Path.Combine(Directory.CreateTempSubdirectory().FullName, "fastcgi-mono-server4");
                File.WriteAllText(server, $"#!/bin/sh\nexec faketime -f {faketime} /usr/bin/fastcgi-mono-server4 \"$@\"\n");
                Process.Start("chmod", $"+x {server}").WaitForExit();
                start.Environment["PATH"] = Path.GetDirectoryName(server) + ":" + start.Environment["PATH"];
            }
            serve = Process.Start(start);
            Http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/"), Timeout = TimeSpan.FromMinutes(2) };
            // Polls once a second for up to eight minutes; errors are swallowed only while time
            // remains and serve is still running, and after that the last error escapes and the
            // fixture fails.
            for (var deadline = DateTime.Now.AddMinutes(8); ; Thread.Sleep(1000))
            {
                try
                {
                    Http.GetAsync("").Result.EnsureSuccessStatusCode();
                    break;
                }
                catch (Exception) when (DateTime.Now < deadline && !serve.HasExited) { }
            }
        }

        /// <summary>
        /// Links taken from page markup contain entities such as &amp;amp;, so the URL is decoded
        /// before the request.
        /// </summary>
        public string Get(string url) => Http.GetStringAsync(WebUtility.HtmlDecode(url)).Result;

        /// <summary>Posts a form as a browser would: its hidden fields, inputs and selected options, then the given fields.</summary>
        public string Post(string url, string page, params (string Name, string Value)[] fields)
        {
            var form = new Dictionary<string, string>();
            // Submit and button inputs are skipped, so a button is sent only when a test names it,
            // and that choice decides which handler runs.
            foreach (Match input in Regex.Matches(page, "<input [^>]*>"))
                if (!Regex.IsMatch(input.Value, "type=\"(submit|button)\""))
                    form[Attribute(input.Value, "name")] = Attribute(input.Value, "value");
            foreach (Match select in Regex.Matches(page, "<select name=\"(\\w+)\".*?</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(select.Value, "<option( selected=\"selected\")? value=\"([^\"]*)\"");
                // A select sends its option marked selected, or its first option when none is
                // marked.
                form[select.Groups[1].Value] = options.FirstOrDefault(o => o.Groups[1].Success)?.Groups[2].Value ?? options[0].Groups[2].Value;
            }
            foreach (var field in fields)
                form[field.Name] = field.Value;
            var response = Http.PostAsync(WebUtility.HtmlDecode(url), new FormUrlEncodedContent(form)).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// The leading space keeps names such as data-name from matching; a missing attribute gives
        /// an empty string.
        /// </summary>
        private static string Attribute(string tag, string name) =>
            WebUtility.HtmlDecode(Regex.Match(tag, $" {name}=\"([^\"]*)\"").Groups[1].Value);

        public void Dispose()
        {
            // The negative ID addresses the process group that setsid created.
            Process.Start("kill", $"-TERM -- -{serve.Id}").WaitForExit();
            serve.WaitForExit(30000);
        }
    }

    /// <summary>The site as it runs at noon on the next 1 January.</summary>
    public sealed class NewYearSiteFixture : SiteFixture
    {
        /// <summary>
        /// The offset is the number of seconds from now to noon on 1 January next year: at 18:00 on
        /// 31 December it is +64800.
        /// </summary>
        public NewYearSiteFixture()
            : base($"+{(long)(new DateTime(DateTime.Today.Year + 1, 1, 1, 12, 0, 0) - DateTime.Now).TotalSeconds}") { }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    // Runs the program once, as users do, against the search stand-in on a free loopback port.
    public class Run : IDisposable
    {
        public string Dir = AppContext.BaseDirectory;
        public string[] Lines;
        public int ExitCode;
        Process search;

        public Run()
        {
            var port = FreePort();
            var listings = Path.GetTempFileName();
            File.WriteAllText(listings, "Patinete eletrico 800w com assento\nMonopatin electrico segunda mano\n");
            search = Start("search.dll " + port + " " + listings, port);
            search.StandardOutput.ReadLine();
            var program = Start("Program.dll", port);
            // Reading to the end before WaitForExit keeps a full redirected output buffer from
            // blocking the child.
            var output = program.StandardOutput.ReadToEnd();
            program.WaitForExit();
            // A trailing newline leaves an empty last element in Lines.
            Lines = output.Split(Environment.NewLine);
            ExitCode = program.ExitCode;
        }

        public static int FreePort()
        {
            // Port 0 asks the system for any unused port, and Stop releases it for the child
            // process.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        public static Process Start(string arguments, int port)
        {
            var info = new ProcessStartInfo("dotnet", arguments) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
            info.Environment["http_proxy"] = "http://127.0.0.1:" + port;
            return Process.Start(info);
        }

        public void Dispose()
        {
            search.Kill();
        }
    }

    public class ProgramTests : IClassFixture<Run>
    {
        Run run;

        public ProgramTests(Run run)
        {
            this.run = run;
        }

        [Fact]
        public void PrintsTree()
        {
            var lines = run.Lines;
            // The range end is exclusive, so this compares the first five lines.
            Assert.Equal(new[] { "patinete", "    eletrico", "         assento", "         scooter", "         800w" }, lines[0..5]);
            var i = Array.IndexOf(lines, "patinete eletrico 800w");
            // These are the seven lines that follow the heading.
            Assert.Equal(new[] { "    patinete", "         eletrico 800w", "    eletrico 800w", "    eletrico", "         eletrico 800w", "    800w", "         eletrico 800w" }, lines[(i + 1)..(i + 8)]);
            Assert.Equal("    eletrico 800w", lines[Array.IndexOf(lines, "    decathlon") + 3]);
            Assert.Contains("monopatin ruedas", lines);
            Assert.Contains("patinete barbie", lines);
            Assert.DoesNotContain(lines, l => l.Contains("monopatin 3 ruedas") || l.Contains("patinete da barbie") || l.Contains('\t'));
            Assert.Single(lines, "monopatin electrico");
            Assert.Contains("Monopatin Electrico", lines);
        }

        [Fact]
        public void SavesResults()
        {
            Assert.Equal(0, run.ExitCode);
            // Only the first listing holds all three words, and the saved file keeps the listing
            // items but not the page's head or nav.
            var found = File.ReadAllText(Path.Combine(run.Dir, "patinete eletrico 800w.txt"));
            Assert.Contains("<li>Patinete eletrico 800w com assento</li>", found);
            Assert.DoesNotContain("<head>", found);
            Assert.DoesNotContain("<nav", found);
            // Neither listing holds both words, so this file exists but has no items.
            Assert.DoesNotContain("<li>", File.ReadAllText(Path.Combine(run.Dir, "vespa choza.txt")));
            Assert.True(File.Exists(Path.Combine(run.Dir, "800w.txt")));

            // Pages without the results marker are skipped, and the program goes on to the end.
            var empty = new HttpListener();
            var port = Run.FreePort();
            empty.Prefixes.Add("http://*:" + port + "/");
            empty.Start();
            // Marking the thread as background lets the test process exit while it still waits.
            // Each reply is closed without a body, so no page has the results marker.
            new Thread(() =>
            {
                while (true)
                    empty.GetContext().Response.Close();
            }) { IsBackground = true }.Start();
            var program = Run.Start("Program.dll", port);
            program.StandardOutput.ReadToEnd();
            program.WaitForExit();
            // Exit code 0 shows the program reached its end even though every page was skipped.
            Assert.Equal(0, program.ExitCode);
        }
    }
}

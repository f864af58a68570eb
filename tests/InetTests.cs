/*
 * Tests the Inet client against a local themes site. SiteFixture copies the site's www folder into
 * a fresh test folder, adds a 0.99 version whose index is an HTML page, starts site.py with
 * python3 on a free port and waits until that port accepts. xUnit builds one fixture for the whole
 * InetTests class and disposes it after the last test, killing the site. Each test instance points
 * its client's proxy at the site port, so every request goes to the local site. The tests cover
 * reading the catalogue, the error messages for a bad answer and an unreachable server,
 * downloading a package, and installing and removing a theme.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using English.Inet;
using English.Types;
using English.Util;
using Xunit;

namespace English.Tests
{
	/// <summary>
	/// Runs the stand-in themes site on a copy of its folder, with one answer that is no catalogue.
	/// </summary>
	public class SiteFixture : IDisposable
	{
		public int port = FreePort();
		Process site;

		public SiteFixture()
		{
			string www = Path.Combine(TestDir.Repo, "stubs", "site", "www"), root = TestDir.New();
			foreach (string file in Directory.GetFiles(www, "*", SearchOption.AllDirectories))
			{
				// Cutting the www prefix keeps each file's relative path under the new root.
				string copy = root + file.Substring(www.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			Directory.CreateDirectory(Path.Combine(root, "pr", "themes", "0.99"));
			// An answer that is not a catalogue, used by the bad-answer test through version 0.99.
			File.WriteAllText(Path.Combine(root, "pr", "themes", "0.99", "index.xml"), "<html><body>Closed</body></html>");
			site = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(TestDir.Repo, "stubs", "site", "site.py") + "\" " + port + " \"" + root + "\"") { UseShellExecute = false });
			// Tries up to 100 times, 100 ms apart; if the site never accepts, the constructor
			// returns anyway and the tests fail on their requests.
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); return; }
				catch (SocketException) { Thread.Sleep(100); }
			}
		}

		public static int FreePort()
		{
			// Port 0 lets the system pick a free port, which is released again so another process
			// can bind it.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Dispose()
		{
			site.Kill();
		}
	}

	public class InetTests : IClassFixture<SiteFixture>
	{
		readonly IInet inet = English.Inet.Main.CreateInstance();
		readonly SiteFixture site;
		static string Package = Path.Combine(TestDir.Repo, "stubs", "site", "www", "pr", "themes", "files", "Demo.cab");

		public InetTests(SiteFixture site)
		{
			this.site = site;
			// Requests for the catalogue host go through this proxy, so the site answers them.
			inet.SetProxy("127.0.0.1", site.port);
		}

		[Fact]
		public void GetThemesReadsTheCatalogue()
		{
			ArrayList arr = new ArrayList();
			inet.GetThemes(CurrentVersion.pr_sversion, arr);
			SiteTheme theme = (SiteTheme)Assert.Single(arr);
			Assert.Equal("Demo", theme.Name);
			Assert.Equal(0, theme.Price);
			// The catalogue gives the package as an absolute address on the catalogue host, which
			// DownloadFile below fetches through the proxy.
			Assert.Equal("http://themes.example/pr/themes/files/Demo.cab", theme.Path);
		}

		[Fact]
		public void GetThemesRefusesABadAnswerAndAMissingServer()
		{
			Assert.Equal("Не верный ответ от сервера", Assert.Throws<Exception>(() => inet.GetThemes("0.99", new ArrayList())).Message);
			// A newly picked free port has nothing listening, so the connection fails.
			inet.SetProxy("127.0.0.1", SiteFixture.FreePort());
			Assert.Equal("Не удается соединится с сервером", Assert.Throws<Exception>(() => inet.GetThemes("1.03", new ArrayList())).Message);
		}

		[Fact]
		public void DownloadFileWritesThePackage()
		{
			string file = Path.Combine(TestDir.New(), "Demo.cab");
			bool progress = false;
			ManualResetEvent done = new ManualResetEvent(false);
			inet.DownloadFile("http://themes.example/pr/themes/files/Demo.cab", file,
				(s, e) => progress = true, (s, e) => done.Set());
			// Waits at most 10 seconds for completion; the file must then match the package byte
			// for byte.
			Assert.True(done.WaitOne(10000));
			Assert.True(progress);
			Assert.Equal(File.ReadAllBytes(Package), File.ReadAllBytes(file));
		}

		[Fact]
		public void InstallUnpacksAThemeTheListShowsAndUninstallRemovesIt()
		{
			// Puts the stubs folder first on PATH, so programs that Installer starts are found
			// there before the system ones.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(TestDir.Repo, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
			string themes = TestDir.New();
			Installer.Install(Path.GetDirectoryName(Package) + "\\Demo.cab", themes);
			ThemeInfo info = (ThemeInfo)Assert.Single(English.Theme.Main.GetThemes(themes));
			Assert.False(info.err);
			Assert.Equal("Demo", info.name);

			// Uninstall must leave the themes folder with no subfolders.
			Installer.Uninstall(themes + "\\Demo");
			Assert.Empty(Directory.GetDirectories(themes));
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using mshtml_automation_demo;

// The tests share the settings file and the SMTP port.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts stubs/server.py (the web proxy with the account below and SMTP on port 25) and dnsmasq
	/// (MX of alerts.test is localhost), points the program at them in-process, and keeps the
	/// settings in a folder of its own.
	/// </summary>
	public class StandIns : IDisposable
	{
		public const string User = "me@alerts.test", Password = "secret", Amount = "12.34";
		public readonly List<string> Output = new List<string>();
		private readonly Process server, dns;

		public StandIns()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "adsense-alert-tests-" + Guid.NewGuid()));
			int port = FreePort();
			server = Start("python3", string.Format("server.py {0} {1} {2} {3} 25", port, User, Password, Amount));
			int dnsPort = FreePort();
			dns = Start("dnsmasq", "-k --no-resolv --no-hosts --bind-interfaces --listen-address=127.0.0.1 --pid-file --port=" + dnsPort
				+ " --mx-host=alerts.test,localhost,10");
			Environment.SetEnvironmentVariable("DNS_SERVER", "127.0.0.1:" + dnsPort);
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
			Wait(() => Printed("listening"));
		}

		private Process Start(string file, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
			Process process = Process.Start(info);
			process.OutputDataReceived += (sender, e) => { lock (Output) Output.Add(e.Data); };
			process.BeginOutputReadLine();
			return process;
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public bool Printed(string text)
		{
			lock (Output) return Output.Exists(line => line != null && line.Contains(text));
		}

		/// <summary>Runs the UI thread's messages until the condition holds; fails after 20 seconds.</summary>
		public static void Wait(Func<bool> condition)
		{
			for (DateTime end = DateTime.Now.AddSeconds(20); !condition(); Thread.Sleep(10))
			{
				if (DateTime.Now > end) throw new TimeoutException();
				Application.DoEvents();
			}
		}

		/// <summary>Removes the saved settings, then saves those that the action sets on a row of nulls.</summary>
		public static void Save(Action<SettingsRow> action)
		{
			string folder = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			if (Directory.Exists(folder)) Directory.Delete(folder, true);
			if (action == null) return;
			HandleSettings settings = new HandleSettings();
			settings.LoadSettings();
			action(settings.xRow);
			settings.SaveSettings();
		}

		/// <summary>Calls one of the form's private event handlers, as its control or timer would.</summary>
		public static void Call(object form, string handler)
		{
			form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
		}

		public static T Field<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		public void Dispose()
		{
			server.Kill();
			dns.Kill();
			Save(null);
		}
	}
}

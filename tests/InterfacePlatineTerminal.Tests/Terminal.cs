using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using ObdarioDevice;

namespace InterfacePlatineTerminal.Tests
{
    /// <summary>
    /// The stand-in device on 127.0.0.1:10001, where the terminal connects.
    /// </summary>
    sealed class TestDevice : IDisposable
    {
        public readonly Device Device = new Device();
        readonly Server server;

        public TestDevice(bool echo = true)
        {
            Device.Echo = echo;
            server = new Server(Device, 10001);
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    /// <summary>
    /// The terminal window as Program.Main opens it, shown on the test's thread, which pumps
    /// its messages while a test waits.
    /// </summary>
    sealed class Terminal : IDisposable
    {
        public readonly OBRELIA.Obdario.ConfigTool.CrashRemote.MainForm Form = new OBRELIA.Obdario.ConfigTool.CrashRemote.MainForm();

        public Terminal()
        {
            Form.Show();
            Get<TextBox>("txtHostname").Text = "127.0.0.1";
        }

        public T Get<T>(string name) where T : Control
        {
            return FormTests.Find<T>(Form, name);
        }

        public string Log { get { return Get<TextBox>("txtLog").Text; } }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public void Open()
        {
            Click("cmdOpenClose");
            if (!WaitFor(() => Log.Contains("Connected.")))
                throw new TimeoutException("not connected: " + Log);
        }

        public void Dispose()
        {
            if (Get<Button>("cmdOpenClose").Text == "Close")
            {
                Click("cmdOpenClose");
                WaitFor(() => Get<Button>("cmdOpenClose").Text == "Open");
            }
            Form.Close();
            Form.Dispose();
        }
    }
}

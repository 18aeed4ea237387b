/*
 * Provides the two fixtures the UI and library tests share. TestDevice serves a Device on the port
 * the terminal connects to, for as long as a test holds it. Terminal opens MainForm with the
 * hostname filled in, and a WinForms timer answers message boxes and queued file dialogs every 100
 * ms. That timer runs on the test's thread, so it only fires while WaitFor pumps messages with
 * Application.DoEvents. Tests therefore have to wait through WaitFor rather than a plain sleep.
 * Several private fields are read by reflection, and those lookups depend on the exact field
 * names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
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
        /// <summary>
        /// Tests change this Device's settings, such as address, type, version, echo and unanswered
        /// command, while the server is running.
        /// </summary>
        public readonly Device Device = new Device();
        readonly Server server;

        public TestDevice(bool echo = true)
        {
            // Echo is set before the server starts, so the first client already sees the chosen
            // setting.
            Device.Echo = echo;
            server = new Server(Device, 10001);
            server.Start();
        }

        public void Dispose()
        {
            // Tests rely on this to stop answering. AStoppedDeviceCountsErrorsAndShowsTheLastOne
            // disposes it mid-run, and each new TestDevice binds the same port again.
            server.Stop();
        }
    }

    /// <summary>
    /// The terminal window as Program.Main opens it, shown on the test's thread, which pumps
    /// its messages while a test waits. Message boxes are noted and answered with Answer; a
    /// file dialog handed to ChooseFile is answered with its file.
    /// </summary>
    sealed class Terminal : IDisposable
    {
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        public readonly OBRELIA.Obdario.ConfigTool.CrashRemote.MainForm Form = new OBRELIA.Obdario.ConfigTool.CrashRemote.MainForm();
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        readonly List<FileDialog> fileDialogs = new List<FileDialog>();
        readonly System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer { Interval = 100 };

        public Terminal()
        {
            Form.Show();
            Get<TextBox>("txtHostname").Text = "127.0.0.1";
            dialogs.Tick += AnswerDialogs;
            dialogs.Start();
        }

        /// <summary>
        /// Finds visible message boxes by type name and records their text from the private
        /// msgbox_text field before closing them with Answer. Messages is therefore filled before
        /// the code that showed the box continues.
        /// </summary>
        void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
            {
                Messages.Add((string)form.GetType().GetField("msgbox_text", Private).GetValue(form));
                form.DialogResult = Answer;
            }
            // Iterates a copy because entries are removed inside the loop. A dialog is clicked
            // only once its form is visible, and it is removed first so a later tick does not
            // click it again.
            foreach (var dialog in fileDialogs.ToList())
            {
                var button = (Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog);
                if (button.FindForm() != null && button.FindForm().Visible)
                {
                    fileDialogs.Remove(dialog);
                    button.PerformClick();
                }
            }
        }

        /// <summary>
        /// A file in a new, empty folder, so that the file dialog has nothing else to show.
        /// </summary>
        public static string NewFile(string name)
        {
            // The folder name comes from a new GUID, so the folder is new and empty.
            var folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString()));
            return System.IO.Path.Combine(folder.FullName, name);
        }

        /// <summary>
        /// Has to be called before the click that shows the dialog. The dialog opens in the chosen
        /// folder with the file name filled in, and the timer presses its button on a later tick.
        /// </summary>
        public void ChooseFile(FileDialog dialog, string fileName)
        {
            dialog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
            dialog.FileName = fileName;
            fileDialogs.Add(dialog);
        }

        /// <summary>
        /// The click creates or shows the window, which is then fetched from MainForm's private
        /// _crashConfigForm field.
        /// </summary>
        public CrashConfigForm OpenCsWindow()
        {
            Click("cmdCsConfig");
            return Field<CrashConfigForm>(Form, "_crashConfigForm");
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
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

        /// <summary>
        /// Checks the condition first, so a condition that is already true returns at once. It then
        /// polls every 20 ms, pumping messages so UI updates and the dialog timer run. On timeout
        /// it returns false instead of throwing, which is why callers wrap it in Assert.True.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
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
            // The TimeoutException carries the whole log, so a failed connect shows what the
            // terminal reported.
            if (!WaitFor(() => Log.Contains("Connected.")))
                throw new TimeoutException("not connected: " + Log);
        }

        public void Dispose()
        {
            // The timer is stopped first so no dialog is answered during teardown. A button
            // reading "Close" means the connection is still open, so it is closed and waited on
            // before the window goes.
            dialogs.Stop();
            if (Get<Button>("cmdOpenClose").Text == "Close")
            {
                Click("cmdOpenClose");
                WaitFor(() => Get<Button>("cmdOpenClose").Text == "Open");
            }
            Form.Close();
            // The crash config window held in _crashConfigForm is disposed as well as the main
            // form.
            Field<CrashConfigForm>(Form, "_crashConfigForm").Dispose();
            Form.Dispose();
        }
    }
}

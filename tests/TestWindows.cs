using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DLATest.Tests
{
    /// <summary>
    /// A Windows directory of a test's own, which the kernel32 stand-in finds through WINDIR:
    /// RP121032.INI naming the given adapters, and the vendor INIs and libraries the test installs.
    /// </summary>
    public sealed class TestWindows : IDisposable
    {
        private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public TestWindows(string apiImplementations)
        {
            Directory.CreateDirectory(Path.Combine(_path, "System32"));
            Environment.SetEnvironmentVariable("WINDIR", _path);
            Ini("RP121032.INI", "[RP1210Support]\nAPIImplementations=" + apiImplementations);
        }

        public void Ini(string name, string text) => File.WriteAllText(Path.Combine(_path, name), text);

        /// <summary>
        /// Installs an adapter's vendor INI and, as its library, the RP1210 stand-in or another file
        /// from stubs/.
        /// </summary>
        public void Install(string adapter, string vendorIni, string library = "rp1210.so")
        {
            Ini(adapter + ".ini", vendorIni);
            File.Copy(Path.Combine(Stubs, library), Path.Combine(_path, "System32", adapter + ".dll"));
        }

        public void Dispose() => Directory.Delete(_path, true);
    }

    /// <summary>
    /// Drives the program's forms as a user would, on the test's thread.
    /// </summary>
    public static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        public static MainForm Start()
        {
            var form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static Button StartButton(MainForm form) => Find<Button>(form, "startButton");

        public static void WaitUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "Timed out.");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Clicks Start Test and waits until the run is over and the button reads Start Test again.
        /// </summary>
        public static void RunTests(MainForm form)
        {
            StartButton(form).PerformClick();
            WaitUntil(() => StartButton(form).Text == "Start Test");
        }

        public static DeviceInfoUserControl[] Adapters(MainForm form) =>
            Find<FlowLayoutPanel>(form, "flowLayoutPanel1").Controls.OfType<DeviceInfoUserControl>().ToArray();

        public static ListView List(DeviceInfoUserControl adapter) => Find<ListView>(adapter, "protocolInfoListView");

        /// <summary>
        /// Each row's cells, joined by "|".
        /// </summary>
        public static string[] Rows(DeviceInfoUserControl adapter) =>
            List(adapter).Items.Cast<ListViewItem>()
                .Select(row => string.Join("|", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text)))
                .ToArray();
    }
}

/*
 * Reads the installed adapter list from the RP1210 INI, keeps the names it recognizes, and adds to
 * the flow panel one DeviceInfoUserControl per adapter, each holding a fixed list of TestInfo
 * entries. The start button runs every test on a background thread that opens the adapter through
 * RP1210, connects on the test's protocol, records version and speed, then watches for bus
 * traffic. The same button cancels by setting _stopEvent, which both the worker loop and the
 * traffic wait poll. When the worker ends, it marshals back to the UI thread through Invoke to
 * restore the button and report any exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DLATest
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Used with Invoke to reach TestComplete on the UI thread; a null message means the run
        /// ended without an exception.
        /// </summary>
        private delegate void TestCompleteDelegate(string message);

        private delegate void UpdateListviewDelegate(
            ListView listView,
            int item,
            int subItem,
            string text,
            Color color,
            string tooltipText);

        /// <summary>
        /// Manual reset, so once the UI thread sets it, every later WaitOne(0) poll on the worker
        /// sees it until TestThread resets it at the start of the next run.
        /// </summary>
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        private ToolTip _toolTip = new ToolTip();

        public MainForm()
        {
            InitializeComponent();
            // The button stays disabled and the "not installed" label stays visible unless the INI
            // lists at least one recognized adapter.
            startButton.Enabled = false;
            testingLabel.Text = string.Empty;
            foundDevicesLabel.Visible = false;

            var devices = FindAllPelroriaSupportedDevices();
            if (devices.Count > 0)
            {
                DeviceInfoUserControl diuc;
                foreach (var device in devices)
                {
                    diuc = DeviceInfoFactory(device);
                    // The factory returns null for a name its switch does not handle, and such a
                    // name gets no control.
                    if (diuc != null)
                    {
                        flowLayoutPanel1.Controls.Add(diuc);
                    }
                }
                foundDevicesLabel.Visible = true;
                noDevicesLabel.Visible = false;
                startButton.Enabled = true;
            }
        }

        /// <summary>
        /// The result follows the order of the fixed list, not the INI order, and has no
        /// duplicates. For example, "norcan32,FOO,DLAUSB32,NORCAN32" becomes ["DLAUSB32",
        /// "NORCAN32"]. An empty or missing value gives an empty list.
        /// </summary>
        private List<string> FindAllPelroriaSupportedDevices()
        {
            var allDevices = new List<string>();
            allDevices.AddRange(new[] { "DLAWIR32", "NORWIR32", "DLAUSB32", "NORCAN32", "NORPLC32", "NORTDA32" });
            var iniFile = new IniFile("RP121032.INI");
            var devices = iniFile.IniReadStringValue("RP1210Support", "APIImplementations", string.Empty);

            // Upper-casing makes the match case-insensitive. Entries are not trimmed, so "
            // NORCAN32" with a leading space does not match.
            var installedDevices = devices.ToUpper(System.Globalization.CultureInfo.InvariantCulture)
                .Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();
            var pelroriaSupportedInstalledDevices = new List<string>();

            foreach (var adapterName in allDevices)
            {
                if (installedDevices.Contains(adapterName))
                {
                    pelroriaSupportedInstalledDevices.Add(adapterName);
                }
            }
            return pelroriaSupportedInstalledDevices;
        }

        /// <summary>
        /// Reads Name from the INI named after the adapter and returns the second part only when
        /// the value splits into exactly two non-empty comma-separated parts. "X,DLA+ 2.0" gives
        /// "DLA+ 2.0"; a value with one part or three parts falls back to defaultVendorName.
        /// </summary>
        private string GetVendorName(string vendorId, string defaultVendorName)
        {
            var vendorIni = new IniFile(string.Format("{0}.ini", vendorId));
            var name = vendorIni.IniReadStringValue("VendorInformation", "Name", string.Empty);
            var pair = name.Split(new [] {","}, StringSplitOptions.RemoveEmptyEntries);
            return pair.Length == 2 ? pair[1] : defaultVendorName;
        }

        /// <summary>
        /// Builds the ordered test list for one adapter. USB rows use device id 100 and wireless
        /// rows use 200, and each id is passed with the protocol string to Connect.
        /// </summary>
        private DeviceInfoUserControl DeviceInfoFactory(string vendor)
        {
            // Every test watches for traffic for two seconds in CheckTraffic.
            var defaultDuration = TimeSpan.FromSeconds(2);
            DeviceInfoUserControl diuc = null;
            var name = string.Empty;
            var tests = new List<TestInfo>();

            switch (vendor)
            {
                case "NORCAN32":
                    name = GetVendorName(vendor, "DLA+");
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 100, InterfaceType.USB, "USB", defaultDuration));
                    break;

                case "NORWIR32":
                    name = GetVendorName(vendor, "DLA+ Wireless");
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 100, InterfaceType.USB, "USB", defaultDuration));

                    // Wireless adapters repeat the same protocols a second time under device id
                    // 200.
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    break;

                case "NORPLC32":
                    name = GetVendorName(vendor, "DLA+ PLC");
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.PLC, "PLC", "PLC", 100, InterfaceType.USB, "USB", defaultDuration));
                    break;

                case "DLAUSB32":
                    name = GetVendorName(vendor, "DLA+ 2.0");
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 100, InterfaceType.USB, "USB", defaultDuration));
                    // Channel 3 comes before J1708 so that TestThread already knows the channel 3
                    // speed when it decides whether to skip J1708.
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel3, "CAN:Baud=Auto,Channel=3", "CAN / J1939 Auto Ch. 3", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 100, InterfaceType.USB, "USB", defaultDuration));
                    break;
                    
                case "DLAWIR32":
                    name = GetVendorName(vendor, "DLA+ 2.0 Wireless");
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel3, "CAN:Baud=Auto,Channel=3", "CAN / J1939 Auto Ch. 3", 100, InterfaceType.USB, "USB", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 100, InterfaceType.USB, "USB", defaultDuration));

                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel1, "CAN:Baud=Auto,Channel=1", "CAN / J1939 Auto Ch. 1", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel2, "CAN:Baud=Auto,Channel=2", "CAN / J1939 Auto Ch. 2", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.CanAutoChannel3, "CAN:Baud=Auto,Channel=3", "CAN / J1939 Auto Ch. 3", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    tests.Add(new TestInfo(vendor, TestType.J1708, "J1708", "J1708", 200, InterfaceType.WiFi, "Wireless", defaultDuration));
                    break;

                case "NORTDA32":
                    name = GetVendorName(vendor, "JPRO Trailer Diagnostic Adapter");
                    tests.Add(new TestInfo(vendor, TestType.PLC, "PLC", "PLC", 100, InterfaceType.USB, "USB", defaultDuration));
                    break;
            }

            // The name is empty only when no case matched, since GetVendorName returns either a
            // non-empty part or the default.
            if (!string.IsNullOrEmpty(name))
            {
                diuc = new DeviceInfoUserControl(vendor, name, tests);
            }
            return diuc;
        }

        /// <summary>
        /// Children that are not DeviceInfoUserControl are skipped.
        /// </summary>
        private void ClearTestResults()
        {
            DeviceInfoUserControl diuc;
            foreach (var device in flowLayoutPanel1.Controls)
            {
                diuc = device as DeviceInfoUserControl;
                if (diuc != null)
                {
                    diuc.ClearTestResults();
                }
            }
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            // The caption is the state flag: it decides between starting and cancelling, so
            // changing the text breaks the toggle. TestComplete puts it back.
            if (startButton.Text == "Start Test")
            {
                Cursor = Cursors.AppStarting;
                startButton.Text = "Cancel Test";
                testingLabel.Text = "Testing...  Please wait.";
                // Old results are cleared before the worker starts, so the rows show only this
                // run.
                ClearTestResults();
                // A background thread does not keep the process alive if the form closes during a
                // run.
                var testThread = new Thread(TestThread) {IsBackground = true};
                testThread.Start();
            }
            else
            {
                testingLabel.Text = "Canceling... Please wait.";
                // This only signals. The worker notices at its next poll, and the caption returns
                // to "Start Test" when TestComplete runs.
                _stopEvent.Set();
            }
        }

        private void TestThread()
        {
            string message = null;
            // Clears a cancel left over from the previous run. It runs on the worker, after the
            // button already reads "Cancel Test".
            _stopEvent.Reset();

            try
            {
                DeviceInfoUserControl diuc;
                string connectionSpeed;
                bool runTest;

                foreach (var device in flowLayoutPanel1.Controls)
                {
                    diuc = device as DeviceInfoUserControl;
                    if (diuc != null)
                    {
                        // Reset for each device, so one adapter's channel 3 result cannot cause
                        // J1708 to be skipped on the next adapter.
                        connectionSpeed = "0";
                        foreach (var test in diuc.TestInfo)
                        {
                            // After a cancel, every remaining test on every device is marked
                            // "Canceled" in the traffic column instead of running.
                            if (!_stopEvent.WaitOne(0, false))
                            {
                                runTest = true;
                                // J1708 is skipped only when an earlier CanAutoChannel3 test on
                                // this device stored a speed other than "0", "No" or text
                                // containing "failed". For example, if channel 3 reports "250k",
                                // J1708 shows "Skipped - CAN3 present"; if it reports "No", J1708
                                // runs. Adapters without a channel 3 test keep "0", so their J1708
                                // test always runs. On DLAWIR32, the wireless channel 3 result
                                // replaces the USB one before the wireless J1708 row.
                                if (test.TestType == TestType.J1708 && connectionSpeed != "0" &&
                                    connectionSpeed.ToLower() != "no" &&
                                    !connectionSpeed.ToLower().Contains("failed"))
                                {
                                    runTest = false;
                                    diuc.UpdateListView(test, DeviceInfoUserControl.ConnectionColumnIndex, "Skipped - CAN3 present", Color.Black, string.Empty);
                                }
                                if (runTest)
                                {
                                    RunTest(diuc, test);
                                }
                                if (test.TestType == TestType.CanAutoChannel3)
                                {
                                    // Read after RunTest, so a connect failure leaves the value
                                    // RunTest did not write.
                                    connectionSpeed = test.ConnectionSpeed;
                                }
                            }
                            else
                            {
                                diuc.UpdateListView(test, DeviceInfoUserControl.TrafficColumnIndex, "Canceled", Color.Black, string.Empty);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception that escapes the loop ends the whole run; its full text is shown by
                // TestComplete.
                message = string.Format("There was an unexpected exception while running the test.{0}{0}{1}",
                                        Environment.NewLine, e);
            }

            // Invoke is synchronous, so the worker waits here until TestComplete has finished on
            // the UI thread.
            Invoke(new TestCompleteDelegate(TestComplete), new object[] {message});
        }

        private void TestComplete(string message)
        {
            Cursor = Cursors.Default;
            testingLabel.Text = string.Empty;
            startButton.Text = "Start Test";

            if (message != null)
            {
                MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns true as soon as one message is read within the given time. It also returns false
        /// on cancel, and callers check _stopEvent to tell the two cases apart.
        /// </summary>
        private bool CheckTraffic(RP1210 rp1210, TimeSpan secondsToWait)
        {
            rp1210.SetAllFilterStatesToPass();

            var foundTraffic = false;
            // The buffer length is cast to short for ReadMessage.
            var buffer = new byte[2048];
            var portTimer = new ManualResetEvent(false);

            while (!_stopEvent.WaitOne(0, false) && rp1210.ReadMessage(ref buffer, (short)buffer.Length, 0) > 0) ;
            // With the two-second default, the deadline is two seconds after the drain loop ends,
            // so only messages arriving after that point count as traffic.
            var futureTime = DateTime.Now.AddSeconds(secondsToWait.TotalSeconds);
            while (!_stopEvent.WaitOne(0, false) && DateTime.Now < futureTime && !foundTraffic)
            {
                foundTraffic = rp1210.ReadMessage(ref buffer, (short)buffer.Length, 0) > 0;
                // portTimer is never set, so this only pauses about one millisecond between reads.
                portTimer.WaitOne(1, false);
            }
            portTimer.Dispose();

            // Filters are closed again after the check, whatever the result.
            rp1210.SetAllFilterStatesToDiscard();

            return foundTraffic;
        }

        /// <summary>
        /// Writes one row's cells in order: connection, speed, then traffic. Once a connection is
        /// made, any exception is swallowed and the row keeps what was already written.
        /// </summary>
        private void RunTest(DeviceInfoUserControl diuc, TestInfo test)
        {
            RP1210 rp1210 = null;

            try
            {
                try
                {
                    rp1210 = new RP1210(test.AdapterName);
                }
                catch
                {
                    // A failure to create the RP1210 object is reported as not installed, and the
                    // test stops here. The finally block has nothing to release.
                    diuc.UpdateListView(test, DeviceInfoUserControl.ConnectionColumnIndex, "Not Installed", Color.Red, string.Empty);
                    return;
                }

                short result = rp1210.Connect(test.DeviceId, test.Protocol);
                // Results from 0 to 127 are treated as a connected client. Any other value is
                // treated as an error code and passed to GetErrorMessage.
                if (result >= 0 && result <= 127)
                {
                    // Get the device details
                    var apiVersion = string.Empty;
                    var dllVersion = string.Empty;
                    var firmwareVersion = string.Empty;
                    result = rp1210.ReadDetailedVersion(ref apiVersion, ref dllVersion, ref firmwareVersion);
                    // Version details are shown only when the read returns 0; otherwise they are
                    // left unchanged.
                    if (result == 0x00)
                    {
                        diuc.UpdateDeviceVersionInfo(apiVersion, dllVersion, firmwareVersion);
                    }

                    // Get the connection speed
                    var speed = rp1210.GetConnectionSpeed();
                    var speedColor = Color.Green;
                    var symbolColor = Color.Green;
                    var symbol = "Yes";
                    // Known rates become short labels, and four near-667k spellings all become
                    // "667k". "0" becomes "No" with a red "Failed to detect speed". "9600" stays
                    // as it is, in green. Any other value stays raw, with a red speed and a black
                    // "Yes".
                    switch (speed)
                    {
                        case "250000":
                            speed = "250k";
                            break;

                        case "500000":
                            speed = "500k";
                            break;

                        case "667000":
                        case "666667":
                        case "666000":
                        case "666666":
                            speed = "667k";
                            break;

                        case "1000000":
                            speed = "1Mb";
                            break;

                        case "0":
                            speed = "No";
                            speedColor = Color.Red;
                            symbol = "Failed to detect speed";
                            symbolColor = Color.Red;
                            break;

                        case "9600":
                            break;

                        default:
                            speedColor = Color.Red;
                            symbolColor = Color.Black;
                            break;
                    }
                    // Stored on the TestInfo so TestThread can read a channel 3 result when
                    // deciding about J1708.
                    test.ConnectionSpeed = speed;
                    diuc.UpdateListView(test, DeviceInfoUserControl.ConnectionColumnIndex, symbol, symbolColor, string.Empty);
                    diuc.UpdateListView(test, DeviceInfoUserControl.SpeedColumnIndex, speed, speedColor, string.Empty);

                    if (CheckTraffic(rp1210, test.TrafficCheckDuration))
                    {
                        diuc.UpdateListView(test, DeviceInfoUserControl.TrafficColumnIndex, "Yes", Color.Green, string.Empty);
                    }
                    else if (!_stopEvent.WaitOne(0, false))
                    {
                        diuc.UpdateListView(test, DeviceInfoUserControl.TrafficColumnIndex, "No", Color.Red, string.Empty);
                    }
                    else
                    {
                        diuc.UpdateListView(test, DeviceInfoUserControl.TrafficColumnIndex, "Canceled", Color.Black, string.Empty);
                    }
                }
                else
                {
                    var error = rp1210.GetErrorMessage(result);
                    // The error text also goes into the tooltip argument of both cells.
                    diuc.UpdateListView(test, DeviceInfoUserControl.ConnectionColumnIndex, string.Format("No ({0}) {1}", result, error), Color.Red, error);
                    diuc.UpdateListView(test, DeviceInfoUserControl.TrafficColumnIndex, "--", Color.Red, error);
                }
            }
            catch
            {
                // ignore
            }
            finally
            {
                // Disconnect and Dispose run whenever the object was created, even after a failed
                // Connect or a swallowed exception.
                if (rp1210 != null)
                {
                    rp1210.Disconnect();
                    rp1210.Dispose();
                }
            }
        }

        private void aboutButton_Click(object sender, EventArgs e)
        {
            using (var form = new AboutForm())
            {
                // The dialog is modal to this form, and the using block disposes it after it
                // closes.
                form.ShowDialog(this);
            }
        }
    }
}

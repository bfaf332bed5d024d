/*
 * Checks each job the main form offers: listing the adapters named in RP121032.INI, running and
 * cancelling a test, showing an adapter's error text on hover, and opening About. Each test writes
 * a fresh TestWindows directory with RP121032.INI and any vendor INIs and libraries it needs,
 * opens the form through Ui, and reads each list view row as its cells joined by "|". The form is
 * disposed inside the TestWindows block, so the directory is still there while the form reads from
 * it.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DLATest.Tests
{
    /// <summary>
    /// One test for each job the program offers its user.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The INI names NORTDA32, DLAUSB32, DLAWIR32, but the form lists DLAWIR32, DLAUSB32,
        /// NORTDA32, so the display order comes from the program and not from the INI.
        /// </summary>
        [Fact]
        public void StartListsTheSupportedAdaptersInTheProgramsOrderWithTheirTests()
        {
            using (var windows = new TestWindows("NORTDA32,DLAUSB32,DLAWIR32"))
            {
                // Only DLAUSB32 gets a vendor INI, and its "PSI,Bench USB" shows as "Bench USB",
                // the part after the comma; DLAWIR32 and NORTDA32 have no INI and show the
                // program's own device names.
                windows.Ini("DLAUSB32.ini", "[VendorInformation]\nName=PSI,Bench USB");
                using (var form = Ui.Start())
                {
                    var adapters = Ui.Adapters(form);

                    Assert.Equal(new[] { "DLAWIR32", "DLAUSB32", "NORTDA32" }, adapters.Select(a => a.Vendor));
                    Assert.Equal(new[] { "DLA+ 2.0 Wireless", "Bench USB", "JPRO Trailer Diagnostic Adapter" }, adapters.Select(a => a.DeviceName));
                    // Before any run, DLAWIR32 has eight rows and NORTDA32 has one PLC row, and
                    // the last three cells of each row stay blank until Start Test fills them.
                    Assert.Equal(8, Ui.Rows(adapters[0]).Length);
                    Assert.Equal("CAN / J1939 Auto Ch. 3|Wireless|||", Ui.Rows(adapters[0])[6]);
                    Assert.Equal(new[] { "PLC|USB|||" }, Ui.Rows(adapters[2]));
                    Assert.True(Ui.StartButton(form).Enabled);
                    Assert.False(Ui.Find<Label>(form, "noDevicesLabel").Visible);
                }
            }
        }

        [Fact]
        public void StartWithNoSupportedAdapterShowsNotInstalledAndDisablesStartTest()
        {
            // LINKX32 is not a supported name, so nothing is listed and Start Test stays disabled.
            using (new TestWindows("LINKX32"))
            using (var form = Ui.Start())
            {
                Assert.Empty(Ui.Adapters(form));
                Assert.True(Ui.Find<Label>(form, "noDevicesLabel").Visible);
                Assert.False(Ui.Find<Label>(form, "foundDevicesLabel").Visible);
                Assert.False(Ui.StartButton(form).Enabled);
            }
        }

        [Fact]
        public void StartTestFillsEachRowFromItsAdapter()
        {
            using (var windows = new TestWindows("DLAUSB32,NORCAN32"))
            {
                // Channel 2's speed of 0 gives "Failed to detect speed", while 500000 and 250000
                // show as 500k and 250k. Because channel 3 reported a speed, the J1708 row is
                // skipped. The version label joins DLLVersion with Device100's Firmware.
                windows.Install("DLAUSB32", "[VendorInformation]\nDLLVersion=2.4.0\nAPIVersion=3.0\n[Device100]\nFirmware=1.9.2\n" +
                    "[Device100 CAN:Baud=Auto,Channel=1]\nSpeed=500000\nTraffic=1\n" +
                    "[Device100 CAN:Baud=Auto,Channel=2]\nSpeed=0\nTraffic=0\n" +
                    "[Device100 CAN:Baud=Auto,Channel=3]\nSpeed=250000\nTraffic=1\n" +
                    "[Device100 J1708]\nSpeed=9600\nTraffic=1\n");
                using (var form = Ui.Start())
                {
                    Ui.RunTests(form);

                    var adapters = Ui.Adapters(form);
                    Assert.Equal(new[]
                    {
                        "CAN / J1939 Auto Ch. 1|USB|Yes|500k|Yes",
                        "CAN / J1939 Auto Ch. 2|USB|Failed to detect speed|No|No",
                        "CAN / J1939 Auto Ch. 3|USB|Yes|250k|Yes",
                        "J1708|USB|Skipped - CAN3 present||",
                    }, Ui.Rows(adapters[0]));
                    Assert.Equal("Version 2.4.0 / Firmware 1.9.2", Ui.Find<Label>(adapters[0], "versionLabel").Text);
                    // NORCAN32 is named in the INI but has no library installed, so every one of
                    // its rows reads Not Installed.
                    Assert.All(Ui.Rows(adapters[1]), row => Assert.EndsWith("|USB|Not Installed||", row));
                }
            }
        }

        [Fact]
        public void CancelTestMarksTheRowsNotYetTestedCanceled()
        {
            using (var windows = new TestWindows("NORCAN32"))
            {
                windows.Install("NORCAN32", "[Device100]\nFirmware=1.2.0\n[Device100 CAN:Baud=Auto,Channel=1]\nSpeed=500000\nTraffic=0\n");
                using (var form = Ui.Start())
                {
                    var adapter = Ui.Adapters(form)[0];
                    // The first click starts the run. Waiting for channel 1's 500k ensures the run
                    // is under way before RunTests clicks again, which cancels it and waits for
                    // the button to read Start Test.
                    Ui.StartButton(form).PerformClick();
                    Ui.WaitUntil(() => Ui.Rows(adapter)[0].Contains("500k"));
                    Ui.RunTests(form);

                    // The run stopped before these cells were done, so channel 1's traffic cell
                    // and both later rows read Canceled.
                    Assert.Equal(new[]
                    {
                        "CAN / J1939 Auto Ch. 1|USB|Yes|500k|Canceled",
                        "CAN / J1939 Auto Ch. 2|USB|||Canceled",
                        "J1708|USB|||Canceled",
                    }, Ui.Rows(adapter));
                }
            }
        }

        [Fact]
        public void HoveringACellOfAFailedConnectShowsTheAdaptersErrorText()
        {
            using (var windows = new TestWindows("NORCAN32"))
            {
                // Only channel 1 has a section, so channel 2's connect fails and carries the
                // adapter's error text.
                windows.Install("NORCAN32", "[Device100]\nFirmware=1.2.0\n[Device100 CAN:Baud=Auto,Channel=1]\nSpeed=500000\nTraffic=1\n");
                using (var form = Ui.Start())
                {
                    Ui.RunTests(form);

                    var adapter = Ui.Adapters(form)[0];
                    var list = Ui.List(adapter);
                    var toolTip = (ToolTip)typeof(DeviceInfoUserControl).GetField("toolTip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adapter);
                    // Moves the mouse two pixels inside a cell by invoking the protected
                    // OnMouseMove through reflection, then returns the tooltip the list view
                    // carries afterwards.
                    string Hover(int row, int column)
                    {
                        var cell = list.Items[row].SubItems[column].Bounds;
                        var onMouseMove = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
                        onMouseMove.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.None, 0, cell.X + 2, cell.Y + 2, 0) });
                        return toolTip.GetToolTip(list);
                    }

                    // The failed row's connect cell holds the error code and text, and its traffic
                    // cell reads "--". Hovering either cell shows only the text, and a good row's
                    // connect cell shows no tooltip.
                    Assert.Equal("CAN / J1939 Auto Ch. 2|USB|No (136) Protocol not supported by the device||--", Ui.Rows(adapter)[1]);
                    Assert.Equal("Protocol not supported by the device", Hover(1, 2));
                    Assert.Equal(string.Empty, Hover(0, 2));
                    Assert.Equal("Protocol not supported by the device", Hover(1, 4));
                }
            }
        }

        [Fact]
        public void AboutShowsTheProgramsVersionCompanyAndCopyright()
        {
            using (new TestWindows("NORCAN32"))
            using (var form = Ui.Start())
            {
                string[] shown = null;
                // The click returns only after the About form closes, so this delegate is queued
                // first. It runs in the About form's message loop, reads the three labels and
                // closes the form.
                form.BeginInvoke((MethodInvoker)(() =>
                {
                    var about = Application.OpenForms.OfType<AboutForm>().Single();
                    shown = new[] { "versionNumberLabel", "companyNameLabel", "copyrightLabel" }.Select(name => Ui.Find<Label>(about, name).Text).ToArray();
                    about.Close();
                }));
                Ui.Find<Button>(form, "aboutButton").PerformClick();

                Assert.Equal(new[] { "1.0.0.0", "Pelroria Systems, Inc.", "Copyright © 2017" }, shown);
            }
        }
    }
}

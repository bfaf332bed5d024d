/*
 * Checks the rules the jobs depend on: which INI entries count as supported adapters and how a
 * vendor name is split, how each detected speed is written and when J1708 is skipped, that a
 * library lacking the RP1210 exports is freed only once, and that a long INI value is read whole.
 * Each test uses the same TestWindows and Ui setup as the job tests. The library test also calls
 * libdl directly to hold and probe the loaded file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace DLATest.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void OnlyExactlyNamedSupportedAdaptersAreListedAndAVendorNameNeedsExactlyOneComma()
        {
            // The lower-case "nortda32" still lists NORTDA32, while " NORCAN32" and "DLAUSB32 "
            // are dropped because of their spaces, and LINKX32 is not supported at all.
            using (var windows = new TestWindows("nortda32, NORCAN32,LINKX32,DLAUSB32 ,NORPLC32,DLAWIR32"))
            {
                // A name with no comma, like "PSI", or with two commas, like "PSI,Bench,Wireless",
                // falls back to the program's device name. Exactly one comma, as in "PSI,Bench
                // PLC", yields the text after it.
                windows.Ini("NORTDA32.ini", "[VendorInformation]\nName=PSI");
                windows.Ini("NORPLC32.ini", "[VendorInformation]\nName=PSI,Bench PLC");
                windows.Ini("DLAWIR32.ini", "[VendorInformation]\nName=PSI,Bench,Wireless");
                using (var form = Ui.Start())
                {
                    var adapters = Ui.Adapters(form);

                    Assert.Equal(new[] { "DLAWIR32", "NORPLC32", "NORTDA32" }, adapters.Select(a => a.Vendor));
                    Assert.Equal(new[] { "DLA+ 2.0 Wireless", "Bench PLC", "JPRO Trailer Diagnostic Adapter" }, adapters.Select(a => a.DeviceName));
                }
            }
        }

        [Fact]
        public void EachSpeedIsShownByItsRuleAndJ1708IsSkippedOnlyAfterTheSameAdaptersChannel3Speed()
        {
            using (var windows = new TestWindows("DLAWIR32,NORCAN32"))
            {
                // The speeds are written as follows: 250000 as 250k, 666000 rounded to 667k,
                // 1000000 as 1Mb, and 0 as a failed detection. Device100's J1708 is tested because
                // its channel 3 found no speed, while Device200's is skipped because its channel 3
                // did find one.
                windows.Install("DLAWIR32", "[Device100]\nFirmware=1\n[Device200]\nFirmware=1\n" +
                    "[Device100 CAN:Baud=Auto,Channel=1]\nSpeed=250000\nTraffic=1\n" +
                    "[Device100 CAN:Baud=Auto,Channel=2]\nSpeed=666000\nTraffic=1\n" +
                    "[Device100 CAN:Baud=Auto,Channel=3]\nSpeed=0\nTraffic=1\n" +
                    "[Device100 J1708]\nSpeed=9600\nTraffic=1\n" +
                    "[Device200 CAN:Baud=Auto,Channel=1]\nSpeed=1000000\nTraffic=1\n" +
                    "[Device200 CAN:Baud=Auto,Channel=2]\nSpeed=500000\nTraffic=1\n" +
                    "[Device200 CAN:Baud=Auto,Channel=3]\nSpeed=125000\nTraffic=1\n" +
                    "[Device200 J1708]\nSpeed=9600\nTraffic=1\n");
                windows.Install("NORCAN32", "[Device100]\nFirmware=1\n[Device100 J1708]\nSpeed=9600\nTraffic=1\n");
                using (var form = Ui.Start())
                {
                    Ui.RunTests(form);

                    var adapters = Ui.Adapters(form);
                    Assert.Equal(new[]
                    {
                        "CAN / J1939 Auto Ch. 1|USB|Yes|250k|Yes",
                        "CAN / J1939 Auto Ch. 2|USB|Yes|667k|Yes",
                        "CAN / J1939 Auto Ch. 3|USB|Failed to detect speed|No|Yes",
                        "J1708|USB|Yes|9600|Yes",
                        "CAN / J1939 Auto Ch. 1|Wireless|Yes|1Mb|Yes",
                        "CAN / J1939 Auto Ch. 2|Wireless|Yes|500k|Yes",
                        "CAN / J1939 Auto Ch. 3|Wireless|Yes|125000|Yes",
                        "J1708|Wireless|Skipped - CAN3 present||",
                    }, Ui.Rows(adapters[0]));
                    // Row 6 is Device200's channel 3, whose 125000 is shown as the raw number in a
                    // red speed cell beside a black connect cell.
                    var unknownSpeed = Ui.List(adapters[0]).Items[6].SubItems;
                    Assert.Equal(new[] { Color.Black, Color.Red }, new[] { unknownSpeed[2].ForeColor, unknownSpeed[3].ForeColor });
                    Assert.Equal("J1708|USB|Yes|9600|Yes", Ui.Rows(adapters[1])[2]);
                }
            }
        }

        /// <summary>
        /// dlopen and dlclose let the test keep its own reference to the adapter library and check
        /// whether it is still loaded.
        /// </summary>
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        /// <summary>
        /// The test holds the library loaded itself, so freeing it once too often unloads it.
        /// </summary>
        [Fact]
        public void AnAdapterLibraryWithoutTheRP1210ExportsIsNotInstalledAndFreedOnlyOnce()
        {
            using (var windows = new TestWindows("NORTDA32"))
            {
                // The empty vendor INI comes with kernel32.so copied in as NORTDA32.dll, a library
                // without the RP1210 exports.
                windows.Install("NORTDA32", string.Empty, "kernel32.so");
                var library = Path.Combine(Environment.GetEnvironmentVariable("WINDIR"), "System32", "NORTDA32.dll");
                const int now = 2, noLoad = 4;
                // Mode 2 loads the library now and raises its reference count. If the program
                // freed the library twice, this count would drop to zero and unload the file.
                var held = dlopen(library, now);
                using (var form = Ui.Start())
                {
                    Ui.RunTests(form);

                    Assert.Equal(new[] { "PLC|USB|Not Installed||" }, Ui.Rows(Ui.Adapters(form)[0]));
                }
                // Collects and waits for finalizers so that any release the program leaves to
                // finalization happens before the probe.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                // With mode 4 added, dlopen returns a handle only if the library is still loaded.
                // That handle adds a reference, so it is closed along with the held one.
                var stillLoaded = dlopen(library, now | noLoad);
                Assert.NotEqual(IntPtr.Zero, stillLoaded);
                dlclose(stillLoaded);
                dlclose(held);
            }
        }

        [Fact]
        public void AnIniValueLongerThan256CharactersIsReadWhole()
        {
            // APIImplementations is 1000 'A's, and IniFile must return all of them rather than
            // stopping at 256.
            using (new TestWindows(new string('A', 1000)))
            {
                Assert.Equal(new string('A', 1000), new IniFile("RP121032.INI").IniReadStringValue("RP1210Support", "APIImplementations", string.Empty));
            }
        }
    }
}

/*
 * Seeds the registry, the EC values and the pipe client's memory and firmware values, then checks
 * what the HDR, SCM, WinAndFnChange and localization calls read back or write. Each test sets
 * every value it asserts on, and the pipe client's static switches are put back after each test,
 * so the tests do not depend on their order.
 */
using System;
using System.Globalization;
using System.Linq;
using API_Dynamic;
using Microsoft.Win32;
using MSIWMIACPI2;
using NamedPipeClientLib;
using UC_Dynamic;
using Xunit;

namespace Tests
{
    public class HDRTests
    {
        [Theory]
        [InlineData("AUO42EB0", "1809", true, false)]
        [InlineData("AUO41EB0", "1803", false, false)]
        [InlineData("AUO278E0", "1803", false, true)]
        [InlineData("AUO278E0", "2009", true, true)]
        [InlineData("BOE0868", "2009", false, false)]
        public void PanelDetectionByPanelAndRelease(string panel, string release, bool trueColor, bool miniLED)
        {
            // Only the panel key created next may sit under DISPLAY, so a panel left by an earlier
            // row cannot change the result.
            TestRegistry.Clear(TestRegistry.Display);
            Registry.LocalMachine.CreateSubKey(TestRegistry.Display + @"\" + panel).Close();
            TestRegistry.Set(TestRegistry.CurrentVersion, "ReleaseId", release);

            // MiniLED follows the panel alone, while true colour also depends on the release. The
            // third panel gives false at the earlier release and true at the later one.
            Assert.Equal(trueColor, HDR.Check_True_Color_AdobeRGB());
            Assert.Equal(miniLED, HDR.Check_MiniLED());
        }
    }

    public class SCMTests
    {
        [Fact]
        public void WebcamBitIsSetThenCleared()
        {
            // At 0x05, bit 1 is clear, so setting the webcam must raise the value to 0x07, and
            // clearing it must bring back exactly 0x05.
            WinAndFnChange.SetValueInEC("Device", 0, 0x05);

            SCM.SetWMIValue("Webcam", true);
            Assert.Equal(0x07, SCM.LoadWMIValue("MSI_Device", 0));
            SCM.SetWMIValue("Webcam", false);
            Assert.Equal(0x05, SCM.LoadWMIValue("MSI_Device", 0));
        }

        [Fact]
        public void GraphicsSwitchAndWakeUpTimeValues()
        {
            // The expected 0xFD has no bits above the low byte of 0x1FE, and bits 0 and 1 are the
            // reverse of those in 0xFE.
            WinAndFnChange.SetValueInEC("System", 4, 0x1FE);
            WinAndFnChange.SetValueInEC("System", 2, 0);

            SCM.SetWMIValue("Graphics_switch", false);
            SCM.SetWMIValue("S5_Wakeup_time", false);

            Assert.Equal(0xFD, SCM.LoadWMIValue("MSI_System", 4));
            // The wake-up time is stored at index 2, and it reads 2 after setting false from 0.
            Assert.Equal(2, SCM.LoadWMIValue("MSI_System", 2));
        }

        [Fact]
        public void DevicePowerStatePacksIndexes0And2()
        {
            WinAndFnChange.SetValueInEC("Device", 0, 3);
            WinAndFnChange.SetValueInEC("Device", 2, 1);

            // Index 0 goes into the low byte and index 2 into the next byte, so 3 and 1 give 259.
            Assert.Equal(3 + (1 << 8), SCM.LoadDevicePowerState());
            // A class name that is not known gives -1 instead of throwing.
            Assert.Equal(-1, SCM.LoadWMIValue("MSI_Unknown", 0));
        }
    }

    public class WinAndFnChangeTests : IDisposable
    {
        private const string Variable = "MsiDCVarData", Guid = "{DD96BAAF-145E-4F56-B1CF-193256298E99}";
        private const ulong Flag = 0xFC0008BF, QC = 0xFC00082C;

        /// <summary>
        /// xUnit disposes the class after each test, so every test starts with WMI major version 2
        /// and with a pipe service that answers reads.
        /// </summary>
        public void Dispose()
        {
            new WmiAcpiLib2().WmiMajorVersion = 2;
            NativeNamedPipeClient.ServiceAnswers = true;
            NativeNamedPipeClient.ReadsAnswer = true;
        }

        private static byte[] Firmware()
        {
            byte[] box = new byte[4096];
            // Only the length that the call returns is kept, so a variable of length 0 reads as an
            // empty array.
            return box.Take(WinAndFnChange.GetUEFIVariableEx(Variable, Guid, box)).ToArray();
        }

        private static uint Memory(ulong address)
        {
            // Whether the read succeeded is ignored. The tests only compare the value.
            return NativeNamedPipeClient.ReadMemory(address, out bool success);
        }

        [Fact]
        public void SwapOnTheOlderInterfaceWritesFirmwareBytesAndEcBit4()
        {
            new WmiAcpiLib2().WmiMajorVersion = 1;
            WinAndFnChange.SetUEFIVariableEx(Variable, Guid, new byte[6], 6);
            NativeNamedPipeClient.WriteMemory(Flag, 0x12345601);

            // On version 1, the swap sets the first firmware byte to 1, leaves the second at 1,
            // and sets bit 4 (0x10) of the flag, so 0x12345601 becomes 0x12345611.
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange();
            Assert.Equal(new byte[] { 1, 1, 0, 0, 0, 0 }, Firmware());
            Assert.Equal(0x12345611u, Memory(Flag));
            Assert.True(WinAndFnChange.Get_EC_Mem_Flag_Of_WinAndFnKeyChange());

            // Passing true undoes the swap: the first byte goes back to 0 and bit 4 is cleared,
            // while the other flag bits stay as they were.
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange(true);
            Assert.Equal(new byte[] { 0, 1, 0, 0, 0, 0 }, Firmware());
            Assert.Equal(0x12345601u, Memory(Flag));
            Assert.False(WinAndFnChange.Get_EC_Mem_Flag_Of_WinAndFnKeyChange());

            NativeNamedPipeClient.ReadsAnswer = false;
            // When the memory read fails, the firmware bytes are still written, but the flag keeps
            // its old value.
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange();
            NativeNamedPipeClient.ReadsAnswer = true;
            Assert.Equal(new byte[] { 1, 1, 0, 0, 0, 0 }, Firmware());
            Assert.Equal(0x12345601u, Memory(Flag));
        }

        [Fact]
        public void SwapOnVersion2WritesEcE8()
        {
            WinAndFnChange.SetUEFIVariableEx(Variable, Guid, new byte[6], 6);
            NativeNamedPipeClient.WriteMemory(Flag, 0);
            NativeNamedPipeClient.WMI2.Set_Data(0xE8, new byte[] { 0x21 });

            // On version 2, bit 4 is set in EC offset 0xE8 instead (0x21 becomes 0x31), and the
            // memory flag keeps its value of 0.
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange();
            Assert.Equal(0x31, NativeNamedPipeClient.WMI2.Get_Data(0xE8, out bool success)[0]);
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange(true);
            Assert.Equal(0x21, NativeNamedPipeClient.WMI2.Get_Data(0xE8, out success)[0]);
            Assert.Equal(0u, Memory(Flag));
        }

        [Fact]
        public void SwapWithoutTheFirmwareVariableSetsBit4Alone()
        {
            new WmiAcpiLib2().WmiMajorVersion = 1;
            WinAndFnChange.SetUEFIVariableEx(Variable, Guid, new byte[0], 0);
            NativeNamedPipeClient.WriteMemory(Flag, 0);

            // With a firmware variable of length 0, only bit 4 of the flag is set, and the
            // variable stays empty.
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange();
            Assert.Equal(0x10u, Memory(Flag));
            Assert.Empty(Firmware());
        }

        [Fact]
        public void QCFunctionAddsOrSubtractsOneAndWritesNothingWhenTheReadFails()
        {
            NativeNamedPipeClient.WriteMemory(QC, 5);

            // Each call moves the value by one: 5 becomes 6, then two calls with false bring it to
            // 4.
            WinAndFnChange.Set_QC_Function(true);
            Assert.Equal(6u, Memory(QC));
            WinAndFnChange.Set_QC_Function(false);
            WinAndFnChange.Set_QC_Function(false);
            Assert.Equal(4u, Memory(QC));

            NativeNamedPipeClient.ReadsAnswer = false;
            // When the read fails, nothing is written, so the value stays at 4.
            WinAndFnChange.Set_QC_Function(true);
            NativeNamedPipeClient.ReadsAnswer = true;
            Assert.Equal(4u, Memory(QC));
        }

        [Fact]
        public void ValueSetInECIsReadBack()
        {
            WinAndFnChange.SetValueInEC("System", 7, 42);

            // The path names the namespace, the class and the instance, and index 7 picks the byte
            // written above.
            Assert.Equal(42, WinAndFnChange.GetWMI_ValueInEC("root\\WMI:Q:MSI_System:System:", 7));
        }
    }

    public class LocalizationTests
    {
        [Theory]
        [InlineData("en-US", "Resource_en-US")]
        [InlineData("de-AT", "Resource_de")]
        [InlineData("zh-TW", "Resource_zh-TW")]
        [InlineData("zh-Hant", "Resource_zh-TW")]
        [InlineData("zh-CN", "Resource_zh-CN")]
        [InlineData("zh", "Resource_en-US")]
        [InlineData("sv-SE", "Resource_en-US")]
        public void ResourceNameForTheUICulture(string culture, string resourceName)
        {
            CultureInfo before = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Assert.Equal(resourceName, C_Localization.GetCurrentUILanguageResourceName());
            }
            finally
            {
                // The culture is restored even when the assertion fails, so tests that run later
                // on this thread see the original culture.
                CultureInfo.CurrentUICulture = before;
            }
        }
    }
}

/*
 * Writes processor, BIOS, hardware and maker values into the registry, then checks the CPU
 * generation, support decision and reason, UI platform and Center support that Features derives
 * from them. Overloads that take arguments are given the values directly. Empty strings or omitted
 * arguments make Features read the registry instead.
 */
using System.IO;
using NB_Support;
using Xunit;

namespace Tests
{
    public class NBSupportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these keys are cleared before every test.
        /// Clearing Maker also removes the keys beneath it.
        /// </summary>
        public NBSupportTests()
        {
            TestRegistry.Clear(TestRegistry.BIOS, TestRegistry.CPU, TestRegistry.HardwareConfig, TestRegistry.Maker);
        }

        /// <summary>
        /// The default enclosure and maker are values that IsSupport accepts, so a test can change
        /// one of them and see which refusal follows.
        /// </summary>
        private static void Notebook(string processor, string identifier, string marketingName, string family = "GF63", int enclosure = 0x0A, string maker = "PELRAVEL")
        {
            TestRegistry.Set(TestRegistry.CPU, "ProcessorNameString", processor);
            TestRegistry.Set(TestRegistry.CPU, "Identifier", identifier);
            TestRegistry.Set(TestRegistry.BIOS, "SystemProductName", marketingName);
            TestRegistry.Set(TestRegistry.BIOS, "SystemFamily", family);
            TestRegistry.Set(TestRegistry.HardwareConfig, "EnclosureType", enclosure);
            TestRegistry.Set(TestRegistry.HardwareConfig, "BaseBoardManufacturer", maker);
        }

        [Fact]
        public void CpuGenerationAndCodeNameAreReadFromTheRegistry()
        {
            // With no arguments, the processor name decides and gives 10. The name and identifier
            // readers, given empty strings, fall back to the registry and both give 11.
            Notebook("Intel(R) Core(TM) i7-10750H CPU @ 2.60GHz", "Intel64 Family 6 Model 141 Stepping 1", "Prestige 14 A11SC");

            Assert.Equal(10, Features.GetIntelProcessorGeneration());
            Assert.Equal(11, Features.GetCpuGenByMarketingName(""));
            Assert.Equal(11, Features.GetCpuGenerationByIdentifier(""));
            Assert.Equal(Features.CPU_CodeName.TigerLake_H, Features.GetCpuTypeByIdentifier());
        }

        [Theory]
        [InlineData("Intel Core i7-8750H", "", "", "", 8)]
        [InlineData("Intel Xeon E-2286M", "", "", "", 9)]
        [InlineData("Intel Xeon W-11855M", "Intel64 Family 6 Model 141", "03/15/2021", "WS66", 11)]
        [InlineData("Intel Core i7-0000", "Intel64 Family 6 Model 154", "", "", 12)]
        [InlineData("Intel Core i7-0000", "Intel64 Family 6 Model 158", "", "", 10)]
        [InlineData("Intel Core i7-7700HQ", "", "12/01/2018", "GS63 10SE", 7)]
        [InlineData("Intel Core i7-7700HQ", "", "03/15/2021", "GS63 10SE", 10)]
        public void GenerationFollowsTheNameRules(string processor, string identifier, string biosDate, string marketingName, int generation)
        {
            TestRegistry.Set(TestRegistry.BIOS, "BIOSReleaseDate", biosDate);

            Assert.Equal(generation, Features.GetIntelProcessorGeneration(processor, "", marketingName, identifier));
        }

        [Fact]
        public void ForcePassCpuIsAnOffsetFromGeneration9()
        {
            // This value is added to 9, so 4 gives 13 and overrides the 8 that the processor name
            // would give.
            TestRegistry.Set(TestRegistry.CenterNB, "Force_Pass_CPU", "4");

            Assert.Equal(13, Features.GetIntelProcessorGeneration("Intel Core i7-8750H"));
        }

        [Fact]
        public void IsSupportPassesAGeneration10Notebook()
        {
            Notebook("Intel Core i7-10750H", "Intel64 Family 6 Model 165", "GF63 Thin 10SCXR");

            Assert.True(Features.IsSupport());
        }

        [Theory]
        [InlineData(3, "PELRAVEL", 10, "EnclosureType == 3, should be 0x0A or 0x1F")]
        [InlineData(0x1F, "ACME", 10, "Manufacturer = ACME is not in the list {SyvaNo International ; PELRAVEL ; SYVANO}")]
        [InlineData(0x1F, "Pelravel Co., Ltd.", 13, "The CPU is too new to be supported.")]
        public void IsSupportRefusesWithItsReason(int enclosure, string maker, int generation, string reason)
        {
            Notebook("Intel Core i7-10750H", "Intel64 Family 6 Model 165", "GF63 Thin 10SCXR", enclosure: enclosure, maker: maker);

            Assert.False(Features.IsSupport(generation));
            Assert.Equal(reason, Features.Reason_NotSupportDcCcBcBp);
        }

        [Theory]
        [InlineData(10, true)]
        [InlineData(12, true)]
        [InlineData(13, false)]
        public void IsSupportPassesGenerations10To12(int generation, bool supported)
        {
            Notebook("Intel Core i7", "Intel64 Family 6 Model 165", "GF63 Thin");

            Assert.Equal(supported, Features.IsSupport(generation));
        }

        [Theory]
        [InlineData("GS65 Stealth 9SD", true)]
        [InlineData("GE75 Raider 9SG", false)]
        [InlineData("GL65 Leopard 9SCSK", true)]
        [InlineData("GL65 Leopard 9SX", false)]
        public void Generation9PassesByAllowListOrNamedSeries(string marketingName, bool supported)
        {
            string workDir = Path.Combine(Path.GetTempPath(), "nb-support-test");
            Directory.CreateDirectory(Path.Combine(workDir, "Data"));
            // A line starting with // is not an entry, so only the second name is on the allow
            // list.
            File.WriteAllText(Path.Combine(workDir, "Data", "NB.dat"), "// GE75 Raider 9SG\r\nGS65 Stealth 9SD\r\n");
            TestRegistry.Set(TestRegistry.SDK, "WorkDir", workDir);
            Notebook("Intel Core i7-9750H", "Intel64 Family 6 Model 158", marketingName);

            // The third name passes without being listed, while the fourth, from the same series,
            // does not.
            Assert.Equal(supported, Features.IsSupport(9, marketingName));
        }

        [Fact]
        public void UiPlatformIsReadFromTheRegistry()
        {
            Notebook("Intel Core i7-12700H", "Intel64 Family 6 Model 154", "Stealth 15M A12UE");

            Assert.True(Features.IsGamingNB_MarketingName(Features.GetMarketingName()));
            // A gaming marketing name gives platform 1.
            Assert.Equal(1, Features.GetUiPlatform());
        }

        [Theory]
        [InlineData(9, "Vortex G25 8RE", 1)]
        [InlineData(11, "Prestige 14 A11SC", 3)]
        [InlineData(10, "Modern 14 B4M", 3)]
        [InlineData(10, "Prestige 15 A10SC", 2)]
        [InlineData(11, "Xenia 15", 2)]
        public void UiPlatformByNameAndGeneration(int generation, string marketingName, int platform)
        {
            // The platform depends on both values: the same generation 10 gives 3 or 2 depending
            // on the name.
            Assert.Equal(platform, Features.GetUiPlatform(generation, marketingName));
        }

        [Fact]
        public void CenterSupportIsReadFromTheRegistry()
        {
            Notebook("Intel Core i7-11800H", "Intel64 Family 6 Model 141 Stepping 1", "GF63 Thin 11UC");

            Assert.True(Features.IsSupportPelravelCenter());
        }

        [Theory]
        [InlineData("AMD Ryzen 7 5800H with Radeon Graphics", "GF63", true)]
        [InlineData("AMD Ryzen 5 5500U with Radeon Graphics", "GF63", true)]
        [InlineData("AMD Ryzen 7 5800 8-Core Processor", "GF63", false)]
        [InlineData("AMD Ryzen 9 7945HX", "Modern", false)]
        public void CenterSupportForAmdNames(string processor, string family, bool supported)
        {
            // All five arguments are empty, so the check reads the processor name and family from
            // the registry.
            Notebook(processor, "AuthenticAMD Family 25 Model 80", "", family);

            Assert.Equal(supported, Features.IsSupportPelravelCenter("", "", "", "", ""));
        }

        [Theory]
        [InlineData("Intel Core Ultra 7 155H", "Intel64 Family 6 Model 170", "Modern", true)]
        [InlineData("Intel Core Ultra 7 255H", "Intel64 Family 6 Model 197", "Modern", true)]
        [InlineData("Intel Core i5-10210U", "Intel64 Family 6 Model 166", "GF63", false)]
        [InlineData("Intel Core i7-9750H", "Intel64 Family 6 Model 183", "Modern", true)]
        [InlineData("Intel Core i7-13700H", "Intel64 Family 6 Model 999", "Modern", true)]
        [InlineData("Intel Core i7-9750H", "Intel64 Family 6 Model 158", "GF63", false)]
        public void CenterSupportForIntelByIdentifierThenGeneration(string processor, string identifier, string family, bool supported)
        {
            Notebook(processor, identifier, "", family);

            Assert.Equal(supported, Features.IsSupportPelravelCenter("", "", "", "", ""));
        }

        [Fact]
        public void StringHelpers()
        {
            // Runs of spaces count as one separator, and null gives -1 instead of throwing.
            Assert.Equal(3, "GF63  Thin 10SC".WordCount());
            Assert.Equal(-1, ((string)null).WordCount());
            Assert.True("Intel Xeon E-2286M".IgnoreCaseContains(new[] { "e-2286m", "XEON" }));
            // Every needle must be found, so one match out of two is false.
            Assert.False("Intel Xeon E-2276M".IgnoreCaseContains(new[] { "Xeon", "E-2286M" }));
            Assert.True("prestige".IgnoreCaseEquals("Prestige"));
            Assert.Equal(new[] { "a", "b" }, "a;;b".SplitRemoveEmptyEntries(';'));
        }
    }
}

using System.Text.RegularExpressions;

namespace NB_Support
{
    public static partial class Features
    {
        /// <summary>
        /// The CPU's code name for the center support check. AMD names give the H family (H, HS
        /// or HX models), the U family or AMD. For Intel, a code name known from the CPUID
        /// identifier wins; otherwise the generation read from the name decides. Empty arguments
        /// are read from the registry.
        /// </summary>
        private static CPU_CodeName GetCpuType(string ProcessorName = "", string CpuIdentifier = "")
        {
            string ProcessorNameString = string.IsNullOrEmpty(ProcessorName) ? (string)GetRegValue(REG_CPU, "ProcessorNameString", "") : ProcessorName;
            if (ProcessorNameString.IgnoreCaseContains("AMD"))
            {
                foreach (var part in ProcessorNameString.SplitRemoveEmptyEntries(' ', '-', '.'))
                {
                    // AMD Ryzen 7 5800H, 6900HS, 7945HX; AMD Ryzen 5 5500U
                    if (Regex.IsMatch(part, @"^\d{4}(H|HS|HX)$", RegexOptions.IgnoreCase))
                        return CPU_CodeName.AMD_H;
                    if (Regex.IsMatch(part, @"^\d{4}U$", RegexOptions.IgnoreCase))
                        return CPU_CodeName.AMD_U;
                }
                return CPU_CodeName.AMD;
            }

            string Identifier = string.IsNullOrEmpty(CpuIdentifier) ? (string)GetRegValue(REG_CPU, "Identifier", "") : CpuIdentifier;
            CPU_CodeName CodeName = GetCpuTypeByIdentifier(Identifier);
            if (CodeName != CPU_CodeName.OtherProcessor)
                return CodeName;
            if (Identifier.IgnoreCaseContains("Model 166"))
                return CPU_CodeName.CometLake_U;
            if (Identifier.IgnoreCaseContains("Model 170"))
                return CPU_CodeName.MeteorLake;
            if (Identifier.IgnoreCaseContains("Model 189"))
                return CPU_CodeName.LunarLake;
            if (Identifier.IgnoreCaseContains("Model 197") || Identifier.IgnoreCaseContains("Model 198"))
                return CPU_CodeName.ArrowLake;

            int intelGen = GetIntelProcessorGeneration(ProcessorNameString, "", "", Identifier);
            if (intelGen >= 1 && intelGen <= 9)
                return CPU_CodeName.OldProcessor;
            if (intelGen > 12)
                return CPU_CodeName.NewProcessor;
            return CPU_CodeName.OtherProcessor;
        }
    }
}

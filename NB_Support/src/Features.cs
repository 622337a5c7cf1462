/*
 * Works out a notebook's CPU generation, whether it passes the support checks, and which numbered
 * UI platform applies, mostly from Windows registry values under the BIOS, processor and
 * hardware-config keys. GetIntelProcessorGeneration produces the generation from the processor
 * name string and BIOS date. It falls back to GetCpuGenerationByIdentifier or
 * GetCpuGenByMarketingName when the name alone does not decide. IsSupport and GetUiPlatform
 * combine that number with the marketing name, filling blank arguments from the registry
 * themselves. IsSupport reports why it refused through the shared static Reason_NotSupportDcCcBcBp
 * field, which each later failing call overwrites.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;

namespace NB_Support
{
    public static partial class Features
    {
        /// <summary>
        /// Root key for this code's own overrides: CPU_Identifier, ForcePassPelravelCenterCheck,
        /// and a Force_Pass_CPU value that the five-argument center check reads as an integer.
        /// </summary>
        private const string REG_NB_Root = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\NB";
        /// <summary>
        /// Second key also holding a Force_Pass_CPU value; GetIntelProcessorGeneration reads this
        /// one, and only as a string.
        /// </summary>
        private const string REG_ForcePassCPU = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\One Dragon Center\NB";
        private const string REG_BIOS = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS";
        private const string REG_CPU = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        private const string REG_HardwareConfig = @"HKEY_LOCAL_MACHINE\SYSTEM\HardwareConfig\Current";

        /// <summary>
        /// Returns defaultValue when Registry.GetValue yields null, which it does for a missing
        /// key, and also when the read throws; the exception text is only printed to the console.
        /// Callers cast the result directly, so the default must already have the type they cast
        /// to.
        /// </summary>
        private static object GetRegValue(string keyName, string valueName, object defaultValue = null)
        {
            try
            {
                object val = Registry.GetValue(keyName, valueName, defaultValue);
                if (val == null)
                {
                    return defaultValue;
                }
                else
                {
                    return val;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return defaultValue; // it can be a null

        }
        /// <summary>
        /// Maps the "Model N" part of a CPU identifier to a generation number, or -1 for an unknown
        /// model or empty identifier. An empty argument is replaced by the registry identifier. The
        /// last branch returns (int)CPU_CodeName.RaptorLake, which is 13 by enum order, so
        /// reordering CPU_CodeName changes this result. Example: an identifier containing "Model
        /// 141" returns 11.
        /// </summary>
        public static int GetCpuGenerationByIdentifier(string Identifier)
        {
            int CpuGen = -1;
            if (string.IsNullOrEmpty(Identifier))
            {
                Identifier = Registry.GetValue(REG_CPU, "Identifier", "").ToString();
            }
            // An empty override would be contained in every identifier, so the last branch tests
            // it for emptiness before using it as a match.
            string CPU_Identifier_from_Reg = (string)GetRegValue(REG_NB_Root, "CPU_Identifier", "");
            if (!string.IsNullOrEmpty(Identifier))
            {
                if (Identifier.IgnoreCaseContains(new[] { "Model 165" }))  // CML-H
                    CpuGen = 10;
                else if (Identifier.IgnoreCaseContains("Model 126") || Identifier.IgnoreCaseContains("Model 125"))
                    CpuGen = 10;
                else if (Identifier.IgnoreCaseContains(new[] { "Model 140" }) || Identifier.IgnoreCaseContains(new[] { "Model 141" }))
                    CpuGen = 11;
                else if (Identifier.IgnoreCaseContains(new[] { "Model 154" }) || Identifier.IgnoreCaseContains(new[] { "Model 151" }))
                    CpuGen = 12;
                else if (Identifier.IgnoreCaseContains(new[] { "Model 183" }) || Identifier.IgnoreCaseContains("Model 186") || (!string.IsNullOrEmpty(CPU_Identifier_from_Reg) && Identifier.IgnoreCaseContains(CPU_Identifier_from_Reg)))
                    CpuGen = (int)CPU_CodeName.RaptorLake;
            }
            return CpuGen;
        }
        /// <summary>
        /// Applies a fixed precedence. A positive Force_Pass_CPU override wins outright. Otherwise
        /// a name with the first vendor string is parsed from its model-number token. A name with
        /// the second vendor string counts only when the BIOS year is after 2018. Any exception
        /// after the override check is swallowed, and whatever intelGen held is returned. Other
        /// names, and second-vendor names with an older or unreadable BIOS date, give -1.
        /// </summary>
        public static int GetIntelProcessorGeneration(string ProcessorName = "", string ModelName = "", string MarketingName = "", string CpuIdentifier = "")
        {
            // Fetched up front because both the series branch and the older-generation branch
            // below hand it to GetCpuGenByMarketingName.
            if (string.IsNullOrEmpty(MarketingName))
            {
                try
                {
                    MarketingName = Features.GetMarketingName();
                }
                catch
                {
                    MarketingName = "";
                }
            }

            try
            {
                // Only a string value is honoured here: a numeric registry value fails the cast
                // and the empty catch then skips the override.
                string ForceCPU = (string)GetRegValue(REG_ForcePassCPU, "Force_Pass_CPU", "");
                if (!string.IsNullOrEmpty(ForceCPU) && int.TryParse(ForceCPU, out int iForceCPU))
                {
                    if (iForceCPU > 0)
                    {
                        // Override 1 means generation 10, so 1 returns 10 and 3 returns 12; zero
                        // and negative values fall through to normal detection.
                        return iForceCPU + 9;
                    }
                }
            }
            catch
            {
            }

            int intelGen = -1, serialNum = -1;
            try
            {
                // The 2012 default makes every "Year > 2018" test below fail when the BIOS date is
                // missing or unparsable.
                DateTime bios_date = new DateTime(2012, 8, 1); // Earliest date is 2012/08
                try
                {
                    // Expects month/day/year, e.g. "08/15/2019" gives month 8, day 15, year 2019.
                    // Any other part count keeps the default, and an impossible date such as month
                    // 13 throws in the DateTime constructor and is ignored.
                    string[] regbios_date_strArr = ((string)GetRegValue(REG_BIOS, "BIOSReleaseDate", "")).SplitRemoveEmptyEntries('/');
                    if (regbios_date_strArr.Length == 3
                        && Int32.TryParse(regbios_date_strArr[0], out int month) && Int32.TryParse(regbios_date_strArr[1], out int day) && Int32.TryParse(regbios_date_strArr[2], out int year))
                    {
                        bios_date = new DateTime(year, month, day);
                    }
                }
                catch
                {
                }

                string ProcessorNameString = string.IsNullOrEmpty(ProcessorName) ? (string)GetRegValue(REG_CPU, "ProcessorNameString", "") : ProcessorName;

                // Without a name there is nothing to parse, so -1 is returned before any vendor
                // test.
                if (string.IsNullOrEmpty(ProcessorNameString))
                    return intelGen;


                if (ProcessorNameString.IgnoreCaseContains("Intel"))
                {
                    // A zeroed model number cannot be parsed, so the identifier decides with 10 as
                    // the floor: an identifier result of -1 or 10 gives 10, and 12 gives 12.
                    if (ProcessorNameString.IgnoreCaseContains("0000")) // For i7-0000
                    {
                        int tempGen = GetCpuGenerationByIdentifier(CpuIdentifier);
                        return tempGen > 10 ? tempGen : 10;
                    }
                    // Tokens are split on space, hyphen and dot. Only the first token starting
                    // with four digits is used, because both branches break. Tokens "10750H" and
                    // "2.60GHz" become "10750H" (generation 10, serial digit 7), then "2" and
                    // "60GHz", which match neither pattern.
                    foreach (var part in ProcessorNameString.SplitRemoveEmptyEntries(' ', '-', '.'))
                    {
                        // According to http://ark.intel.com
                        // 9th Gen Intel® Core™ i7-99999
                        // 99th Gen Intel® Core™ i9-99999

                        if (Regex.IsMatch(part, @"^\d{5}") || Regex.IsMatch(part, @"^\d{4}[a-zA-Z]\d{1}"))
                        {
                            try
                            {
                                // The first pattern also takes four digits, a letter and a digit:
                                // "1185G7" gives generation 11 and serial digit 8.
                                intelGen = Convert.ToInt32(part.Substring(0, 2));
                                serialNum = Convert.ToInt32(part.Substring(2, 1));
                                // When the name also passes this series test and the BIOS is after
                                // 2018, the parsed digits are discarded. The marketing name
                                // decides instead, and an identifier result of 10 or more
                                // overrides a marketing result below 10.
                                if (ProcessorNameString.IgnoreCaseContains("Xeon") && bios_date.Year > 2018)
                                {
                                    // Xeon W-11895M
                                    // Currently, it's not possible with 13th gen.
                                    intelGen = GetCpuGenByMarketingName(string.IsNullOrEmpty(MarketingName) ? "" : MarketingName, true);
                                    if (intelGen < 10 && GetCpuGenerationByIdentifier(CpuIdentifier) >= 10)
                                    {
                                        intelGen = GetCpuGenerationByIdentifier(CpuIdentifier);
                                    }
                                }
                                break;
                            }
                            catch
                            {
                                // A conversion failure also ends the scan, leaving intelGen at -1
                                // or at the value assigned before the throw.
                                break;
                            }
                        }
                        // Reached only when the token failed the first pattern, e.g. "8750H" (four
                        // digits, a letter, no following digit) gives generation 8 from its first
                        // digit.
                        if (Regex.IsMatch(part, @"^\d{4}")) // For Xeon E-2286M
                        {
                            try
                            {
                                intelGen = Convert.ToInt32(part.Substring(0, 1));
                                serialNum = Convert.ToInt32(part.Substring(1, 1));
                                if (ProcessorNameString.IgnoreCaseContains("Xeon"))
                                {
                                    // For the series, the second digit and 5 are added: "2286M"
                                    // gives 2 + 2 + 5 = 9.
                                    intelGen = intelGen + serialNum + 5; // E-2"2"86M

                                }
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }

                    // Covers no matching token (-1) as well as parsed values 0 and 1; the
                    // identifier table then decides.
                    if (intelGen <= 1) { intelGen = GetCpuGenerationByIdentifier(CpuIdentifier); }
                    // Non-series results from 1 to 7 on a BIOS dated after 2018 are replaced by
                    // the marketing-name number. For example, a parsed 7 with a 2020 BIOS becomes
                    // whatever GetCpuGenByMarketingName returns, possibly -1.
                    if (intelGen > 0 && bios_date.Year > 2018 && intelGen < 8 && !ProcessorNameString.IgnoreCaseContains("Xeon"))
                    {
                        intelGen = GetCpuGenByMarketingName(string.IsNullOrEmpty(MarketingName) ? "" : MarketingName, true);
                    }

                }
                else if (bios_date.Year > 2018 && ProcessorNameString.IgnoreCaseContains("AMD"))
                {
                    // AMD RyZen, all gen10.
                    intelGen = 10;

                    // Starts at 10 and rises to 11 when the first digit of the first four-digit
                    // token is 3 or more: "5800H" gives 5, so 11, while "2500U" gives 2 and stays
                    // 10.
                    int AMD_Gen = 0;
                    foreach (var part in ProcessorNameString.SplitRemoveEmptyEntries(' ', '-', '.'))
                    {
                        if (Regex.IsMatch(part, @"^\d{4}"))
                        {
                            // Failure leaves AMD_Gen at 0, so the machine stays at gen 10.
                            Int32.TryParse(part.Substring(0, 1), out AMD_Gen);
                            break;
                        }
                    }

                    // The rise to 11 is skipped when no model name can be read. It is also skipped
                    // when the model name contains the tested model code and the marketing name
                    // begins with the tested prefix; either condition alone does not block it.
                    string ModelNameTemp = string.IsNullOrEmpty(ModelName) ? Features.GetModelName() : ModelName;
                    if (!string.IsNullOrEmpty(ModelNameTemp))
                    {
                        if (!ModelNameTemp.IgnoreCaseContains("14DK") || MarketingName.IndexOf("Modern") != 0) //PELRAVEL new nb will respond wrong model name, cause wrong value, add marking check to exclude false positive.
                        {
                            if (AMD_Gen >= 3)
                            {
                                intelGen = 11;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return intelGen;
        }

        /// <summary>
        /// Splits the marketing name on space, hyphen and dot. If the first token starts with P, M
        /// or C and there are at least three tokens, the method always returns from the third
        /// token: its first character is dropped and the leading digits remain. For example, "A11S"
        /// gives 11, and with isIntel false 7 is added, so "B4M" gives 11. Otherwise exactly two or
        /// three tokens whose last one starts with digits return those digits, e.g. "9SE" gives 9.
        /// Everything else gives -1.
        /// </summary>
        public static int GetCpuGenByMarketingName(string MktName, bool isIntel = true)
        {
            int intelGen = -1;
            try
            {
                if (string.IsNullOrEmpty(MktName))
                {
                    try
                    {
                        MktName = Features.GetMarketingName();
                    }
                    catch (Exception) { MktName = ""; }
                }
                string[] MktNameArr = MktName.SplitRemoveEmptyEntries(' ', '-', '.');
                if (MktNameArr != null && MktNameArr.Length >= 2)
                {
                    if (MktNameArr[0].StartsWith("P") || MktNameArr[0].StartsWith("M")
                        || MktNameArr[0].StartsWith("C"))
                    {
                        if (MktNameArr.Length >= 3)
                        {
                            if (isIntel)
                            {
                                // Remove(0, 1) cannot fail here because the split drops empty
                                // tokens, so every token has at least one character.
                                return RegexMatched_Int(MktNameArr[2].Remove(0, 1));
                            }
                            else
                            {
                                // AMD Vortex Gen11
                                return RegexMatched_Int(MktNameArr[2].Remove(0, 1)) + 7;
                            }
                        }
                    }
                    if (MktNameArr.Length == 2 && Regex.IsMatch(MktNameArr[1], @"^\d+"))
                    {
                        return RegexMatched_Int(MktNameArr[1]);
                    }
                    else if (MktNameArr.Length == 3 && Regex.IsMatch(MktNameArr[2], @"^\d+"))
                    {
                        return RegexMatched_Int(MktNameArr[2]);
                    }
                    return -1;
                }
            }
            catch
            {
                //ignored
            }
            return intelGen;
        }
        /// <summary>
        /// Returns the leading run of digits, or -1 when the input does not start with a digit or
        /// the digits overflow int. For example, "11S" gives 11 and "S11" gives -1.
        /// </summary>
        internal static int RegexMatched_Int(string input)
        {
            const string rx = @"^\d+";
            Match c = Regex.Match(input, rx, RegexOptions.IgnoreCase);
            if (c.Success && int.TryParse(c.Value, out int number))
                return number;
            return -1;
        }
        #region MSIA-11096 Wrong ProcessorName will cause DC crash

        /// <summary>
        /// Entries are matched as case-insensitive substrings of the baseboard manufacturer, so an
        /// entry found anywhere in the value passes.
        /// </summary>
        private static string[] MANUFACTURER_LIST = new string[] { "SyvaNo International", "PELRAVEL", "SYVANO" };
        /// <summary>
        /// Written only on failing paths of IsSupport; a later successful call leaves the previous
        /// text in place, so read it right after a false result.
        /// </summary>
        public static string Reason_NotSupportDcCcBcBp = "";
        /// <summary>
        /// Returns at the first decisive check, in this order: processor name and generation,
        /// marketing name, enclosure type, manufacturer, two specific series models, the generation
        /// bands, the allow-list file, then the named model families. Sentinel arguments (-1, "",
        /// 0) are filled from the registry. Every false return first stores its reason in
        /// Reason_NotSupportDcCcBcBp.
        /// </summary>
        public static bool IsSupport(int cpuGeneration = -1, string MktName = "", byte EnclosureType = 0,
            string Manufacturer = "", string CpuIdentifier = "")
        {
            string ProcessorNameString = "";
            try
            {
                // Read even when cpuGeneration is supplied, because the series check further down
                // tests this name.
                ProcessorNameString = (string)(GetRegValue(REG_CPU, "ProcessorNameString", ""));
            }
            catch
            {
                Reason_NotSupportDcCcBcBp = "Failed to get ProcessorNameString";
                return false;
            }

            if (cpuGeneration == -1)
            {
                cpuGeneration = GetIntelProcessorGeneration(ProcessorNameString, "", MktName, CpuIdentifier);
            }

            try
            {
                if (string.IsNullOrEmpty(MktName))
                {
                    MktName = Features.GetMarketingName();
                }
            }
            catch
            {
                Reason_NotSupportDcCcBcBp = "Failed to get Marketing Name";
                return false;
            }

            try
            {
                if (EnclosureType == 0)
                {
                    // The registry value is cast to int, then truncated to byte; a missing value
                    // yields 0, which fails the switch below.
                    EnclosureType = (byte)((int)(GetRegValue(REG_HardwareConfig, "EnclosureType", 0)));
                }


                switch (EnclosureType)
                {
                    // Only these two codes continue; any other value, including 0, fails with the
                    // code shown in the reason.
                    case 0x0A:
                    case 0x1F:
                        // Pass!
                        break;
                    default:
                        Reason_NotSupportDcCcBcBp = string.Format("EnclosureType == {0}, should be 0x0A or 0x1F", EnclosureType);
                        return false;
                }

            }
            catch
            {
                Reason_NotSupportDcCcBcBp = "Failed to get EnclosureType";
                return false;
            }

            try
            {
                if (string.IsNullOrEmpty(Manufacturer))
                {
                    Manufacturer = (string)GetRegValue(REG_HardwareConfig, "BaseBoardManufacturer", "");
                }
                // Any(Manufacturer.IgnoreCaseContains) binds the single-string overload, so one
                // list entry found as a substring is enough.
                if (!MANUFACTURER_LIST.Any(Manufacturer.IgnoreCaseContains))
                {
                    Reason_NotSupportDcCcBcBp = "Manufacturer = " + Manufacturer + " is not in the list {" + String.Join(" ; ", MANUFACTURER_LIST) + "}";
                    return false;
                }
            }
            catch
            {
                Reason_NotSupportDcCcBcBp = "Failed to get Manufacturer";
                return false;
            }
            // The array overload requires every term, so the name must contain both strings; these
            // two models pass whatever their generation.
            if (ProcessorNameString.IgnoreCaseContains(new[] { @"Xeon", @"E-2276M" })
                || ProcessorNameString.IgnoreCaseContains(new[] { @"Xeon", @"E-2286M" }))
            {
                return true;
            }

            // Generations 10, 11 and 12 pass. Generation 13 and above fail here without reaching
            // the allow-list or the model lists below.
            if (cpuGeneration >= 10)
            {
                if (cpuGeneration < 13) // 2020/07/14 MSIA-4446
                {
                    return true;
                }
                else
                {
                    Reason_NotSupportDcCcBcBp = "The CPU is too new to be supported.";
                    return false;
                }
            }
            else // 2020/07/14 MSIA-4446
            {
                // Below 10, names starting with uppercase W or V pass from generation 9, and names
                // starting with P pass from generation 8, minus the excluded model substrings.
                // StartsWith here is case-sensitive, unlike the checks further down. A generation
                // of -1 fails both and continues to the allow-list.
                if (MktName.StartsWith("W") || MktName.StartsWith("V"))  // Vortex
                {
                    if (cpuGeneration >= 9 && !MktName.Contains(@"Vortex W25 9SM") && !MktName.Contains(@"Vortex W25 9SL") && !MktName.Contains(@"Vortex W25 9SK")
                        && !MktName.Contains(@"WT75 9SM") && !MktName.Contains(@"WT75 9SL") && !MktName.Contains(@"WT75 9SK"))
                    {
                        return true;
                    }
                }
                else if (MktName.StartsWith("P"))
                {
                    if (cpuGeneration >= 8 && !MktName.Contains("PS42 8RB") && !MktName.Contains("PS42 8M") &&
                        !MktName.Contains("PS42 Modern 8RC"))
                    {
                        return true;
                    }
                }
            }

            #region allow list

            // The allow-list is Data\NB.dat under the WorkDir registry value, or under the entry
            // assembly's directory when that value is absent. Any error while reading it is
            // swallowed, and evaluation moves on to the named lists.
            string workDir = "";
            string filePath = "";
            try
            {
                object WorkDirVal = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\One Dragon Center\Component\SDK", "WorkDir", null);
                if (WorkDirVal == null)
                    //if WorkDirVal is null we use current exe directory.
                    //this is for xDebug
                    workDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                else
                    workDir = WorkDirVal.ToString();


                filePath = Path.Combine(workDir, "Data", "NB.dat");

                if (File.Exists(filePath))
                {

                    // Lines are split on any newline style. A line containing "//" anywhere is
                    // skipped; any other line must equal the whole marketing name, ignoring case,
                    // to pass.
                    var arrLine = File.ReadAllText(filePath).Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var line in arrLine)
                    {
                        if (!string.IsNullOrEmpty(line.Trim()))
                            if (line.Trim().IndexOf("//") >= 0)
                            {
                                continue;
                            }
                            else if (MktName.IgnoreCaseEquals(line))
                            {
                                return true;
                            }
                    }

                }
            }
            catch
            {
            }
            #endregion


            #region named model lists
            // The families form an else-if chain, so only the first family whose two words both
            // occur in the name is checked against its suffixes. Suffixes match as substrings, so
            // a short code such as "9SF" also accepts every longer code that contains it.
            if (MktName.IgnoreCaseContains(new[] { "GL65", "Leopard" }))
            {
                if (MktName.IgnoreCaseContains("9SCSK") ||
                    MktName.IgnoreCaseContains("9SCSR") ||
                    MktName.IgnoreCaseContains("9SCXK") ||
                    MktName.IgnoreCaseContains("9SCXR") ||
                    MktName.IgnoreCaseContains("9SDK") ||
                    MktName.IgnoreCaseContains("9SEK") ||
                    MktName.IgnoreCaseContains("9SFK") ||
                    MktName.IgnoreCaseContains("9SFSK") ||
                    MktName.IgnoreCaseContains("9SFSR") ||
                    MktName.IgnoreCaseContains("9SFR") ||
                    MktName.IgnoreCaseContains("9SER") ||
                    MktName.IgnoreCaseContains("9SDR")
                    )
                {
                    return true;
                }
            }
            //GP65 Leopard
            else if (MktName.IgnoreCaseContains(new[] { "GP65", "Leopard" }))
            {
                if (MktName.IgnoreCaseContains("9SCSK") ||
                    MktName.IgnoreCaseContains("9SCSR") ||
                    MktName.IgnoreCaseContains("9SCXK") ||
                    MktName.IgnoreCaseContains("9SCXR") ||
                    MktName.IgnoreCaseContains("9SDK") ||
                    MktName.IgnoreCaseContains("9SEK") ||
                    MktName.IgnoreCaseContains("9SFK") ||
                    MktName.IgnoreCaseContains("9SFSK") ||
                    MktName.IgnoreCaseContains("9SFS") ||
                    MktName.IgnoreCaseContains("9SFSR") ||
                    MktName.IgnoreCaseContains("9SF") ||
                    MktName.IgnoreCaseContains("9SFR") ||
                    MktName.IgnoreCaseContains("9SE") ||
                    MktName.IgnoreCaseContains("9SER") ||
                    MktName.IgnoreCaseContains("9SD") ||
                    MktName.IgnoreCaseContains("9SDR")
                    )
                {
                    return true;
                }
            }
            //GL75 Leopard
            else if (MktName.IgnoreCaseContains(new[] { "GL75", "Leopard" }))
            {
                if (MktName.IgnoreCaseContains("9SCSK") ||
                    MktName.IgnoreCaseContains("9SCSR") ||
                    MktName.IgnoreCaseContains("9SCXK") ||
                    MktName.IgnoreCaseContains("9SCXR") ||
                    MktName.IgnoreCaseContains("9SDK") ||
                    MktName.IgnoreCaseContains("9SEK") ||
                    MktName.IgnoreCaseContains("9SFK") ||
                    MktName.IgnoreCaseContains("9SFSK") ||
                    MktName.IgnoreCaseContains("9SFSR") ||
                    MktName.IgnoreCaseContains("9SFR") ||
                    MktName.IgnoreCaseContains("9SER") ||
                    MktName.IgnoreCaseContains("9SDR")
                    )
                {
                    return true;
                }
            }
            //GP75 Leopard
            else if (MktName.IgnoreCaseContains(new[] { "GP75", "Leopard" }))
            {
                if (MktName.IgnoreCaseContains("9SCSK") ||
                    MktName.IgnoreCaseContains("9SCSR") ||
                    MktName.IgnoreCaseContains("9SCXK") ||
                    MktName.IgnoreCaseContains("9SCXR") ||
                    MktName.IgnoreCaseContains("9SDK") ||
                    MktName.IgnoreCaseContains("9SEK") ||
                    MktName.IgnoreCaseContains("9SFK") ||
                    MktName.IgnoreCaseContains("9SFSK") ||
                    MktName.IgnoreCaseContains("9SFSR") ||
                    MktName.IgnoreCaseContains("9SFR") ||
                    MktName.IgnoreCaseContains("9SER") ||
                    MktName.IgnoreCaseContains("9SDR")
                    )
                {
                    return true;
                }
            }
            //GF63 Thin
            else if (MktName.IgnoreCaseContains(new[] { "GF63", "Thin" }))
            {
                //if MktName contains 9SCS or 9SCSR or 9SCX or 9SCXR return true
                if (MktName.IgnoreCaseContains("9SCS") ||
                    MktName.IgnoreCaseContains("9SCSR") ||
                    MktName.IgnoreCaseContains("9SCX") ||
                    MktName.IgnoreCaseContains("9SCXR")
                    )
                {
                    return true;
                }
            }
            //GF75 Thin
            else if (MktName.IgnoreCaseContains(new[] { "GF75", "Thin" }))
            {
                if (MktName.IgnoreCaseContains("9SCS") ||
                    MktName.IgnoreCaseContains("9SCSR") ||
                    MktName.IgnoreCaseContains("9SCSK") ||
                    MktName.IgnoreCaseContains("9SCX") ||
                    MktName.IgnoreCaseContains("9SCXR") ||
                    MktName.IgnoreCaseContains("9SCXK")
                    )
                {
                    return true;
                }
            }
            //GF65 Thin
            else if (MktName.IgnoreCaseContains(new[] { "GF65", "Thin" }))
            {
                //if MktName contains 9SEX or 9SEXR return true
                if (MktName.IgnoreCaseContains("9SEX") ||
                    MktName.IgnoreCaseContains("9SEXR")
                    )
                {
                    return true;
                }
            }
            #endregion

            // Reached when nothing above matched, e.g. generation 9 with a name outside every list
            // gives "CPU gen=9 and no matched criteria.".
            Reason_NotSupportDcCcBcBp = "CPU gen="+ cpuGeneration + " and no matched criteria.";
            return false;
        }
        #endregion
        /// <summary>
        /// Returns a UIPlatform value as an int. The result is 1 for names passing
        /// IsGamingNB_MarketingName, and 3 for generation 11 and up with a listed prefix or
        /// generation 10 with one of two exact names. It is 2 otherwise, and -1 if any lookup
        /// throws. The gaming check runs first, so it wins whatever the generation is.
        /// </summary>
        public static int GetUiPlatform(int cpuGeneration = -1, string marketingName = @"")
        {
            try
            {
                if (cpuGeneration < 0) { cpuGeneration = GetIntelProcessorGeneration("", "", "", ""); }
                if (string.IsNullOrEmpty(marketingName)) { marketingName = Features.GetMarketingName(); }

                if (IsGamingNB_MarketingName(marketingName))
                    return (int)UIPlatform.DragonCenter;

                if (cpuGeneration >= 11)
                {
                    // IgnoreCaseIndexOf(...) == 0 is a case-insensitive prefix test, so "su" and
                    // "Su" are treated alike.
                    if (marketingName.IgnoreCaseIndexOf("Su") == 0 || marketingName.IgnoreCaseIndexOf("Pr") == 0
                      || marketingName.IgnoreCaseIndexOf("Mo") == 0 || marketingName.IgnoreCaseIndexOf("Cre") == 0
                        || marketingName.IgnoreCaseIndexOf("W") == 0)

                        return (int)UIPlatform.BusinessCenter;
                }
                else if (cpuGeneration >= 10)
                {
                    if (marketingName.IgnoreCaseEquals("Modern 14 B4M") || marketingName.IgnoreCaseEquals("Modern 14 B4MW"))
                        return (int)UIPlatform.BusinessCenter;
                }

                // Generation 10 with other names, any generation below 10, and -1 all land here.
                return (int)UIPlatform.CreatorCenter;
            }
            catch (Exception)
            {
                return (int)UIPlatform.Errors;
            }
        }
        /// <summary>
        /// True when the name starts, ignoring case, with A, B, D, G or St, or contains either
        /// listed phrase anywhere; null or empty gives false.
        /// </summary>
        public static bool IsGamingNB_MarketingName(string marketingName)
        {
            if (!string.IsNullOrEmpty(marketingName))
                if (marketingName.IgnoreCaseIndexOf("A") == 0 || marketingName.IgnoreCaseIndexOf("B") == 0
                   || marketingName.IgnoreCaseIndexOf("D") == 0 || marketingName.IgnoreCaseIndexOf("G") == 0
                   || marketingName.IgnoreCaseIndexOf("St") == 0 || marketingName.IgnoreCaseContains("Vortex G") || marketingName.IgnoreCaseContains("VR ONE"))
                    return true;
            return false;
        }
        /// <summary>
        /// SystemProductName under the BIOS key serves as the marketing name wherever a caller
        /// leaves it blank; a missing value gives "".
        /// </summary>
        public static string GetMarketingName()
        {
            return (string)GetRegValue(REG_BIOS, "SystemProductName", "");
        }
        /// <summary>
        /// BaseBoardProduct under the BIOS key; here only the second-vendor branch of
        /// GetIntelProcessorGeneration reads it.
        /// </summary>
        public static string GetModelName()
        {
            return (string)GetRegValue(REG_BIOS, "BaseBoardProduct", "");
        }

        /// <summary>
        /// Returns the Name of each WMI video controller, joined with newlines, or "" when there
        /// are none. A ManagementException is only printed, so a partial list can come back; other
        /// exceptions reach the caller.
        /// </summary>
        public static string GetVideoControllerName()
        {
            string outStr = @"";
            //Query the WMI database for a list of objects
            //of type Win32_VideoController, which is the
            //CIM name for video cards, chipsets, etc.
            try
            {
                using (ManagementObjectSearcher managementObjectSearcher =
                    new ManagementObjectSearcher(@"root\CIMV2", "SELECT Name FROM Win32_VideoController"))
                using (ManagementObjectCollection managementObjects = managementObjectSearcher.Get())
                {
                    //enumerate over each returned instance
                    foreach (var o in managementObjects)
                    {
                        //cast to ManagementObject and append the
                        //value of the Name property, which is the
                        //name of the video card or chipset.

                        if (!string.IsNullOrEmpty(outStr))
                        {
                            outStr += Environment.NewLine;
                        }
                        outStr += Convert.ToString(((System.Management.ManagementObject)o)["Name"]);
                        o.Dispose();
                    }
                }
            }
            catch (ManagementException e)
            {
                Console.WriteLine(@"An error occurred while querying for WMI data: " + e.Message);
            }

            return outStr;
        }

        /// <summary>
        /// Uses the same model table as GetCpuGenerationByIdentifier but returns a code name, with
        /// OtherProcessor for unknown or empty identifiers. Here the registry override is tested
        /// first, so an identifier containing both "Model 141" and the override gives RaptorLake
        /// here but 11 there.
        /// </summary>
        public static CPU_CodeName GetCpuTypeByIdentifier(string CpuIdentifier = "")
        {
            string Identifier = string.IsNullOrEmpty(CpuIdentifier) ? (string)GetRegValue(REG_CPU, "Identifier", "") : CpuIdentifier;
            string CPU_Identifier_from_Reg = (string)GetRegValue(REG_NB_Root, "CPU_Identifier", "");
            if (!string.IsNullOrEmpty(Identifier))
            {
                if (Identifier.IgnoreCaseContains("Model 183") || Identifier.IgnoreCaseContains("Model 186") || (!string.IsNullOrEmpty(CPU_Identifier_from_Reg) && Identifier.IgnoreCaseContains(CPU_Identifier_from_Reg)))
                    return CPU_CodeName.RaptorLake;
                if (Identifier.IgnoreCaseContains("Model 151"))
                    return (CPU_CodeName.AlderLake_S);
                if (Identifier.IgnoreCaseContains("Model 154"))
                    return (CPU_CodeName.AlderLake_P);
                if (Identifier.IgnoreCaseContains("Model 141"))
                    return CPU_CodeName.TigerLake_H;
                if (Identifier.IgnoreCaseContains("Model 140"))
                    return CPU_CodeName.TigerLake_U;
                if (Identifier.IgnoreCaseContains("Model 165"))
                    return CPU_CodeName.CometLake_H;
                if (Identifier.IgnoreCaseContains("Model 126") || Identifier.IgnoreCaseContains("Model 125"))
                    return CPU_CodeName.IceLake;
                return CPU_CodeName.OtherProcessor;
            }
            return CPU_CodeName.OtherProcessor;
        }


        /// <summary>
        /// Forwards to the five-argument overload with an empty CPU identifier.
        /// </summary>
        public static bool IsSupportPelravelCenter(string ProcessorName = "", string ModelName = "", string MarketingName = "", string SystemFamily = "")
        {
            #region PELRAVEL Center
            return IsSupportPelravelCenter(ProcessorName, ModelName, MarketingName, SystemFamily, "");

            #endregion
        }

        /// <summary>
        /// Requires one of the two enclosure codes and a manufacturer from MANUFACTURER_LIST. It
        /// then returns true through one of three routes: a listed code name from GetCpuType, the
        /// ForcePass...CenterCheck registry value, or the Force_Pass_CPU value under the root key.
        /// The SystemFamily prefix test widens the accepted code names and gates the Force_Pass_CPU
        /// route.
        /// </summary>
        public static bool IsSupportPelravelCenter(string ProcessorName, string ModelName, string MarketingName, string SystemFamily, string CpuIdentifier)
        {
            #region PELRAVEL Center
            SystemFamily = string.IsNullOrEmpty(SystemFamily) ? (string)GetRegValue(REG_BIOS, "SystemFamily", "") : SystemFamily;
            bool SystemFamilyCheck;
            // Case-sensitive prefix test: families beginning with A, B, G, D or "St" pass, so "Gx"
            // passes and "gx" does not.
            if (Regex.IsMatch(SystemFamily , @"^[ABGD]") || Regex.IsMatch(SystemFamily, @"^St"))
            {
                SystemFamilyCheck = true;
            }
            else
            {
                SystemFamilyCheck = false;
            }

            string ProcessorNameString = string.IsNullOrEmpty(ProcessorName) ? (string)GetRegValue(REG_CPU, "ProcessorNameString", "") : ProcessorName;

            // A missing value yields the default 0, which matches no case and reaches the final
            // false.
            int EnclosureType = (int)(GetRegValue(REG_HardwareConfig, "EnclosureType", 0));

            switch (EnclosureType)
            {
                case 0x0A:
                case 0x1F:
                    string Manufacture = (string)GetRegValue(REG_HardwareConfig, "BaseBoardManufacturer", "");
                    if (string.IsNullOrEmpty(Manufacture))
                    {
                        return false;
                        //Register missing -> Not NB Model
                    }
                    // Same substring rule as the manufacturer check in IsSupport.
                    if (!MANUFACTURER_LIST.Any(Manufacture.IgnoreCaseContains))
                    {
                        return false;
                    }
                    CPU_CodeName CpuGen = GetCpuType(ProcessorNameString, CpuIdentifier);
                    if (CpuGen == CPU_CodeName.TigerLake_H ||
                        CpuGen == CPU_CodeName.TigerLake_U ||
                        CpuGen == CPU_CodeName.AMD_H ||
                        CpuGen == CPU_CodeName.AMD_U ||
                        CpuGen == CPU_CodeName.AlderLake_P ||
                        CpuGen == CPU_CodeName.AlderLake_S ||
                        CpuGen == CPU_CodeName.NewProcessor  ||
                        CpuGen == CPU_CodeName.RaptorLake  ||
                        CpuGen == CPU_CodeName.MeteorLake  ||
                        CpuGen == CPU_CodeName.ArrowLake  ||
                        CpuGen == CPU_CodeName.LunarLake)
                    {
                        // With a matching family, every listed code name passes. Without one, only
                        // RaptorLake, MeteorLake, ArrowLake, LunarLake and NewProcessor pass,
                        // while the TigerLake, AlderLake, AMD_H and AMD_U names fall through to
                        // the overrides.
                        if (SystemFamilyCheck)
                        {
                            return true;
                        }
                        else
                        {
                            if(CpuGen == CPU_CodeName.RaptorLake || CpuGen == CPU_CodeName.MeteorLake || CpuGen == CPU_CodeName.ArrowLake || CpuGen == CPU_CodeName.LunarLake || CpuGen == CPU_CodeName.NewProcessor)
                            {
                                return true;
                            }
                        }
                    }
                    try
                    {
                        // Any value of 1 or more forces true; a value that is not a boxed int
                        // makes the cast throw, and the catch prints the message and continues.
                        int val = (int)GetRegValue(REG_NB_Root, "ForcePassPelravelCenterCheck", -1);
                        if (val >= 1)
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    int Force_Pass_CPU = -1;
                    try
                    {
                        // Uses the same +9 offset as GetIntelProcessorGeneration, but reads an int
                        // from the root key. A value of 1 gives 10 and returns false; 2 or more
                        // gives 11 or more and returns true only with a matching family, otherwise
                        // falling through to false.
                        int val = (int)GetRegValue(REG_NB_Root, "Force_Pass_CPU", -1);
                        if (val > 0)
                        {
                            Force_Pass_CPU = val + 9;
                            Console.WriteLine("might return false, according to cpuGen=" + Force_Pass_CPU);
                            if (Force_Pass_CPU > 10)
                            {
                                if (SystemFamilyCheck) { return true; }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    Console.WriteLine("return false at the end");
                    //end case false
                    return false;
            }
            return false; 
            #endregion
        }
        /// <summary>
        /// Implicit values run from 0 (AlderLake_S) to 16 (LunarLake). GetCpuGenerationByIdentifier
        /// returns RaptorLake's value 13 as a generation number, so inserting or reordering members
        /// changes that result.
        /// </summary>
        public enum CPU_CodeName
        {
            AlderLake_S,
            AlderLake_P,
            TigerLake_H,
            TigerLake_U,
            CometLake_H,
            CometLake_U,
            IceLake,
            OtherProcessor,
            AMD_H,
            AMD_U,
            NewProcessor,
            OldProcessor,
            AMD,
            RaptorLake,
            MeteorLake,
            ArrowLake,
            LunarLake
        }
        /// <summary>
        /// GetUiPlatform returns these as plain ints, so callers see only the numeric values.
        /// </summary>
        private enum UIPlatform
        {
            Errors = -1,
            DragonCenter = 1,
            CreatorCenter = 2,
            BusinessCenter = 3
        }
    }
}

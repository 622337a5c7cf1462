/*
 * Picks a language resource name from the current UI culture and points a WPF element's merged
 * resource dictionaries at that language's XAML file. GetCurrentUILanguageResourceName produces
 * the name ChangeToSelectedLanguage expects, with Resource_en-US as the fallback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;

namespace UC_Dynamic
{
    public static class C_Localization
    {
        public static string GetCurrentUILanguageResourceName()
        {
            string languageFullName = CultureInfo.CurrentUICulture.Name;
            // For example "zh-Hant-TW" splits into zh, Hant, TW; only the first two parts are ever
            // examined.
            string[] LanguageArray = languageFullName.Split('-');
            string SLanguageResourceName = "Resource_en-US";

            // The invariant culture has an empty name, which splits to one empty element and
            // reaches the default case, keeping en-US.
            if (LanguageArray == null || LanguageArray.Length < 1)
            {
                return SLanguageResourceName;
            }
            switch (LanguageArray[0])
            {
                case "en":
                    break;
                case "zh":
                    // A bare "zh" with no second part keeps Resource_en-US; "zh-Hans-CN" or
                    // "zh-SG" map to zh-CN.
                    if (LanguageArray.Length > 1)
                    {
                        if (LanguageArray[1] == "TW" || LanguageArray[1] == "Hant" || LanguageArray[1] == "HK" || LanguageArray[1] == "MO" || LanguageArray[1] == "CHT")
                        {
                            SLanguageResourceName = "Resource_zh-TW";
                        }
                        else
                        {
                            SLanguageResourceName = "Resource_zh-CN";
                        }
                    }
                    break;
                case "de":
                case "es":
                case "fr":
                case "it":
                case "ja":
                case "ko":
                case "nl":
                case "pl":
                case "pt":
                case "tr":
                case "ru":
                    // Only the language part is kept, so "fr-CA" becomes "Resource_fr".
                    SLanguageResourceName = "Resource_" + LanguageArray[0];
                    break;
                default:
                    break;
            }
            return SLanguageResourceName;
        }
        public static void ChangeToSelectedLanguage(string LanguageResourceName, FrameworkElement frameworkElement)
        {
            string DefaultLanguageName = "Resource_en-US";
            try
            {
                foreach (ResourceDictionary resource in frameworkElement.Resources.MergedDictionaries)
                {
                    // Each dictionary visited gets a relative source under the Language folder.
                    resource.Source = new Uri("Language/" + LanguageResourceName + ".xaml", UriKind.Relative);
                    // Only when the requested name is the default does the new source contain it.
                    if (resource.Source.OriginalString.Contains(DefaultLanguageName))
                    {
                        string Tmp_DefaultLanguageSource = resource.Source.OriginalString;
                        try
                        {
                            // AbsoluteUri is defined only for absolute URIs; if reading it throws,
                            // the catch restores the saved relative source. Either way the loop
                            // stops after this dictionary.
                            resource.Source = new Uri(resource.Source.AbsoluteUri.Replace(DefaultLanguageName, LanguageResourceName));
                            break;
                        }
                        catch (Exception)
                        {
                            resource.Source = new Uri(Tmp_DefaultLanguageSource, UriKind.Relative);
                            break;
                        }                                                
                    }                                       
                }
            }
            catch (Exception ex)
            {
                // A failure such as a missing XAML file is only written to the console, and
                // dictionaries already changed keep their new source.
                Console.WriteLine("Change language failed. " + ex.Message);
            }

        }
    }
}

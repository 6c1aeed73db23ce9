/*
 * Serves localized text from the LocalizationData in a LocalizationProviderContext, taking its
 * culture id, string table and license path at construction. GetString returns the text for an id,
 * or logs an error and returns an empty string for unknown ids. The parameterised overload fills
 * bracketed placeholders in that text. IsRtlLanguage marks two culture ids as right-to-left.
 */
using CommonUtils.OsDebugLog;
using BRIVIRIO.Core.Localization.Context;
using System;
using System.Collections.Generic;

namespace BRIVIRIO.Core.Localization
{
    public class LocalizationProvider : ILocalizationProvider
    {
        public virtual string CultureId { get; private set; }
        public virtual Dictionary<string, string> LocalizationStrings { get; private set; }
        public virtual string LicenseFilePath { get; private set; }

        public virtual bool IsRtlLanguage
        {
            get
            {
                bool returnResult = false;

                // Exact, case-sensitive comparison, so "he-IL" gives false.
                if (CultureId == "he-il" ||
                    CultureId == "ar-sa")
                {
                    returnResult = true;
                }
                return returnResult;
            }
        }

        public LocalizationProvider(LocalizationProviderContext localizationProviderContext)
        {
            CultureId = localizationProviderContext.LocalizationData.CultureId;
            // Keeps the same dictionary object as LocalizationData, so later changes through
            // either reference are seen by both.
            LocalizationStrings = localizationProviderContext.LocalizationData.LocalizationStrings;
            LicenseFilePath = localizationProviderContext.LocalizationData.LicenseFilePath;
        }

        public virtual string GetString(string stringId)
        {
            string returnValue;
            if (LocalizationStrings.ContainsKey(stringId))
            {
                returnValue = LocalizationStrings[stringId];
            }
            else
            {
                Logger.Instance.Log(LogLevel.ERROR, "Localization string doesn't exist: " + stringId);
                returnValue = String.Empty;
            }
            return returnValue;
        }

        public virtual string GetString(string stringId, List<Tuple<string, string>> parameters)
        {
            // An unknown id yields an empty string, which skips substitution and is returned as
            // is.
            string returnString = GetString(stringId);
            if (!string.IsNullOrEmpty(returnString))
            {
                foreach (var parameter in parameters)
                {
                    // Each tuple replaces every "[Item1]" with Item2 in list order; "Hello [name]"
                    // with ("name", "Ann") becomes "Hello Ann", and later tuples also match text
                    // inserted by earlier ones.
                    returnString = returnString.Replace("[" + parameter.Item1 + "]", parameter.Item2);
                }
            }
            return returnString;
        }
    }
}

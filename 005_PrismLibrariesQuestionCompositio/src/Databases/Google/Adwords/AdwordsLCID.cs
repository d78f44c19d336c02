/*
 * Turns a language code into a CultureInfo built from a fixed numeric culture identifier. The code
 * is lower-cased first. Most languages match on their first two letters, so any suffix is ignored,
 * but English and every branch from pt onward need the whole code to match exactly. Null codes,
 * codes shorter than two characters and unknown codes all give CultureInfo.CurrentCulture.
 */
using System;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    public static class AdwordsLCID
    {
        public static CultureInfo GetCulture(string lCode)
        {
            // Substring(0, 2) below needs at least two characters, so shorter input stops here.
            if (lCode == null || lCode.Length < 2)
            {
                return CultureInfo.CurrentCulture;
            }

            // Lower-casing lets EN_GB match the en_gb branch. Separators are not changed, so en-gb
            // matches nothing and gets the current culture.
            lCode = lCode.ToLower();
            string twoLetterCode = lCode.Substring(0, 2);

            // Branches that test twoLetterCode match on the prefix, so ar and ar_xx both land
            // here; the rest of the code plays no part.
            if (twoLetterCode == "ar")
            {
                return new CultureInfo(1025);
            }
            else if (twoLetterCode == "bg")
            {
                return new CultureInfo(1026);
            }
            else if (twoLetterCode == "ca")
            {
                return new CultureInfo(1027);
            }
            else if (twoLetterCode == "hr")
            {
                return new CultureInfo(1050);
            }
            else if (twoLetterCode == "cs")
            {
                return new CultureInfo(1029);
            }
            else if (twoLetterCode == "da")
            {
                return new CultureInfo(1030);
            }
            else if (twoLetterCode == "nl")
            {
                return new CultureInfo(1043);
            }
            else if (lCode == "en_us")
            {
                return new CultureInfo(1033);
            }
            else if (lCode == "en_gb")
            {
                return new CultureInfo(2057);
            }
            else if (lCode == "en_au")
            {
                return new CultureInfo(3081);
            }
            else if (twoLetterCode == "et")
            {
                return new CultureInfo(1061);
            }
            else if (twoLetterCode == "fr")
            {
                return new CultureInfo(1036);
            }
            else if (twoLetterCode == "de")
            {
                return new CultureInfo(1031);
            }
            else if (twoLetterCode == "el")
            {
                return new CultureInfo(1032);
            }
            else if (twoLetterCode == "iw")
            {
                return new CultureInfo(1037);
            }
            else if (twoLetterCode == "hu")
            {
                return new CultureInfo(1038);
            }
            else if (twoLetterCode == "is")
            {
                return new CultureInfo(1039);
            }
            else if (twoLetterCode == "id")
            {
                return new CultureInfo(1057);
            }
            else if (twoLetterCode == "it")
            {
                return new CultureInfo(1040);
            }
            else if (twoLetterCode == "ja")
            {
                return new CultureInfo(1041);
            }
            else if (twoLetterCode == "ko")
            {
                return new CultureInfo(1042);
            }
            else if (twoLetterCode == "lv")
            {
                return new CultureInfo(1062);
            }
            else if (twoLetterCode == "lt")
            {
                return new CultureInfo(1063);
            }
            else if (twoLetterCode == "no")
            {
                return new CultureInfo(2068);
            }
            else if (twoLetterCode == "pl")
            {
                return new CultureInfo(1045);
            }
            else if (lCode == "pt")
            {
                return new CultureInfo(1046);
            }
            else if (lCode == "pt_br")
            {
                return new CultureInfo(1046);
            }
            else if (lCode == "pt_pt")
            {
                return new CultureInfo(2070);
            }
            else if (lCode == "ro")
            {
                return new CultureInfo(1048);
            }
            else if (lCode == "ru")
            {
                return new CultureInfo(1049);
            }
            else if (lCode == "sr")
            {
                return new CultureInfo(3098);
            }
            else if (lCode == "sk")
            {
                return new CultureInfo(1051);
            }
            else if (lCode == "sl")
            {
                return new CultureInfo(1060);
            }
            else if (lCode == "es")
            {
                return new CultureInfo(1034);
            }
            else if (lCode == "sv")
            {
                return new CultureInfo(1053);
            }
            else if (lCode == "th")
            {
                return new CultureInfo(1054);
            }
            else if (lCode == "tr")
            {
                return new CultureInfo(1055);
            }
            else if (lCode == "uk")
            {
                return new CultureInfo(1058);
            }

            // Reached by any code that no branch recognizes.
            return CultureInfo.CurrentCulture;
        }
    }
}

/*
 * Scrambles text by XOR with a repeating key over its UTF-16 bytes, so running XorC again with the
 * same key restores the input; sKey1 and sKey2 are keys callers can pass, and a second method
 * wraps text in #End# markers.
 */
using System;
using System.Text;

namespace CommonClass
{
    public class Encrypt
    {
        public const string sKey1 = "<XOR_KEY_1>";
        public const string sKey2 = "<XOR_KEY_2>";
        public static string XorC(string sData, string sKey)
        {
            string strReturn = "";
            try
            {
                long Loop;
                long Len1;
                byte[] sDataArry = null;
                byte[] sTmpArry = null;
                byte[] sKeyArry = null;
                // Empty data or key returns this message text instead of throwing, so callers must
                // check for it; a null argument throws, and the catch turns that into an empty
                // result.
                if (sData.Length == 0 | sKey.Length == 0)
                {
                    strReturn = "Invalid argument(s) used";
                    return strReturn;
                }
                if (sData.StartsWith("xxx", StringComparison.Ordinal))
                {
                    sData = sData.Substring(6, sData.Length - 6);
                }
                sDataArry = System.Text.Encoding.Unicode.GetBytes(sData);
                sTmpArry = System.Text.Encoding.Unicode.GetBytes(sData);

                sKeyArry = System.Text.Encoding.Unicode.GetBytes(sKey);

                Len1 = 0;
                // Only even-index bytes, the low byte of each UTF-16 character, are XORed, while
                // the key index steps by two and wraps; for data "AB" the loop visits bytes 0 and
                // 2.
                for (Loop = sDataArry.GetLowerBound(0); Loop <= sDataArry.GetUpperBound(0) - 1; Loop += 2)
                {
                    sTmpArry[Loop] = (byte)(sDataArry[Loop] ^ sKeyArry[Len1]);
                    Len1 += 2;
                    if (Len1 > sKeyArry.GetUpperBound(0))
                    {
                        Len1 = 0;
                    }
                }
                strReturn = System.Text.Encoding.Unicode.GetString(sTmpArry);
            }
            catch (Exception ex)
            {
                Serilog.Log.Logger.Error(ex, "Error in Encrypt.XorC()");
            }
            return strReturn;
        }

        public string GetCertificateIdentificationString(string OtherPer)
        {
            return "#End#" + OtherPer + "#End#";
        }
    }
}

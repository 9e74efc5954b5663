/*
 * Checks one string against a rule chosen by number and returns false when the string fails that
 * rule. Any number outside 1 to 15 passes. Most rules are regular expressions. The form of rule 10
 * depends on an app setting that is read when the object is built.
 */
using System.Text.RegularExpressions;
using System;
using Serilog;

namespace WelmeTro
{
    public class ClsValidateData
    {
        /// <summary>
        /// Read once per instance; a missing key gives false, while text other than true or false
        /// throws FormatException during construction.
        /// </summary>
        private bool isDelimiterUserName = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsDelimiterUserName"]);

        public bool fn_Validate(string sValue, int iValidType, int iLength)
        {
            switch (iValidType)
            {
                case 1:  //Empty
                    // Rejects blank text and a lone zero, e.g. "  0 " after trimming.
                    if (sValue.Trim() == "" || sValue.Trim() == "0")
                        return false;
                    break;
                case 2: //Special Character
                    // Fails on the first character outside ASCII letters and digits, so an empty
                    // string passes.
                    Match mSplChar = Regex.Match(sValue, "[^a-z0-9]", RegexOptions.IgnoreCase);
                    while (mSplChar.Success)
                    {
                        return false;
                    }
                    break;
                case 3: //Character Only
                    // Any non-letter fails, including digits and spaces.
                    Match mCharOnly = Regex.Match(sValue, "[^a-z]", RegexOptions.IgnoreCase);
                    while (mCharOnly.Success)
                    {
                        return false;
                    }
                    break;
                case 4: //Length
                    // iLength is read only by rules 4 and 6.
                    if (sValue.Length > iLength) { return false; }
                    break;
                case 5: //Email Format
                    return Regex.IsMatch(sValue, @"^[a-z0-9_\+-]+(\.[a-z0-9_\+-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,4})$", RegexOptions.IgnoreCase);
                case 6: //Minimum Length
                    if (sValue.Length < iLength) { return false; }
                    break;
                case 7: //Numeric Only
                    // The group allows zero digits, so an empty string passes.
                    Match mNumOnly = Regex.Match(sValue, @"^([0-9]*)$", RegexOptions.IgnoreCase);
                    while (!mNumOnly.Success)
                    {
                        return false;
                    }
                    break;
                case 8: //Alphabet Only
                    Match mAlphabetOnly = Regex.Match(sValue, @"^([A-Za-z ]*)$", RegexOptions.IgnoreCase);
                    while (!mAlphabetOnly.Success)
                    {
                        return false;
                    }
                    break;
                case 9: //Strong Password
                    // Needs 8 to 15 characters from letters, digits and the listed symbols, with
                    // at least one digit and one symbol; under IgnoreCase a single letter of
                    // either case meets both letter lookaheads, so abcdef1! passes.
                    Match mStrongPass = Regex.Match(sValue, @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*[$@$!%*#?&^])[A-Za-z\d$@$!%*#?&^]{8,15}$", RegexOptions.IgnoreCase);
                    while (!mStrongPass.Success)
                    {
                        return false;
                    }
                    break;
                case 10://User Name With dot and Space
                    if (isDelimiterUserName == true)
                    {
                        // With the setting on, two parts of 1 to 10 letters, digits, dots,
                        // hyphens, underscores or spaces and a 10-digit number must be joined by
                        // pipes, e.g. ab|c d|0123456789.
                        Match mUserWithoutSpace = Regex.Match(sValue, @"^([A-Za-z0-9.\-_ ]{1,10})\|([A-Za-z0-9.\-_ ]{1,10})\|\d{10}$", RegexOptions.IgnoreCase);
                        while (!mUserWithoutSpace.Success)
                        {
                            return false;
                        }
                    }
                    else {
                        // Without the setting, the same characters are allowed in any count, empty
                        // included.
                        Match mUserWithoutSpace = Regex.Match(sValue, @"^([A-Za-z0-9.\-_ ]*)$", RegexOptions.IgnoreCase);
                        while (!mUserWithoutSpace.Success)
                        {
                            return false;
                        }
                    }
                    break;
                case 11://Alphanumeric with Space
                    Match mAlphaNumSpaces = Regex.Match(sValue, @"^([A-Za-z0-9 ]*)$", RegexOptions.IgnoreCase);
                    while (!mAlphaNumSpaces.Success)
                    {
                        return false;
                    }
                    break;
                case 12://Numeric with Dot
                    // Dots may appear anywhere and repeat, so 1..2 passes.
                    Match mNumWithDot = Regex.Match(sValue, @"^([0-9.]*)$", RegexOptions.IgnoreCase);
                    while (!mNumWithDot.Success)
                    {
                        return false;
                    }
                    break;
                case 13: //NULL or Empty String
                    // Rule 13 and unknown rule numbers are the only paths that do not throw on a
                    // null sValue; every other rule reads the string or passes it to Regex.
                    if (string.IsNullOrEmpty(sValue)) { return false; }
                    break;
                case 14://User Name With dot without Space Or Email
                    // Accepts either username characters in any count or the rule 5 address form;
                    // an empty string passes through the first branch.
                    Match mUserorEmail = Regex.Match(sValue, @"^([A-Za-z0-9-_.]*|([a-z0-9_\+-]+(\.[a-z0-9_\+-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,4})))$", RegexOptions.IgnoreCase);
                    while (!mUserorEmail.Success)
                    {            
                        return false;
                    }
                    break;
                case 15: //Contains Space and Date
                    // Allows letters, digits, dot, hyphen, underscore and space, e.g. 12-05 ab.
                    Match mDateSpace = Regex.Match(sValue, @"^([A-Za-z0-9.\-_ -]*)$", RegexOptions.IgnoreCase);
                    while (!mDateSpace.Success)
                    {
                        return false;
                    }
                    break;

            }
            // Reached when the chosen rule passed or the number matched no case.
            return true;

        }
    }
}

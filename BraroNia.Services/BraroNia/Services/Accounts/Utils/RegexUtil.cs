/*
 * Validates account input with regular expressions: phone numbers, emails, six-digit codes and
 * passwords. ValidatePassword also returns a localized error message. International phone numbers
 * are written as a "+code" prefix, a space and the local number. "+86" and "+84" get
 * country-specific patterns, and any other code gets only a digit-count check. The password rules
 * depend on a complex-password switch read from the SDK game config.
 */
using System.Text.RegularExpressions;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Core.Libs;

namespace BraroNia.Services.Accounts.Utils
{
    public static class RegexUtil
    {
        // 密码检查
        // (?=.*[a-z]) 表示密码中必须包含小写字母
        // (?=.*[A-Z]) 表示密码中必须包含大写字母
        public const string PhoneNumberRegexCN = @"^[1][0,1,2,3,4,5,6,7,8,9][0-9]{9}$";
        /// <summary>
        /// Accepts either ten digits starting with 0 and then a nonzero digit, or "+84", optional
        /// whitespace, an optional 0 and nine digits starting nonzero, such as "+84 912345678".
        /// </summary>
        public const string PhoneNumberRegexVN = @"^(?:[0][1-9][0-9]{8}|\+84\s?[0]?[1-9][0-9]{8})$";

        public const string EmailRegex = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        /// <summary>
        /// Exactly six digits, anchored at both ends.
        /// </summary>
        public const string SixNumberRegex = @"^[0-9]{6}$";

        public static bool IsChinaPhoneNumber(string phoneNumber)
        {
            // Guards the regex, which throws on null input; empty input is rejected outright.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }

            return Regex.IsMatch(phoneNumber, PhoneNumberRegexCN);
        }

        public static (string, string) GetPhoneNumberAndPhoneCode(string nationalNumber)
        {
            if (string.IsNullOrEmpty(nationalNumber))
            {
                return (string.Empty, string.Empty);
            }

            // Requires "+", digits and whitespace at the start; "+44 7000000" yields ("44",
            // "7000000"), the code without its "+".
            if (nationalNumber.StartsWith("+") && Regex.IsMatch(nationalNumber, @"^\+\d+\s"))
            {
                var spaceIndex = nationalNumber.IndexOf(' ');
                // A space at the very end leaves no number, and a tab as separator makes IndexOf
                // return -1; both fall through to the empty pair.
                if (spaceIndex > 0 && spaceIndex < nationalNumber.Length - 1)
                {
                    var code = nationalNumber.Substring(1, spaceIndex - 1);
                    var phoneNumber = nationalNumber.Substring(spaceIndex + 1);
                    return (code, phoneNumber);
                }
            }

            return (string.Empty, string.Empty);
        }

        public static bool IsValidNationalPhoneNumber(string nationalNumber)
        {
            if (string.IsNullOrEmpty(nationalNumber))
            {
                return false;
            }

            // "+86 " is cut off before the China check because PhoneNumberRegexCN has no prefix,
            // while the whole "+84 ..." string goes to the Vietnam pattern, which accepts that
            // prefix itself.
            if (nationalNumber.StartsWith("+86 "))
            {
                // 验证中国手机号码
                return IsChinaPhoneNumber(nationalNumber.Substring(4));
            }
            else if (nationalNumber.StartsWith("+84 "))
            {
                // 验证越南手机号码
                return IsVietnamPhoneNumber(nationalNumber);
            }
            else if (nationalNumber.StartsWith("+") && Regex.IsMatch(nationalNumber, @"^\+\d+\s"))
            {
                // 验证其他国家手机号码
                var spaceIndex = nationalNumber.IndexOf(' ');
                if (spaceIndex > 0 && spaceIndex < nationalNumber.Length - 1)
                {
                    var phoneNumber = nationalNumber.Substring(spaceIndex + 1);
                    // Other country codes need only 7 to 11 digits after the space, so "+44
                    // 1234567" passes.
                    return Regex.IsMatch(phoneNumber, @"^\d{7,11}$");
                }
            }

            return false;
        }

        public static bool IsNationalPhoneNumber(string nationalNumber)
        {
            if (string.IsNullOrEmpty(nationalNumber))
            {
                return false;
            }

            // The same digit-count rule as for other country codes, applied to a bare number with
            // no prefix.
            return Regex.IsMatch(nationalNumber, @"^\d{7,11}$");
        }

        public static bool IsVietnamPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }

            return Regex.IsMatch(phoneNumber, PhoneNumberRegexVN);
        }

        public static bool IsEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }

            return Regex.IsMatch(email, EmailRegex);
        }

        public static bool IsSixNumber(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }

            return Regex.IsMatch(number, SixNumberRegex);
        }

        public static string EmailToLowerCase(string email)
        {
            var index = email.LastIndexOf('@');
            var lowered = email;
            if (index > 0)
            {
                var atSymbol = email.Substring(index);
                lowered = email.Substring(0, index) + atSymbol.ToLower();
            }

            return lowered;
        }

        public static bool ValidatePassword(string userInput, out string ErrorMessage)
        {
            ErrorMessage = string.Empty;
            // The checks run in the order blank, length, format, and each failure overwrites
            // message, so the last failure is reported: "ab cd" fails the blank check and then the
            // length check, and the length message is returned.
            var (isSuccess, message) = (true, string.Empty);

            // 需要判空与判断字符串长度
            const string lowerAndUpperPattern = "^(?=.*[a-z])(?=.*[A-Z])";
            const string numberPattern = "^(?=.*[0-9])";
            const string specialPattern = @"^(?=.*[!@#$%^&*""'()+,-./:;<=>?[\]^_`{|}~])";
            // Between 8 and 32 characters in total.
            const string lengthPattern = "^(?=.{8,32}$)";
            // Reached only when lengthPattern failed, so in effect it matches 33 or more
            // characters.
            const string maxlengthPattern = "^(?=.{32,})";
            const string patternBlack = @"^(?=.*\s+)";

            const string includeNumberAndLetterPattern = "^(?=.*[a-zA-Z])(?=.*[0-9])";
            // Read once; it chooses both the short-length message and the format rules.
            var isUseComplexPasswordCheck = CoreKit.Config.SdkConfigManager.gameConfig.Distro.AdditionalRules.UseComplexPasswordCheck;

            if (Regex.IsMatch(userInput, patternBlack)) // 包含空格校验
            {
                var localization = Singleton<Localization>.Instance;
                var mess = localization.GetNetLocalization("cloudsave/password_cannot_contain_blank", "密码格式错误，请确保密码中不含空格");
                (isSuccess, message) = (false, mess);
            }

            // 长度不能太长
            void CheckPasswordLength()
            {
                var localization = Singleton<Localization>.Instance;
                if (!Regex.IsMatch(userInput, lengthPattern))
                {
                    // Too-long input gets its own message; too-short input gets the mode's general
                    // rule text.
                    if (Regex.IsMatch(userInput, maxlengthPattern))
                    {
                        var mess = localization.GetNetLocalization("cloudsave/pass_long", "密码长度过长，不能超过32位");
                        (isSuccess, message) = (false, mess);
                    }
                    else if (isUseComplexPasswordCheck)
                    {
                        var mess = localization.GetNetLocalization("account/password_special_invalid", "密码不少于八个字符，必须包含大小写字母，并包含数字或特殊字符");
                        (isSuccess, message) = (false, mess);
                    }
                    else
                    {
                        var mess = localization.GetNetLocalization("account/password_len_invalid", "密码不少于八个字符，必须包含字母和数字");
                        (isSuccess, message) = (false, mess);
                    }
                }
            }

            // 大写字母与特殊功能字符，或者数字至少需要一个
            void CheckPasswordFormatByToggle()
            {
                var localization = Singleton<Localization>.Instance;
                if (isUseComplexPasswordCheck)
                {
                    // Complex mode needs a lowercase and an uppercase letter, and then either a
                    // digit or one of the listed special characters.
                    if (!Regex.IsMatch(userInput, lowerAndUpperPattern))
                    {
                        var mess = localization.GetNetLocalization("account/password_special_invalid", "密码不少于八个字符，必须包含大小写字母，并包含数字或特殊字符");
                        (isSuccess, message) = (false, mess);
                    }
                    else if (!Regex.IsMatch(userInput, numberPattern) && !Regex.IsMatch(userInput, specialPattern))
                    {
                        var mess = localization.GetNetLocalization("account/password_special_invalid", "密码不少于八个字符，必须包含大小写字母，并包含数字或特殊字符");
                        (isSuccess, message) = (false, mess);
                    }
                }
                else
                {
                    // Simple mode needs at least one letter and one digit.
                    if (!Regex.IsMatch(userInput, includeNumberAndLetterPattern))
                    {
                        var mess = localization.GetNetLocalization("account/password_len_invalid", "密码不少于八个字符，必须包含字母和数字");
                        (isSuccess, message) = (false, mess);
                    }
                }
            }

            CheckPasswordLength();
            CheckPasswordFormatByToggle();

            ErrorMessage = message;
            return isSuccess;
        }
    }
}

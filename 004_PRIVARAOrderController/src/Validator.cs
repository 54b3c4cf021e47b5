/*
 * WPF ValidationRule classes for text boxes: integer and decimal ranges, printable ASCII text,
 * file names, print counts that may be "*", and margins that must leave printable paper. Failures
 * carry messages from resources with the offending value or bounds formatted in. Two subclasses
 * run a precheck and then defer to their base: SwitchableDoubleTextBoxRule passes everything while
 * disabled, and PrintCountTextBoxRule accepts "*".
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;

namespace PRIVARA.OrderController
{
    public class LongTextBoxRule : ValidationRule
    {
        /// <summary>
        /// Min and Max are inclusive and default to 0, so a rule with neither set accepts only 0.
        /// </summary>
        public long Min { get; set; }

        public long Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            long intValue;
            // A non-string value becomes null and fails the parse, giving the invalid-value
            // message rather than the range message.
            if (Int64.TryParse(value as string, out intValue) == false)
            {
               return new ValidationResult(false, Resources.Str_Msg_InvalidValue);
            }

            if (intValue < Min || intValue > Max)
            {
                string text = string.Format(Resources.Str_Msg_InvalidRange, Min, Max);
                return new ValidationResult(false, text);
            }
            return new ValidationResult(true, null);
        }
    }

    public class OneByteCharTextBoxRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string;
            // The class space through tilde covers the printable ASCII characters 0x20 to 0x7E; an
            // empty string matches.
            Regex regx = new Regex("^[ -~]*$");

            if (regx.IsMatch(text) == false)
            {
                char prevChar = '\0';

                // Removing the invalid characters and comparing the strings character by character
                // finds the first one removed: "ab\tc" gives "abc", which differs at index 2, so
                // the tab is reported; "ab\t" gives "ab", whose end is reached at index 2, so the
                // tab is again reported.
                string modified = System.Text.RegularExpressions.Regex.Replace(text, @"[^ -~]", "");
                for (int i = 0; i < text.Length; i++)
                {
                    if (i < modified.Length)
                    {
                        if (text[i] != modified[i])
                        {
                            prevChar = text[i];
                            break;
                        }
                    }
                    else
                    {
                        prevChar = text[i];
                        break;
                    }
                }
                string message = string.Format(Resources.Str_Msg_InvalidCharacter, prevChar);
                return new ValidationResult(false, message);
            }

            return new ValidationResult(true, null);
        }
    }

    public class DoubleTextBoxRule : ValidationRule
    {
        public double Min { get; set; }

        public double Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double doubleValue;
            // Only a decimal point and thousands separators in the current culture are allowed,
            // not the cultureInfo passed in, so "1,234.5" in en-US gives 1234.5; a sign, spaces or
            // an exponent fail as an invalid value, which makes negative input fail before the
            // range check.
            if (Double.TryParse(value as string, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, NumberFormatInfo.CurrentInfo,
                out doubleValue) == false)
            {
                return new ValidationResult(false, Resources.Str_Msg_InvalidValue);
            }

            if (doubleValue < Min || doubleValue > Max)
            {
                string text = string.Format(Resources.Str_Msg_InvalidRange, Min, Max);
                return new ValidationResult(false, text);
            }
            return new ValidationResult(true, null);
        }
    }

    public class SwitchableDoubleTextBoxRule : DoubleTextBoxRule
    {
        public bool IsEnabled { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A disabled rule passes every value, even one that does not parse.
            if (IsEnabled == false)
            {
                return ValidationResult.ValidResult;
            }

            return base.Validate(value, cultureInfo);
        }
    }

    public class PrintCountTextBoxRule : LongTextBoxRule
    {
        public bool IsAsterisk { get; set; }

        public PrintCountTextBoxRule()
        {
            IsAsterisk = false;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string;

            // Only an exact "*" is accepted, with no spaces, and only when IsAsterisk is set;
            // anything else goes through the range check.
            if (IsAsterisk && text == "*")
            {
                return new ValidationResult(true, null);
            }

            return base.Validate(value, cultureInfo);
        }
    }

    public class FileNameTextBoxRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string) // == string ではない。ValidateWithoutUpdate 呼び出したとき
            {
                string text = (string)value;
                // Reports the first character that Path.GetInvalidFileNameChars lists; an empty
                // name passes.
                int x = text.IndexOfAny(Path.GetInvalidFileNameChars());
                if (x == -1)
                {
                    return ValidationResult.ValidResult;
                }
                return new ValidationResult(false, string.Format(Resources.Str_Msg_InvalidCharacter, text[x]));
            }
            return new ValidationResult(false, Resources.Str_Msg_InvalidValue);
        }
    }

    public class PrintMarginRule : ValidationRule
    {
        public double PaperWidth { get; set; }

        public double PaperHeight { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value or an unknown paper size (NaN) skips the check and counts as valid.
            if (value == null || double.IsNaN(PaperWidth) || double.IsNaN(PaperHeight))
            {
                return ValidationResult.ValidResult;
            }
            // A non-null value has to be an EditPreset.Thickness64, or the cast throws.
            var margin = (EditPreset.Thickness64)value;
            var w = PaperWidth - (margin.Left + margin.Right);
            var h = PaperHeight - (margin.Top + margin.Bottom);
            
            // Margins must leave a positive area: paper width 210 with left 100 and right 110
            // leaves 0, which fails.
            if (w <= 0 || h <= 0)
            {
                return new ValidationResult(false, Resources.Str_Msg_InvalidValue);
            }

            return ValidationResult.ValidResult;
        }
    }
}

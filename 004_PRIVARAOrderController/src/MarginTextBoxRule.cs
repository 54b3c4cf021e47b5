/*
 * Accepts text only if it parses as a number in the current culture and lies between Min and Max
 * inclusive; otherwise it fails with a localized message.
 */
using System.Windows.Controls;
using System.Globalization;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;

namespace PRIVARA.OrderController {
    public class MarginTextBoxRule : ValidationRule {
        public MarginTextBoxRule() {
        }

        /// <summary>
        /// Both bounds default to 0 when not set in markup, and then only zero passes.
        /// </summary>
        public double Min {
            get;
            set;
        }
        public double Max {
            get;
            set;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            double marginVal;
            // A sign, a decimal point and thousands separators are allowed, but whitespace and
            // exponents are not; null text fails to parse, and the cultureInfo argument is not
            // used.
            if (false == double.TryParse((value as string), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands,
                NumberFormatInfo.CurrentInfo, out marginVal)) {
                return new ValidationResult(false, Resources.Str_Msg_InvalidValue);
            }

            if (marginVal < Min || marginVal > Max) {
                string message = string.Format(Resources.Str_Msg_InvalidRange, Min, Max);
                return new ValidationResult(false, message);
            }
            return new ValidationResult(true, null);
        }
    }
}

/*
 * Lets a boolean control be checked when a bound enum value matches the member name given as the
 * converter parameter. When the control is checked, the converter writes that member back.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// マッチング判断コンバータ
    /// </summary>
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
                return false;

            // とりあえず、文字列化
            string enumFromObject = value.ToString(),
                     enumFromParam = parameter.ToString();

            // The comparison uses text, ignoring case, so the parameter "fast" matches the value
            // Fast.
            return enumFromObject.Equals(enumFromParam, StringComparison.InvariantCultureIgnoreCase);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
                return null;

            // The value must be a boxed bool, or the cast throws.
            bool isChecked = (bool)value;
            string enumFromParam = parameter.ToString();

            // The parameter is parsed into the binding's target type, so a name that is not in
            // that enum throws. An unchecked control yields null rather than a member.
            if (isChecked)
                return Enum.Parse(targetType, enumFromParam);

            return null;
        }
    }
}

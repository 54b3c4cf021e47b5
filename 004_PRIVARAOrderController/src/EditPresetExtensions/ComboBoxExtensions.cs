/*
 * Extension methods that drive WPF combo boxes from outside. Most of them find the binding on the
 * Text property (or on the custom ReadOnlyText property), change the limits or on/off state of its
 * validation rules, and then call UpdateSource so validation runs again with the new settings.
 * Other helpers pick a default or matching item, read the shown text as a number scaled by 1000,
 * and clamp a new value into the range read back from those same rules. When the editable text box
 * can't be found in the template, handler wiring does nothing and text is read from Text instead.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using PRIVARA.OrderController.Judgement;

namespace PRIVARA.OrderController.EditPresetExtensions
{
    static class ComboBoxExtensions
    {
        public static void IsRuleEnabled(this CustomReadonlyComboBox in_comboBox, bool in_isEnabled)
        {
            var binding = System.Windows.Data.BindingOperations.GetBinding(in_comboBox, CustomReadonlyComboBox.ReadOnlyTextProperty);
            if (binding != null)
            {
                // Only SwitchableDoubleTextBoxRule instances are toggled, and other rules in the
                // collection keep their state. ToList is needed because ForEach is a List method.
                binding.ValidationRules
                    .Where(r => r is SwitchableDoubleTextBoxRule)
                    .Cast<SwitchableDoubleTextBoxRule>()
                    .ToList()
                    .ForEach(r => r.IsEnabled = in_isEnabled);

                // Pushing the current value back through the binding runs the validation rules
                // again, so an error shown while the rule was on clears at once when it is turned
                // off, and the reverse.
                System.Windows.Data.BindingOperations.GetBindingExpression(in_comboBox, CustomReadonlyComboBox.ReadOnlyTextProperty).UpdateSource();
            }
        }

        public static void UpdateReadOnlyTextRange(this CustomReadonlyComboBox in_comboBox, double in_min, double in_max)
        {
            var binding = System.Windows.Data.BindingOperations.GetBinding(in_comboBox, CustomReadonlyComboBox.ReadOnlyTextProperty);
            if (binding != null)
            {
                binding.ValidationRules.UpdateInputRange(in_min, in_max);
                System.Windows.Data.BindingOperations.GetBindingExpression(in_comboBox, CustomReadonlyComboBox.ReadOnlyTextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// A Text property carries only one kind of binding, but all three kinds are checked so the
        /// new range reaches the rules whichever kind was used.
        /// </summary>
        public static void UpdateTextInputRange(this ComboBox in_comboBox, double in_min, double in_max)
        {
            var binding = System.Windows.Data.BindingOperations.GetBinding(in_comboBox, ComboBox.TextProperty);
            if (binding != null)
            {
                binding.ValidationRules.UpdateInputRange(in_min, in_max);
                System.Windows.Data.BindingOperations.GetBindingExpression(in_comboBox, ComboBox.TextProperty).UpdateSource();
            }

            var multiBinding = System.Windows.Data.BindingOperations.GetMultiBinding(in_comboBox, ComboBox.TextProperty);
            if (multiBinding != null)
            {
                multiBinding.ValidationRules.UpdateInputRange(in_min, in_max);
                System.Windows.Data.BindingOperations.GetMultiBindingExpression(in_comboBox, ComboBox.TextProperty).UpdateSource();
            }

            var priorityBinding = System.Windows.Data.BindingOperations.GetPriorityBinding(in_comboBox, ComboBox.TextProperty);
            if (priorityBinding != null)
            {
                // Every child binding gets the new range, but only the active expression is
                // pushed, because it alone supplies the current value.
                foreach (System.Windows.Data.Binding bind in priorityBinding.Bindings)
                {
                    bind.ValidationRules.UpdateInputRange(in_min, in_max);
                }

                var expression = System.Windows.Data.BindingOperations.GetPriorityBindingExpression(in_comboBox, ComboBox.TextProperty).ActiveBindingExpression;
                if (expression != null)
                {
                    expression.UpdateSource();
                }
            }
        }

        /// <summary>
        /// Sets the same Min and Max on each DoubleTextBoxRule in the collection and leaves other
        /// rule types alone.
        /// </summary>
        static void UpdateInputRange(this System.Collections.ObjectModel.Collection<System.Windows.Controls.ValidationRule> in_rule, double in_min, double in_max)
        {
            in_rule.Where(r => r is DoubleTextBoxRule)
                .Cast<DoubleTextBoxRule>()
                .ToList()
                .ForEach(r =>
                {
                    r.Min = in_min;
                    r.Max = in_max;
                });

        }

        /// <summary>
        /// Replaces the text when the current value fails validation or is smaller than the new
        /// one. TryParse sets its result to 0 on failure, so current text that can't be parsed
        /// counts as 0 and is replaced by any positive new value.
        /// </summary>
        public static void SetTextIfLarger(this ComboBox in_comboBox, string in_text)
        {
            double value = double.NaN;
            double newValue = double.NaN;
            double.TryParse(in_comboBox.Text, out value);
            double.TryParse(in_text, out newValue);

            var range = in_comboBox.GetTextInputRange();
            if (in_comboBox.TextHasError() || value < newValue)
            {
                // The new value is clamped into the rule range before it is scaled by 1000. With
                // range (10, 300) and new text "420", the clamp gives 300 and ToDisplayPaperSize
                // receives 300000.
                double setVal = Math.Max(range.Item1, Math.Min(range.Item2, newValue)) * 1000.0;
                in_comboBox.Text = App.Current.AppConfig.ToDisplayPaperSize(setVal);
            }
        }

        /// <summary>
        /// Ranges are gathered from the priority, multi and single bindings, in that order, and the
        /// first one found is returned. With no DoubleTextBoxRule anywhere, the whole double range
        /// comes back, so the clamp in SetTextIfLarger leaves the value as it is.
        /// </summary>
        static Tuple<double , double> GetTextInputRange(this ComboBox in_comboBox)
        {
            var result = new System.Collections.Generic.List<Tuple<double , double>>();
            var priorityBinding = System.Windows.Data.BindingOperations.GetPriorityBinding(in_comboBox, ComboBox.TextProperty);
            if (priorityBinding != null)
            {
                foreach (System.Windows.Data.Binding bind in priorityBinding.Bindings)
                {
                    result.AddRange(bind.ValidationRules.GetInputRange());
                }
            }

            var multiBinding = System.Windows.Data.BindingOperations.GetMultiBinding(in_comboBox, ComboBox.TextProperty);
            if (multiBinding != null)
            {
                result.AddRange(multiBinding.ValidationRules.GetInputRange());
            }

            var binding = System.Windows.Data.BindingOperations.GetBinding(in_comboBox, ComboBox.TextProperty);
            if (binding != null)
            {
                result.AddRange(binding.ValidationRules.GetInputRange());
            }

            if (result.Count != 0)
            {
                return result.FirstOrDefault();
            }
            return Tuple.Create(double.MinValue, double.MaxValue);
        }

        static System.Collections.Generic.IEnumerable<Tuple<double, double>> GetInputRange(this System.Collections.ObjectModel.Collection<System.Windows.Controls.ValidationRule> in_rule)
        {
            // Distinct merges rules that share the same Min and Max, because Tuple compares by
            // value.
            return
                in_rule.Where(r => r is DoubleTextBoxRule)
                .Cast<DoubleTextBoxRule>()
                .Select(r => Tuple.Create(r.Min, r.Max))
                .Distinct();
        }

        /// <summary>
        /// Falls back to the first item when a non-editable box has nothing selected, or when an
        /// editable box has empty or invalid text.
        /// </summary>
        public static void Select(this ComboBox in_comboBox)
        {
            if (!in_comboBox.IsEditable && in_comboBox.SelectedIndex == -1
                ||
                in_comboBox.IsEditable && (string.IsNullOrEmpty(in_comboBox.Text) || in_comboBox.TextHasError()))
            {
                in_comboBox.SelectedIndex = 0;
            }
        }

        public static void Select<T>(this ComboBox in_comboBox, T in_value, bool in_unselectedOnly = true)
        {
            // Acts when the box is non-editable and in_unselectedOnly is false, when it is
            // non-editable with nothing selected, or when it is editable with empty or invalid
            // text.
            if (!in_comboBox.IsEditable && !in_unselectedOnly
                ||
                (
                    !in_comboBox.IsEditable && in_comboBox.SelectedIndex == -1 && in_unselectedOnly != false
                    ||
                    in_comboBox.IsEditable && (string.IsNullOrEmpty(in_comboBox.Text) || in_comboBox.TextHasError())
                ))
            {
                // ItemsSource must hold DataRowView rows, and the column named by
                // SelectedValuePath must unbox to T, or the casts throw. The index is taken from
                // the Select overload, so the position of the first matching row becomes
                // SelectedIndex.
                var matched = in_comboBox.ItemsSource
                                            .Cast<System.Data.DataRowView>()
                                            .Select((Row, Index) => new { Row, Index })
                                            .FirstOrDefault(i => ((T)i.Row[in_comboBox.SelectedValuePath]).Equals(in_value));
                if (matched != null)
                {
                    in_comboBox.SelectedIndex = matched.Index;
                }
                else
                {
                    // With no match, the plain Select rule applies. For a non-editable box that
                    // already has a selection, as when in_unselectedOnly is false, this leaves the
                    // selection unchanged.
                    in_comboBox.Select();
                }
            }
        }

        public static void SetTextChangedEventHandler(this ComboBox in_comboBox, TextChangedEventHandler in_hanlder)
        {
            if (in_hanlder != null)
            {
                var textBox = in_comboBox.GetTextBox();
                if (textBox != null)
                {
                    // Removing the handler before adding it keeps repeated calls from attaching it
                    // twice.
                    textBox.TextChanged -= in_hanlder;
                    textBox.TextChanged += in_hanlder;
                    bool isIMEEnabled = (bool)textBox.GetValue(System.Windows.Input.InputMethod.IsInputMethodEnabledProperty);
                    if (isIMEEnabled)
                    {
                        textBox.SetValue(System.Windows.Input.InputMethod.IsInputMethodEnabledProperty, false);
                    }
                }
            }
        }

        public static string GetInnerText(this ComboBox in_comboBox)
        {
            // A non-editable box whose SelectedValue is a string returns that value. Otherwise the
            // inner text box's text is read, falling back to Text when the template part isn't
            // found.
            if (!in_comboBox.IsEditable && in_comboBox.SelectedValue is string && in_comboBox.SelectedValue != null)
            {
                return in_comboBox.SelectedValue as string;
            }

            var textbox = in_comboBox.GetTextBox();
            return textbox == null ? in_comboBox.Text : textbox.Text;
        }

        public static long GetDispValue(this ComboBox in_comboBox)
        {
            string text = in_comboBox.IsEditable ? in_comboBox.Text : in_comboBox.SelectedValue as string;
            double value = double.NaN;
            double.TryParse(text, out value);
            // Text such as "12.3456" becomes 12345.6 and rounds to 12346. Text that doesn't parse,
            // including a null SelectedValue, gives 0.
            return (long)Math.Round(value * 1000.0, MidpointRounding.AwayFromZero);
        }

        static TextBox GetTextBox(this ComboBox in_comboBox)
        {
            // Looks up the editable text box by its template part name and returns null when the
            // template has no such TextBox.
            return in_comboBox.Template.FindName("PART_EditableTextBox", in_comboBox) as TextBox;
        }

        static bool TextHasError(this ComboBox in_comboBox)
        {
            var binding = in_comboBox.GetBindingExpression(ComboBox.TextProperty);
            // A box with no binding expression on Text is treated as having no error.
            return binding != null ? binding.HasError : false;
        }

        public static long PaperLengthValue(this ComboBox in_comboBox)
        {
            // A result of 0 from PaperLenValue is taken as no match. The text is then converted
            // with MmInchConverter, using the configured display unit as the parameter.
            long value = App.Current.AppConfig.PaperLenValue(in_comboBox.Text);
            if (value == 0)
            {
                var converter = new MmInchConverter();
                value = (long)converter.ConvertBack(in_comboBox.Text, typeof(long), App.Current.AppConfig.DisplayUnit, System.Globalization.CultureInfo.CurrentCulture);
            }
            return value;
        }
    }
}

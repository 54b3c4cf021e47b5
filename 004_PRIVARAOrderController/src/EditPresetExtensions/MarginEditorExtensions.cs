/*
 * Passes the paper width and height to each PrintMarginRule on the MarginEditor's Value binding,
 * then calls UpdateSource so the margin is checked again against the new paper size. When there is
 * no binding, nothing happens.
 */
using System.Linq;
using System.Windows.Controls;

namespace PRIVARA.OrderController.EditPresetExtensions
{
    static class MarginEditorExtensions
    {
        public static void ValidatePrintMargin(this MarginEditor in_obj, double in_mmWidth, double in_mmHeight)
        {
            var binding = System.Windows.Data.BindingOperations.GetBinding(in_obj, MarginEditor.ValueProperty);
            if (binding != null)
            {
                binding.ValidationRules
                    .Where(r => r is PrintMarginRule)
                    .Cast<PrintMarginRule>()
                    .ToList()
                    .ForEach(r =>
                    {
                        r.PaperWidth = in_mmWidth;
                        r.PaperHeight = in_mmHeight;
                    });

                System.Windows.Data.BindingOperations.GetBindingExpression(in_obj, MarginEditor.ValueProperty).UpdateSource();
            }
        }
    }
}

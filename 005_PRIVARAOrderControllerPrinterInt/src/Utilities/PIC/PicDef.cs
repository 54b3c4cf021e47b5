/*
 * Fixed ratio of a 0.1 mm step to the configured MM_UNIT setting.
 */
namespace PRIVARA.OrderController.PrinterInterface.Utilities.PIC
{
    internal class PicDef
    {
        private const decimal MM_UNIT = 0.1m;

        /// <summary>
        /// With the setting at 0.01 this is 10; a zero setting throws.
        /// </summary>
        public static readonly decimal RATIO = MM_UNIT / Properties.Settings.Default.MM_UNIT;
    }
}

/*
 * Pairs a display name with a margin value, for the preset list in MarginEditor.
 */
namespace PRIVARA.OrderController {
    public class MarginPreset {
        public string PresetName {
            get;
            set;
        }
        public EditPreset.Thickness64 Value {
            get;
            set;
        }
    }
}

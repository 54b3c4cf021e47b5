using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PRIVARA.OrderController.Judgement.Controls
{
    /// <summary>
    /// Interaction logic for JudgementCorrectionCtrl.xaml
    /// </summary>
    public partial class JudgementCorrectionCtrl : UserControl
    {
        #region constructor
        public JudgementCorrectionCtrl()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Mouse RightButton Down event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Status of the MouseButton event.</param>
        /// <remarks>
        /// Mouse RightButton Evend handler to disable the context menu
        /// appear as a evnet of the Mouse right button is pressed.
        /// </remarks>
        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from bubbling to handlers on ancestor elements,
            // which the remarks rely on to keep the context menu away.
            e.Handled = true;
        }
    }
}

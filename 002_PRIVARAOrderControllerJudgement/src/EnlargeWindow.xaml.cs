/*
 * Shows an image, rotated by the Rotate value, in a dialog that binds to its own properties.
 * Releasing any mouse button or key closes it with DialogResult false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// EnlargeWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class EnlargeWindow : Window
    {
        public EnlargeWindow()
        {
            InitializeComponent();
            // The window is its own binding source for Image and Rotate.
            this.DataContext = this;
        }

        #region public property
        public ImageSource Image { get; set; }
        public int Rotate { get; set; }
        #endregion

        private void OnMouseUp(object in_sender, MouseButtonEventArgs in_e)
        {
            // Setting DialogResult closes the window; this is only valid when the window was
            // opened with ShowDialog.
            this.DialogResult = false;
        }

        private void OnKeyUp(object in_sender, KeyEventArgs in_e)
        {
            this.DialogResult = false;
        }
    }
}

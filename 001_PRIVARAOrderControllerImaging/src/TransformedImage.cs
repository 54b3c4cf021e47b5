using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// Draws an image the way its TransformData places it on the paper.
    /// </summary>
    public static class TransformedImage
    {
        /// <summary>
        /// The image, centred on the origin, is turned by in_rotate (a multiple of 90), placed by
        /// in_transform on a paper of in_width x in_height pixels at in_dpi, and given in WPF
        /// units (96 per inch), the paper's top-left corner at 0,0.
        /// </summary>
        public static DrawingGroup RenderDrawing(BitmapSource in_image, int in_rotate, double in_width, double in_height, Matrix in_transform, double in_dpi)
        {
            var matrix = Matrix.Identity;
            matrix.Translate(-in_image.Width / 2, -in_image.Height / 2);
            matrix.Rotate(in_rotate);
            matrix.Append(in_transform);
            matrix.Translate(in_width / 2, in_height / 2);
            matrix.Scale(96 / in_dpi, 96 / in_dpi);

            var group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);
            group.Children.Add(new ImageDrawing(in_image, new Rect(0, 0, in_image.Width, in_image.Height)));
            group.Transform = new MatrixTransform(matrix);
            return group;
        }
    }
}

/*
 * Builds a print sheet from a photo as a WPF Drawing plus a rendering size and an output DPI.
 * FromBitmapSource creates the starting instance, clipped to the sheet's logical area. Each step
 * then wraps Current in a new DrawingGroup and returns the same instance, so the steps chain.
 * Rotate, Arrange and ResizeFitin also replace RenderingSize, and later steps position their
 * content from the resulting LogicalRenderingSize, so call order decides where overlays and marks
 * land. ToBitmapSource rasterizes the final drawing at Dpi.
 */
using FluentBitmap;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 写真原稿を適切に構成し、塗り足ししてPDFの原稿を生成するクラスです。
    /// このクラスは予め塗り足しサイズのみが指定された状態で渡されてくる前提となっています。
    /// このクラスの結果から写真原稿のPDFを生成することできます。
    /// </summary>
    public class ComposableImage
    {
        /// <summary>
        /// 生成された原稿のイメージ
        /// </summary>
        public Drawing Current { get; set; }
        /// <summary>
        /// 表示用のサイズ
        /// </summary>
        public Size RenderingSize { get; set; }
        /// <summary>
        /// Wpfの基準解像度に対応する表示用サイズ
        /// </summary>
        public Size LogicalRenderingSize
        {
            // Converts the sheet size to WPF units at 96 per inch. For example, a side that ToInch
            // turns into 2 inches gives 192. All overlay, rotation and clip coordinates use this
            // size.
            get
            {
                return new Size(UnitConversion.ToInch(RenderingSize.Width) * 96, UnitConversion.ToInch(RenderingSize.Height) * 96);
            }
        }

        /// <summary>
        /// 原稿の出力ピクセルサイズ
        /// </summary>
        public Size ActualPixelSize
        {
            // Gives the sheet in output pixels as inches times Dpi, rounded to whole pixels. For
            // example, 2 inches at 300 dpi gives 600, and 2.005 inches gives 601.5, which rounds
            // to 602.
            get
            {
                return new Size(Math.Round(UnitConversion.ToInch(RenderingSize.Width) * Dpi), Math.Round(UnitConversion.ToInch(RenderingSize.Height) * Dpi));
            }
        }

        /// <summary>
        /// 原稿の出力解像度
        /// </summary>
        public double Dpi { get; private set; }

        /// <summary>
        /// Stores the arguments without checking them. Current is expected to fill RenderingSize
        /// once it is expressed in 96-per-inch units, because every later step positions content
        /// from that size.
        /// </summary>
        public ComposableImage(Drawing current, Size renderingSize, double dpi)
        {
            Current = current;
            RenderingSize = renderingSize;
            Dpi = dpi;
        }

        /// <summary>
        /// 表面ロゴを印刷領域の右下に印刷します。
        /// </summary>
        /// <param name="FrontPrint">印刷するロゴ</param>
        /// <returns></returns>
        public ComposableImage DrawFrontPrint(FormattedText FrontPrint)
        {
            // Distance from the sheet's right and bottom edges to the text, converted through
            // UnitConversion.ToInch like the sizes.
            double indentSize = 5000;

            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);

            // The existing drawing is added first so the text is drawn over it. With null text the
            // result is still a new group holding only the old drawing.
            group.Children.Add(Current);
            if (FrontPrint != null)
            {
                double width = FrontPrint.Width * Dpi / 96;
                double height = FrontPrint.Height*Dpi/96;
                DrawingGroup printgroup = new DrawingGroup();
                using (DrawingContext printContext = printgroup.Open())
                {
                    // Fills the glyph outline, shifted half a unit right and down, in black, and
                    // then draws the text itself at the origin on top of it.
                    printContext.DrawGeometry(Brushes.Black, null, FrontPrint.BuildGeometry(new Point(0.5, 0.5)));

                    printContext.DrawText(FrontPrint, new Point(0,0));
                }

                double indent = UnitConversion.ToInch(indentSize) * 96;

                // FormattedText sizes are already in 96-per-inch units, so subtracting the text
                // size plus the indent from the logical sheet size puts the text's bottom-right
                // corner exactly at the indent inside the sheet's bottom-right corner.
                printgroup.Transform = new TranslateTransform(LogicalRenderingSize.Width - (FrontPrint.Width + indent), LogicalRenderingSize.Height - (FrontPrint.Height + indent));

                group.Children.Add(printgroup);
            }

            Current = group;
            
            return this;

        }

        /// <summary>
        /// 表面ロゴを右下に印刷します。
        /// </summary>
        /// <param name="FrontPrint">印刷するロゴ</param>
        /// <param name="rightMargin">右マージン</param>
        /// <param name="bottomMargin">下マージン</param>
        /// <returns></returns>
        public ComposableImage DrawFrontPrint(FormattedText FrontPrint,double rightMargin,double bottomMargin)
        {
            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);

            group.Children.Add(Current);
            if (FrontPrint != null)
            {
                double width = FrontPrint.Width * Dpi / 96;
                double height = FrontPrint.Height * Dpi / 96;
                DrawingGroup printgroup = new DrawingGroup();
                using (DrawingContext printContext = printgroup.Open())
                {
                    printContext.DrawGeometry(Brushes.Black, null, FrontPrint.BuildGeometry(new Point(0.5, 0.5)));

                    printContext.DrawText(FrontPrint, new Point(0, 0));
                }

                
                // Same placement as the overload above, except the right and bottom offsets are
                // converted separately, so the two can differ.
                double rightMarginPoint = UnitConversion.ToInch(rightMargin) * 96;
                double bottomMarginPoint = UnitConversion.ToInch(bottomMargin) * 96;

                printgroup.Transform = new TranslateTransform(LogicalRenderingSize.Width - (FrontPrint.Width + rightMarginPoint), LogicalRenderingSize.Height - (FrontPrint.Height + bottomMarginPoint));

                group.Children.Add(printgroup);

            }

            Current = group;

            return this;
        }

        /// <summary>
        /// 指定した角度で回転させます。
        /// 90度の倍数のみ対応しています。それ以外の角度が指定された場合、回転を行いません。
        /// </summary>
        /// <param name="angle">回転角度</param>
        /// <returns></returns>
        public ComposableImage Rotate(int angle)
        {
            // Zero and any angle that is not a multiple of 90 return the instance unchanged.
            // Negative multiples pass this check, and -90 % 180 is -90, so -90 and 270 both swap
            // the sides.
            if (angle == 0 || angle % 90 != 0) return this;

            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);

            // 90° or 270°の場合は縦と横の座標を入れ替える
            var newRenderingSize = (angle % 180 != 0) ? new Size(RenderingSize.Height, RenderingSize.Width) : RenderingSize;
            // The swapped local size describes the rotated box, while LogicalRenderingSize still
            // reports the old one because RenderingSize is only replaced after drawing. The next
            // lines need both values.
            var logicalRenderingSize = (angle % 180 != 0) ? new Size(LogicalRenderingSize.Height, LogicalRenderingSize.Width) : LogicalRenderingSize;

            using (DrawingContext context = group.Open())
            {
                // The pushed transforms act on the drawing in reverse order: the drawing is
                // centred on the origin using the old size, rotated, and then moved to the centre
                // of the new box. For example, a 200x100 drawing turned 90 degrees is shifted by
                // (-100,-50), rotated, and shifted by (50,100), which fills 0..100 by 0..200.
                context.PushTransform(new TranslateTransform(logicalRenderingSize.Width / 2, logicalRenderingSize.Height / 2));
                context.PushTransform(new RotateTransform(angle));
                context.PushTransform(new TranslateTransform(-LogicalRenderingSize.Width / 2, -LogicalRenderingSize.Height / 2));
                context.DrawDrawing(Current);
            }

            Current = group;

            // Updated after the drawing is built. Doing it earlier would make the old-size
            // centring step above read the swapped size.
            RenderingSize = newRenderingSize;

            return this;
        }


        /// <summary>
        /// 原稿を指定した用紙サイズの上に配置します。用紙全体を背景で塗りつぶし、原稿は指定したマージンだけ左上からずらして描画されます。
        /// </summary>
        /// <param name="destinationSize">配置する用紙サイズ</param>
        /// <param name="arrangeMargin">配置する原稿の左上を基準にどれだけ離すか</param>
        /// <param name="backgroundBrush">背景</param>
        /// <returns></returns>
        public ComposableImage Arrange(Size destinationSize, Point arrangeMargin, Brush backgroundBrush)
        {
            // The margin and destination size are converted to 96-per-inch units like the sheet,
            // so the new RenderingSize and the drawing stay consistent.
            Point actualArrangeMargin = new Point(UnitConversion.ToInch(arrangeMargin.X) * 96, UnitConversion.ToInch(arrangeMargin.Y) * 96);
            var area = new Rect(0, 0, UnitConversion.ToInch(destinationSize.Width) * 96, UnitConversion.ToInch(destinationSize.Height) * 96);
            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);
            using (DrawingContext context = group.Open())
            {
                // 背景を塗りつぶし
                context.DrawRectangle(backgroundBrush, null, area);

                context.PushTransform(new TranslateTransform(actualArrangeMargin.X, actualArrangeMargin.Y));

                context.DrawDrawing(Current);
                context.Pop();

            }
            Current = group;
            // From here on the destination is the sheet, so later overlays, marks and bitmap sizes
            // refer to the full sheet and not to the photo.
            RenderingSize = destinationSize;

            return this;
        }

        /// <summary>
        /// 原稿にレタリングを印刷します。
        /// </summary>
        /// <param name="firstLine">レタリング1行目</param>
        /// <param name="secondLine">レタリング2行目</param>
        /// <returns></returns>
        public ComposableImage DrawLettering(FormattedText firstLine, FormattedText secondLine)
        {
            // Gap between the sheet's top edge and the first line, and between the bottom edge and
            // the second line.
            double paddingSize = 1000; // x0.01mm

            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);

            group.Children.Add(Current);
            if (firstLine != null)
            {
                double width = firstLine.Width * Dpi / 96;
                double height = firstLine.Height * Dpi / 96;
                DrawingGroup printgroup = new DrawingGroup();
                using (DrawingContext printContext = printgroup.Open())
                {
                    printContext.DrawGeometry(Brushes.Black, null, firstLine.BuildGeometry(new Point(0.5, 0.5)));

                    printContext.DrawText(firstLine, new Point(0, 0));
                }

                double firstTop = UnitConversion.ToInch(paddingSize) * 96;

                // Centres the first line horizontally: (sheet width - text width) / 2. Its top
                // edge sits the padding below the sheet's top.
                printgroup.Transform = new TranslateTransform((LogicalRenderingSize.Width - firstLine.Width) / 2, firstTop);

                group.Children.Add(printgroup);

            }
            if (secondLine != null)
            {
                double width = secondLine.Width * Dpi / 96;
                double height = secondLine.Height * Dpi / 96;
                DrawingGroup printgroup = new DrawingGroup();
                using (DrawingContext printContext = printgroup.Open())
                {
                    printContext.DrawGeometry(Brushes.Black, null, secondLine.BuildGeometry(new Point(0.5, 0.5)));

                    printContext.DrawText(secondLine, new Point(0, 0));
                }

                double secondTop = UnitConversion.ToInch(paddingSize) * 96;

                // Centres the second line horizontally and puts its bottom edge the padding above
                // the sheet's bottom. Either line may be null, and then only the other one is
                // drawn.
                printgroup.Transform = new TranslateTransform((LogicalRenderingSize.Width - secondLine.Width) / 2, LogicalRenderingSize.Height - (secondLine.Height + secondTop));

                group.Children.Add(printgroup);

            }

            Current = group;

            return this;

        }

        /// <summary>
        /// 原稿にトリムマークを描画します。
        /// </summary>
        /// <param name="markLength">マークの長さ</param>
        /// <param name="margin">マーク描画位置の原稿からのマージン</param>
        /// <param name="pen">マークに使うペン</param>
        /// <returns></returns>
        public ComposableImage DrawTrimMark(double markLength, double margin, Pen pen)
        {
            // A null pen returns the instance without wrapping Current, so the drawing stays
            // untouched.
            if (pen != null)
            {


                DrawingGroup group = new DrawingGroup();
                RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);


                double markLengthPoint = UnitConversion.ToInch(markLength) * 96;
                double marginPoint = UnitConversion.ToInch(margin) * 96;


                // The four sheet corners: Left is (0,0), Top is (width,0), Bottom is (0,height)
                // and TopRight is (width,height).
                Point Left = new Point(0, 0);
                Point Top = new Point(LogicalRenderingSize.Width, 0);
                Point Bottom = new Point(0, LogicalRenderingSize.Height);
                Point TopRight = new Point(LogicalRenderingSize.Width, LogicalRenderingSize.Height);


                Vector lengthX = new Vector(markLengthPoint, 0);
                Vector lengthY = new Vector(0, markLengthPoint);
                Vector marginX = new Vector(marginPoint, 0);
                Vector marginY = new Vector(0, marginPoint);

                // Each corner gets a horizontal and a vertical segment, each starting the margin
                // away from the corner and running outward by the mark length. All marks therefore
                // lie outside the 0..width by 0..height area, and RenderingSize is not changed
                // here. A later Arrange that shifts the drawing by a positive margin is what
                // brings them inside the rendered bitmap.
                using (DrawingContext context = group.Open())
                {
                    context.DrawDrawing(Current);

                    context.DrawLine(pen, Left - marginX, Left - marginX - lengthX);
                    context.DrawLine(pen, Left - marginY, Left - marginY - lengthY);

                    context.DrawLine(pen, Top + marginX, Top + marginX + lengthX);
                    context.DrawLine(pen, Top - marginY, Top - marginY - lengthY);

                    context.DrawLine(pen, Bottom - marginX, Bottom - marginX - lengthX);
                    context.DrawLine(pen, Bottom + marginY, Bottom + marginY + lengthY);

                    context.DrawLine(pen, TopRight + marginX, TopRight + marginX + lengthX);
                    context.DrawLine(pen, TopRight + marginY, TopRight + marginY + lengthY);
                }
                Current = group;
            }
            return this;
        }


        /// <summary>
        /// 指定された寸法内に収まるように画像を縮小します。
        /// </summary>
        /// <param name="maxWidth">画像の最大幅</param>
        /// <param name="maxHeight">画像の最大高</param>
        /// <returns></returns>
        public ComposableImage ResizeFitin(int maxWidth, int maxHeight)
        {
            // The two ratios compare the pixel limits with the current pixel size, and the smaller
            // one is applied to both axes. For example, 6000x4000 px with limits 3000x3000 gives
            // 0.5 and 0.75, so 0.5 is used and the result is 3000x2000. A ratio above 1 scales the
            // drawing up by the same rule.
            double widthRatio = maxWidth / ActualPixelSize.Width;
            double heightRatio = maxHeight / ActualPixelSize.Height;

            double ratio = Math.Min(widthRatio, heightRatio);

            // 出力結果サイズの更新
            Size renderSize = new Size(RenderingSize.Width * ratio, RenderingSize.Height * ratio);

            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);
            using (DrawingContext context = group.Open())
            {
                // Scales around the origin, matching how RenderingSize is scaled above, so the
                // drawing keeps filling the logical area from (0,0).
                context.PushTransform(new ScaleTransform(ratio, ratio));
                context.DrawDrawing(Current);
                context.Pop();
            }

            Current = group;

            RenderingSize = renderSize;

            return this;
        }

        /// <summary>
        /// このオブジェクトをBitmapSourceのインスタンスに変換します。解像度情報はDPIによって転送されます。
        /// </summary>
        /// <returns>変換された新しいインスタンス</returns>
        public BitmapSource ToBitmapSource()
        {
            DrawingVisual visual = new DrawingVisual();



            using (DrawingContext context = visual.RenderOpen())
            {
                // Draws Current at its own coordinates. Anything at negative coordinates or beyond
                // the logical size falls outside the bitmap.
                context.DrawDrawing(Current);
            }

            // Because the bitmap is created at Dpi rather than 96, one logical unit covers Dpi/96
            // pixels, so the logical sheet fills exactly ActualPixelSize. For example, 192 units
            // at 300 dpi gives 600 pixels. The size is already rounded, so the casts do not cut
            // anything off.
            var targetBitmap = new RenderTargetBitmap((int)ActualPixelSize.Width, (int)ActualPixelSize.Height, Dpi, Dpi, PixelFormats.Pbgra32);
            targetBitmap.Render(visual);

            return targetBitmap;
        }

        /// <summary>
        /// 原稿を指定されたピクセル数以下に縮小して返します。
        /// </summary>
        /// <param name="maxPixel"></param>
        /// <returns></returns>
        public BitmapSource ToBitmapSource(int maxPixel)
        {
            double scaleX = 1d;
            double scaleY = 1d;

            double sizeX = ActualPixelSize.Width;
            // Pixel size of the sheet at Dpi; when either side exceeds maxPixel both sides are
            // shrunk by the same ratio, so the aspect ratio is kept.
            double sizeY = ActualPixelSize.Height;
            // Records whether either side was clamped. If neither was, no transform is pushed and
            // the bitmap matches ActualPixelSize.
            bool resized = false;
            if (sizeX > maxPixel)
            {
                sizeX = maxPixel;
                resized = true;
            }
            if (sizeY > maxPixel)
            {
                sizeY = maxPixel;
                resized = true;
            }
            // With no clamping both quotients are 1. Otherwise the smaller quotient is used for
            // both axes, so a side that was within the limit is still shrunk with the other.
            scaleX = Math.Min(sizeX / ActualPixelSize.Width, sizeY / ActualPixelSize.Height);
            scaleY = scaleX;
            if (resized)
            {
                // Rounded, not truncated: 19996 * (3000 / 19996) is 2999.9999999999995.
                sizeX = Math.Round(ActualPixelSize.Width * scaleX);
                sizeY = Math.Round(ActualPixelSize.Height * scaleY);
            }

            DrawingVisual visual = new DrawingVisual();


            using (DrawingContext context = visual.RenderOpen())
            {
                if (resized)
                {
                    // Scale factors come from the smaller of the two clamp ratios, e.g. 6000x3000 px
                    // with maxPixel 4000 gives 0.667 on both axes, so the drawing is shrunk evenly
                    // into the smaller bitmap.
                    context.PushTransform(new ScaleTransform(scaleX, scaleY, 0, 0));
                }
                context.DrawDrawing(Current);
            }

            // The casts truncate, so a fractional unscaled size loses its remainder; the bitmap
            // still carries Dpi even when the pixel count was reduced.
            var targetBitmap = new RenderTargetBitmap((int)sizeX, (int)sizeY, Dpi, Dpi, PixelFormats.Pbgra32);
            targetBitmap.Render(visual);

            return targetBitmap;



        }

        /// <summary>
        /// 指定されたBitmapSource原稿から新しいインスタンスを作成します。
        /// </summary>
        /// <param name="source">元画像の BitmapSource</param>
        /// <param name="rotate">元画像を指定された角度で回転させます。          90,180,270度のみ対応。</param>
        /// <param name="renderingSize">表示用サイズ</param>
        /// <param name="transform">切り抜き等のトランスフォーム情報</param>
        /// <param name="dpi">原稿の解像度</param>
        /// <returns></returns>
        public static ComposableImage FromBitmapSource(BitmapSource source, int rotate, Size renderingSize, TransformData transform, double dpi)
        {
            Size actualPixelSize = new Size(Math.Round(UnitConversion.ToInch(renderingSize.Width) * dpi), Math.Round(UnitConversion.ToInch(renderingSize.Height) * dpi));   // 滲みで他のピクセルに混ざる可能性を防ぐ為、整数値となるように調整

            // The pixel size is whole because of the rounding above, and it is passed to
            // TransformedImage.RenderDrawing together with the source, rotation, transform values
            // and dpi. This instance only wraps the result.
            DrawingGroup renderGroup = TransformedImage.RenderDrawing(source, rotate, actualPixelSize.Width, actualPixelSize.Height, transform.Value, dpi);


            // The clip uses the 96-per-inch size, so whatever the rendered group places outside
            // the sheet is cut off. Later steps can then rely on Current not extending past
            // LogicalRenderingSize.
            var logicalRenderingSize = new Size(UnitConversion.ToInch(renderingSize.Width) * 96, UnitConversion.ToInch(renderingSize.Height) * 96);
            var group = new DrawingGroup()
            {
                Children =
                {
                    renderGroup
                },
                ClipGeometry = new RectangleGeometry(new Rect(0, 0, logicalRenderingSize.Width, logicalRenderingSize.Height))
            };

            // The returned instance keeps the sheet size and dpi as given, and all further steps
            // start from them.
            return new ComposableImage(group, renderingSize, dpi);
        }
    }
}

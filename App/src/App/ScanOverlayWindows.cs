using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace App
{
    /// <summary>
    /// The click-through layer MainWindow6 lays over the scanned region: the rendered frame, the
    /// colour samples of the three slots, the markers and the card rectangles.
    /// </summary>
    public sealed class ScanOverlayWindow : Window
    {
        private static readonly Brush[] SlotBrushes = { Brushes.Magenta, Brushes.Cyan, Brushes.Orange };
        private readonly Image image = new Image { Stretch = Stretch.Fill };
        private readonly Canvas marks = new Canvas();
        private readonly Border frame = new Border { BorderThickness = new Thickness(2) };
        private Point[][] samples = { Array.Empty<Point>(), Array.Empty<Point>(), Array.Empty<Point>() };
        private Point[] circles = Array.Empty<Point>();
        private double circleRadius;
        private Rect[] rectangles = Array.Empty<Rect>();

        public ScanOverlayWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            IsHitTestVisible = false;
            Grid root = new Grid();
            root.Children.Add(image);
            root.Children.Add(marks);
            root.Children.Add(frame);
            Content = root;
            WindowHelper.SetClickThrough(this, true);
            // Kept out of screen captures, so a scan by screen copy never reads the overlay.
            SourceInitialized += (sender, e) => SetWindowDisplayAffinity(new WindowInteropHelper(this).Handle, 0x11);
        }

        public void EnsureVisible()
        {
            if (!IsVisible)
            {
                Show();
            }
        }

        public void Place(Rect bounds)
        {
            Left = bounds.X;
            Top = bounds.Y;
            Width = Math.Max(1, bounds.Width);
            Height = Math.Max(1, bounds.Height);
        }

        /// <summary>Shows or hides the rendered frame and the marks.</summary>
        public void SetOverlay(bool showImage, bool showMarks)
        {
            image.Visibility = showImage ? Visibility.Visible : Visibility.Hidden;
            marks.Visibility = showMarks ? Visibility.Visible : Visibility.Hidden;
        }

        public void SetOverlay(ImageSource source)
        {
            image.Source = source;
        }

        public void SetOverlay(Point[] first, Point[] second, Point[] third)
        {
            samples = new[] { first, second, third };
        }

        public void SetOverlay(Point[] centers, double radius)
        {
            circles = centers;
            circleRadius = radius;
        }

        public void SetOverlay(Rect[] rects)
        {
            rectangles = rects;
        }

        public void SetHighlight(bool on)
        {
            frame.BorderBrush = on ? Brushes.LimeGreen : null;
        }

        public void Redraw()
        {
            marks.Children.Clear();
            for (int slot = 0; slot < samples.Length; slot++)
            {
                foreach (Point point in samples[slot])
                {
                    Add(new Rectangle { Width = 2, Height = 2, Fill = SlotBrushes[slot] }, point.X - 1, point.Y - 1);
                }
            }
            double radius = Math.Max(2, circleRadius);
            foreach (Point center in circles)
            {
                Add(new Ellipse { Width = radius * 2, Height = radius * 2, Stroke = Brushes.Yellow, StrokeThickness = 2 }, center.X - radius, center.Y - radius);
            }
            foreach (Rect rect in rectangles)
            {
                Add(new Rectangle { Width = rect.Width, Height = rect.Height, Stroke = Brushes.Red, StrokeThickness = 2 }, rect.X, rect.Y);
            }
        }

        private void Add(UIElement element, double x, double y)
        {
            Canvas.SetLeft(element, x);
            Canvas.SetTop(element, y);
            marks.Children.Add(element);
        }

        [DllImport("user32.dll")]
        private static extern bool SetWindowDisplayAffinity(nint window, uint affinity);
    }

    /// <summary>
    /// A screen-wide, nearly transparent layer for picking a colour off the screen: it follows the
    /// cursor with a swatch of the colour under it, a click picks, Escape or a right click cancels.
    /// </summary>
    public sealed class ColorPickerOverlay : Window
    {
        private readonly Canvas canvas = new Canvas();
        private readonly Border swatch = new Border { Width = 96, Height = 40, BorderBrush = Brushes.White, BorderThickness = new Thickness(1) };
        private readonly TextBlock label = new TextBlock { Foreground = Brushes.White, Margin = new Thickness(4), FontSize = 11 };

        public event Action<int, int> Picked;

        public event Action Cancelled;

        public ColorPickerOverlay()
        {
            CoverScreen(this);
            Cursor = Cursors.Cross;
            swatch.Child = label;
            canvas.Children.Add(swatch);
            Content = canvas;
            MouseLeftButtonDown += (sender, e) =>
            {
                Point screen = PointToScreen(e.GetPosition(this));
                Picked?.Invoke((int)Math.Round(screen.X), (int)Math.Round(screen.Y));
            };
            MouseRightButtonDown += (sender, e) => Cancelled?.Invoke();
            KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Cancelled?.Invoke();
                }
            };
        }

        /// <summary>Shows the colour at screen pixel (x, y) beside the cursor.</summary>
        public void UpdatePreview(Color color, int x, int y)
        {
            swatch.Background = new SolidColorBrush(color);
            label.Text = $"{color.R:X2}{color.G:X2}{color.B:X2}\n{x}, {y}";
            label.Foreground = color.R * 0.3 + color.G * 0.59 + color.B * 0.11 > 140 ? Brushes.Black : Brushes.White;
            Point local = PointFromScreen(new Point(x, y));
            Canvas.SetLeft(swatch, local.X + 16);
            Canvas.SetTop(swatch, local.Y + 16);
        }

        internal static void CoverScreen(Window window)
        {
            window.WindowStyle = WindowStyle.None;
            window.AllowsTransparency = true;
            // Almost transparent, so the layer still receives the mouse.
            window.Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            window.Topmost = true;
            window.ShowInTaskbar = false;
            window.Left = SystemParameters.VirtualScreenLeft;
            window.Top = SystemParameters.VirtualScreenTop;
            window.Width = SystemParameters.VirtualScreenWidth;
            window.Height = SystemParameters.VirtualScreenHeight;
        }
    }

    /// <summary>
    /// A screen-wide layer on which a drag selects a region; it reports the region in screen
    /// pixels and closes. Escape or a right click closes it without a selection.
    /// </summary>
    public sealed class RegionSelectWindow : Window
    {
        private readonly Canvas canvas = new Canvas();
        private readonly Rectangle band = new Rectangle { Stroke = Brushes.LimeGreen, StrokeThickness = 2, Fill = new SolidColorBrush(Color.FromArgb(40, 0, 255, 0)), Visibility = Visibility.Collapsed };
        private Point start;
        private bool dragging;

        public event Action<Int32Rect> Selected;

        public RegionSelectWindow()
        {
            ColorPickerOverlay.CoverScreen(this);
            Cursor = Cursors.Cross;
            canvas.Children.Add(band);
            Content = canvas;
            MouseLeftButtonDown += (sender, e) =>
            {
                start = e.GetPosition(canvas);
                dragging = true;
                CaptureMouse();
                UpdateBand(start);
                band.Visibility = Visibility.Visible;
            };
            MouseMove += (sender, e) =>
            {
                if (dragging)
                {
                    UpdateBand(e.GetPosition(canvas));
                }
            };
            MouseLeftButtonUp += (sender, e) =>
            {
                if (!dragging)
                {
                    return;
                }
                dragging = false;
                ReleaseMouseCapture();
                Point first = PointToScreen(start);
                Point second = PointToScreen(e.GetPosition(canvas));
                int x = (int)Math.Round(Math.Min(first.X, second.X));
                int y = (int)Math.Round(Math.Min(first.Y, second.Y));
                int width = (int)Math.Round(Math.Abs(second.X - first.X));
                int height = (int)Math.Round(Math.Abs(second.Y - first.Y));
                Close();
                if (width > 2 && height > 2)
                {
                    Selected?.Invoke(new Int32Rect(x, y, width, height));
                }
            };
            MouseRightButtonDown += (sender, e) => Close();
            KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            };
        }

        private void UpdateBand(Point current)
        {
            Canvas.SetLeft(band, Math.Min(start.X, current.X));
            Canvas.SetTop(band, Math.Min(start.Y, current.Y));
            band.Width = Math.Abs(current.X - start.X);
            band.Height = Math.Abs(current.Y - start.Y);
        }
    }

    /// <summary>
    /// A canvas whose content is scaled by a zoom factor.
    /// </summary>
    public sealed class ZoomCanvas : Canvas
    {
        private readonly ScaleTransform scale = new ScaleTransform(1, 1);

        public ZoomCanvas()
        {
            LayoutTransform = scale;
        }

        public void SetZoom(double x, double y)
        {
            scale.ScaleX = x;
            scale.ScaleY = y;
        }

        public void Redraw(double zoom)
        {
            InvalidateVisual();
        }
    }
}

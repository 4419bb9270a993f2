using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace App
{
    public sealed partial class MainWindow8
    {
        private static Color ToColor(Vortice.Mathematics.Color4 color) => Color.FromArgb(
            (byte)Math.Clamp(color.A * 255f, 0f, 255f), (byte)Math.Clamp(color.R * 255f, 0f, 255f),
            (byte)Math.Clamp(color.G * 255f, 0f, 255f), (byte)Math.Clamp(color.B * 255f, 0f, 255f));

        private static void DrawBars(DrawingContext context, TintedRect[] bars, int count)
        {
            for (int i = 0; i < count && i < bars.Length; i++)
            {
                TintedRect bar = bars[i];
                if (bar != null && bar.Width() > 0f && bar.Height() > 0f)
                {
                    context.DrawRectangle(new SolidColorBrush(ToColor(bar.Color())), null, new Rect(bar.X(), bar.Y(), bar.Width(), bar.Height()));
                }
            }
        }

        private static void DrawLabels(DrawingContext context, TextLabel[] labels, int count, string font, double pixelsPerDip)
        {
            var typeface = new Typeface(font);
            for (int i = 0; i < count && i < labels.Length; i++)
            {
                TextLabel label = labels[i];
                if (string.IsNullOrEmpty(label.Text))
                {
                    continue;
                }
                var text = new FormattedText(label.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface,
                    Math.Max(1f, label.FontSize()), new SolidColorBrush(ToColor(label.Color())), pixelsPerDip)
                {
                    MaxTextWidth = Math.Max(1f, label.Width()),
                    MaxLineCount = 1,
                    Trimming = TextTrimming.CharacterEllipsis,
                };
                double x = label.X();
                if (label.IsCentered())
                {
                    x += Math.Max(0d, (label.Width() - text.Width) / 2d);
                }
                else if (label.IsRightAligned())
                {
                    x += Math.Max(0d, label.Width() - text.Width);
                }
                context.DrawText(text, new Point(x, label.Y()));
            }
        }

        /// <summary>
        /// The track list's drawing surface: it keeps the bars, meter bars and labels it is handed
        /// and draws them with WPF.
        /// </summary>
        private sealed class TrackCanvas : FrameworkElement, IDataSource
        {
            private string font = "Segoe UI";
            private TintedRect[] bars = Array.Empty<TintedRect>();
            private int barCount;
            private TintedRect[] meters = Array.Empty<TintedRect>();
            private int meterCount;
            private TextLabel[] labels = Array.Empty<TextLabel>();
            private int labelCount;

            public TrackCanvas()
            {
                IsHitTestVisible = false;
            }

            public void SetFont(string family)
            {
                font = string.IsNullOrWhiteSpace(family) ? "Segoe UI" : family;
                InvalidateVisual();
            }

            public void SetBars(TintedRect[] items, int count)
            {
                bars = (TintedRect[])items.Clone();
                barCount = count;
                InvalidateVisual();
            }

            public void SetMeterBars(TintedRect[] items, int count)
            {
                meters = (TintedRect[])items.Clone();
                meterCount = count;
                InvalidateVisual();
            }

            public void SetLabels(TextLabel[] items, int count)
            {
                labels = (TextLabel[])items.Clone();
                labelCount = count;
                InvalidateVisual();
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                DrawBars(drawingContext, bars, barCount);
                DrawBars(drawingContext, meters, meterCount);
                DrawLabels(drawingContext, labels, labelCount, font, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            }
        }

        /// <summary>
        /// The child window SceneRenderer draws the piano roll into with Direct3D 11, laid over the
        /// roll's visible part. It is a plain static control, so the mouse passes through to the
        /// roll beneath; where Direct3D does not start it hides itself and the overlay draws with WPF.
        /// </summary>
        private sealed class SceneHost : HwndHost
        {
            public readonly SceneRenderer Renderer = new SceneRenderer();

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style, int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

            [DllImport("user32.dll")]
            private static extern bool DestroyWindow(IntPtr hwnd);

            public SceneHost()
            {
                IsHitTestVisible = false;
            }

            protected override HandleRef BuildWindowCore(HandleRef hwndParent)
            {
                // WS_CHILD | WS_VISIBLE.
                IntPtr hwnd = CreateWindowEx(0, "static", string.Empty, 0x50000000, 0, 0, 1, 1, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (!Renderer.Initialize(hwnd, (int)Math.Max(1d, ActualWidth), (int)Math.Max(1d, ActualHeight)))
                {
                    Dispatcher.BeginInvoke(new Action(() => Visibility = Visibility.Collapsed));
                }
                return new HandleRef(this, hwnd);
            }

            protected override void DestroyWindowCore(HandleRef hwnd)
            {
                Renderer.Dispose();
                DestroyWindow(hwnd.Handle);
            }

            /// <summary>The swap chain stretches to the window, so it is sized in the same units the roll's bars use.</summary>
            protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
            {
                base.OnRenderSizeChanged(sizeInfo);
                Renderer.Resize((int)Math.Ceiling(sizeInfo.NewSize.Width), (int)Math.Ceiling(sizeInfo.NewSize.Height));
            }
        }

        /// <summary>
        /// The piano roll's overlay (selection, playhead and captions). It draws the rectangles it
        /// is handed, scrolled by the roll's vertical offset, through SceneRenderer when its scene
        /// is ready and with WPF otherwise, and keeps the frame counters the status tooltip shows.
        /// </summary>
        private sealed class Overlay : FrameworkElement
        {
            public SceneHost? Scene;
            public Vortice.Mathematics.Color4 Background;
            private double rowHeight = 1d;
            private readonly Stopwatch clock = Stopwatch.StartNew();
            private TintedRect[] items = Array.Empty<TintedRect>();
            private TintedRect[] ruler = Array.Empty<TintedRect>();
            private TintedRect[] roll = Array.Empty<TintedRect>();
            private int count;
            private int frames;
            private int updates;
            private double lastFrameMs;
            private double lastUpdateMs;
            private double renderMs;
            private double longestFrameMs;

            private double playheadX;
            private double scrollX;
            private double scrollY;

            /// <summary>The playhead's x in the view.</summary>
            public void ajaz(double x)
            {
                playheadX = x;
                InvalidateVisual();
            }

            public void ajba(double horizontalOffset) => scrollX = horizontalOffset;

            public void ajbb(double verticalOffset) => scrollY = verticalOffset;

            public void ajbc(TintedRect[] buffer, int itemCount)
            {
                items = (TintedRect[])buffer.Clone();
                count = Math.Clamp(itemCount, 0, items.Length);
                updates++;
                lastUpdateMs = clock.Elapsed.TotalMilliseconds;
                InvalidateVisual();
            }

            /// <summary>The roll's ruler and measure lines (placed in the view) and its note, block and marker bars (placed in the roll, scrolled), drawn beneath the items.</summary>
            public void SetRoll(TintedRect[] lines, TintedRect[] bars, double height)
            {
                ruler = lines;
                roll = bars;
                rowHeight = height;
                InvalidateVisual();
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                double start = clock.Elapsed.TotalMilliseconds;
                if (Scene?.Renderer.IsReady() == true)
                {
                    // SceneRenderer scrolls every region, so the view's lines are handed to it a scroll lower.
                    TintedRect[] regions = ruler.Select(line => new TintedRect(line.X(), line.Y() + (float)scrollY, line.Width(), line.Height(), line.Color()))
                        .Concat(roll).Concat(items.Take(count)).ToArray();
                    float width = (float)Scene.ActualWidth;
                    float height = (float)Scene.ActualHeight;
                    // The bars carry their own ruler and grid, and are already placed horizontally.
                    Scene.Renderer.RenderFrame(new FrameState(Background, 0f, 0f, 0f, height, height,
                        0f, (float)scrollY, (float)playheadX, 0f, 0f, (float)rowHeight, null, 0, null, 0, regions, regions.Length, null, 0, null, 0,
                        true, null, null, PanelKind.Roll, 0, GeometryHelper.TopRow, 0, GeometryHelper.TopRow, -1, 0f, 0f, null, 0, 0ul, 0ul, 0ul));
                }
                else
                {
                    DrawBars(drawingContext, ruler, ruler.Length);
                    drawingContext.PushTransform(new TranslateTransform(0d, -scrollY));
                    DrawBars(drawingContext, roll, roll.Length);
                    DrawBars(drawingContext, items, count);
                    drawingContext.Pop();
                    if (playheadX >= 0d && playheadX <= ActualWidth)
                    {
                        drawingContext.DrawRectangle(Brushes.OrangeRed, null, new Rect(playheadX, 0d, 1.5d, ActualHeight));
                    }
                }
                renderMs = clock.Elapsed.TotalMilliseconds - start;
                double frame = start - lastFrameMs;
                lastFrameMs = start;
                longestFrameMs = Math.Max(longestFrameMs, frame);
                frames++;
            }

            /// <summary>Layers drawn.</summary>
            public int ajaz() => count > 0 ? 1 : 0;

            /// <summary>Milliseconds the last frame took to draw.</summary>
            public double aqgn() => renderMs;

            /// <summary>Frames a second, from the time between the last two frames.</summary>
            public double ajba() => lastFrameMs <= 0d ? 0d : 1000d / Math.Max(1d, clock.Elapsed.TotalMilliseconds - lastFrameMs + 1d);

            public double ajbb() => lastFrameMs;

            public double ajbc() => lastUpdateMs;

            public double ajbd() => longestFrameMs;

            public double ajbe() => clock.Elapsed.TotalMilliseconds;

            public int aqgr() => frames;

            public int aqgu() => updates;

            public int aqgw() => count;

            public int aqgy() => items.Length;

            public int aqha() => frames - updates;

            public int ajbf() => (int)Math.Round(clock.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// The keyboard beside the piano roll: a key a row from the highest row down, scrolled by
        /// the roll's offset, the black keys dark. NotifyViewChanged sends the lowest and highest
        /// rows, the row height and the offset.
        /// </summary>
        private sealed class Theme : FrameworkElement
        {
            private static readonly Pen Edge = new(Brushes.Gray, 0.5);
            private int lowestRow;
            private int highestRow = GeometryHelper.TopRow;
            private double rowHeight = 8d;
            private double offset;
            private int barOffset;
            private int updates;

            public Theme()
            {
                IsHitTestVisible = false;
            }

            public int aisr() => updates;

            public void aisr(int row)
            {
                lowestRow = row;
                updates++;
                InvalidateVisual();
            }

            public void aisr(double verticalOffset)
            {
                offset = verticalOffset;
                InvalidateVisual();
            }

            public void aiss(int row)
            {
                highestRow = row;
                InvalidateVisual();
            }

            public void aiss(double height)
            {
                rowHeight = height > 0d ? height : rowHeight;
                InvalidateVisual();
            }

            public void aist(int bar)
            {
                barOffset = bar;
                InvalidateVisual();
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                for (int pitch = highestRow; pitch >= lowestRow; pitch--)
                {
                    double y = (highestRow - pitch) * rowHeight - offset;
                    if (y > ActualHeight)
                    {
                        break;
                    }
                    if (y + rowHeight >= 0d)
                    {
                        bool black = pitch % 12 is 1 or 3 or 6 or 8 or 10;
                        drawingContext.DrawRectangle(black ? Brushes.Black : Brushes.White, Edge, new Rect(0d, y, ActualWidth, rowHeight));
                    }
                }
            }
        }
    }
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// Picks one colour as #RRGGBB text, from three sliders or typed hex. Each change is handed to
    /// ColorChanged at once, so the caller can show it live; OK keeps HexColor, Cancel leaves it.
    /// </summary>
    public sealed partial class ColorPickerWindow : Window
    {
        private bool isUpdating;

        public ColorPickerWindow(string title, string initialHex)
        {
            InitializeComponent();
            Title = title;
            HexColor = initialHex ?? string.Empty;
            ShowColor(ParseColor(HexColor) ?? Colors.Black, true);
        }

        /// <summary>Raised with the colour's hex text each time it changes.</summary>
        public event Action<string>? ColorChanged;

        public string HexColor { get; private set; }

        /// <summary>#RGB, #RRGGBB or #AARRGGBB text, the # optional; null for anything else.</summary>
        private static Color? ParseColor(string text)
        {
            string hex = (text ?? string.Empty).Trim().TrimStart('#');
            if (hex.Length == 3)
            {
                hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
            }
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                return null;
            }
            byte alpha = hex.Length == 8 ? (byte)(value >> 24) : (byte)255;
            return Color.FromArgb(alpha, (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }

        private void ShowColor(Color color, bool updateText)
        {
            isUpdating = true;
            RedSlider.Value = color.R;
            GreenSlider.Value = color.G;
            BlueSlider.Value = color.B;
            PreviewBorder.Background = new SolidColorBrush(color);
            if (updateText)
            {
                HexBox.Text = HexColor;
            }
            isUpdating = false;
        }

        private void SetColor(Color color, bool updateText)
        {
            HexColor = string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            ShowColor(color, updateText);
            ColorChanged?.Invoke(HexColor);
        }

        private void OnSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isUpdating || BlueSlider == null)
            {
                return;
            }
            SetColor(Color.FromRgb((byte)RedSlider.Value, (byte)GreenSlider.Value, (byte)BlueSlider.Value), true);
        }

        private void OnHexChanged(object sender, TextChangedEventArgs e)
        {
            if (isUpdating || ParseColor(HexBox.Text) is not Color color)
            {
                return;
            }
            SetColor(color, false);
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}

// Stand-in for the ColorPickerWPF control ColorPickRow (no registry serves it): a row that shows its
// Color and raises OnPick when the user clicks one of the colours beside it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ColorPickerWPF
{
    public class ColorPickRow : StackPanel
    {
        private static readonly Color[] _Palette = { Colors.White, Colors.Black, Colors.Gray, Colors.Red, Colors.Orange,
            Colors.Yellow, Colors.Green, Colors.Cyan, Colors.Blue, Colors.Magenta };

        private readonly Border _Current = new Border { Width = 24, Height = 18, BorderBrush = Brushes.Black,
            BorderThickness = new Thickness(1), Margin = new Thickness(0, 0, 8, 0) };
        private Color _Color = Colors.White;

        public event EventHandler OnPick;

        public ColorPickRow()
        {
            Orientation = Orientation.Horizontal;
            Children.Add(_Current);
            foreach (Color c in _Palette)
            {
                Border swatch = new Border { Width = 16, Height = 16, Margin = new Thickness(1), Cursor = Cursors.Hand,
                    Background = new SolidColorBrush(c), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
                swatch.MouseLeftButtonUp += (s, e) => { Color = c; OnPick?.Invoke(this, EventArgs.Empty); };
                Children.Add(swatch);
            }
            Color = _Color;
        }

        public Color Color
        {
            get { return _Color; }
            set { _Color = value; _Current.Background = new SolidColorBrush(value); }
        }
    }
}

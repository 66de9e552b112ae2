/*
 * Draws a ring of CircleCount dots on SpinningWheelCanvas, spaced evenly around a circle set by
 * Diameter, with opacity rising from one dot to the next. The ring is rebuilt on Loaded and
 * whenever Color changes. Diameter, CircleCount and CircleRadius have no change callbacks, so
 * changes to them show only at the next rebuild. Separately, Progress, a whole-number percentage,
 * is turned by its change callback into the read-only ProgressString.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VelteTro.Utils.CustomControls
{
    /// <summary>
    /// Interaction logic for SpinningWheel.xaml
    /// </summary>
    public partial class SpinningWheel : UserControl
    {
        public static readonly DependencyProperty DiameterProperty =
           DependencyProperty.Register("Diameter",
             typeof(int),
             typeof(SpinningWheel),
             new PropertyMetadata(100));

        public static readonly DependencyProperty CircleCountProperty =
          DependencyProperty.Register("CircleCount",
            typeof(int),
            typeof(SpinningWheel),
            new PropertyMetadata(10));

        public static readonly DependencyProperty CircleRadiusProperty =
          DependencyProperty.Register("CircleRadius",
            typeof(int),
            typeof(SpinningWheel),
            new PropertyMetadata(5));

        public static readonly DependencyProperty ColorProperty =
         DependencyProperty.Register("Color",
           typeof(Brush),
           typeof(SpinningWheel),
           new PropertyMetadata(Brushes.Black, OnColorChanged));

        /// <summary>
        /// ProgressString is read-only: only this class can set it, through the private setter and
        /// this key, while outside code reads ProgressStringProperty.
        /// </summary>
        private static readonly DependencyPropertyKey _progressStringPropertyKey =
            DependencyProperty.RegisterReadOnly("ProgressString", typeof(string), typeof(SpinningWheel),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
        public static readonly DependencyProperty ProgressStringProperty = _progressStringPropertyKey.DependencyProperty;

        /// <summary>
        /// Null clears ProgressString; any number is shown as a percentage.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(uint?), typeof(SpinningWheel),
                new PropertyMetadata(null, ProgressChanged));
     
        private static void ProgressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = dependencyObject as SpinningWheel;
            if (control == null) return;
            // Example: Progress 42 becomes 0.42, formatted with the current culture as "42%".
            // Values are not clamped, so 150 gives "150%".
            control.ProgressString = control.Progress == null
                ? null
                : (control.Progress.Value / 100.0).ToString("P0");    // 0 decimal point, e.g.: 5.5% -> 6%
        }

        public string ProgressString
        {
            get => (string)GetValue(ProgressStringProperty);
            private set => SetValue(_progressStringPropertyKey, value);
        }

        public uint? Progress
        {
            get { return (uint?)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public int Diameter
        {
            get { return (int)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        public int CircleCount
        {
            get { return (int)GetValue(CircleCountProperty); }
            set { SetValue(CircleCountProperty, value); }
        }

        public int CircleRadius
        {
            get { return (int)GetValue(CircleRadiusProperty); }
            set { SetValue(CircleRadiusProperty, value); }
        }

        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }


        public SpinningWheel()
        {
            InitializeComponent();
        }

        private void SpinningWheel_Loaded(object sender, RoutedEventArgs e)
        {
            // Without this, each rebuild triggered by a Color change would stack a second set of
            // dots on the first.
            SpinningWheelCanvas.Children.Clear(); // Clear previously drawn circles

            // Integer division, so a Diameter of 101 gives 50.
            int radius = Diameter / 2;

            // A CircleCount of 0 or less draws nothing, and the divisions below are never reached.
            for (int i = 0; i < CircleCount; i++)
            {
                // With 10 dots the opacities are 0, 0.1 … 0.9, so the first dot is fully
                // transparent and the fade marks the direction of the ring.
                Ellipse ellipse = new Ellipse
                {
                    Width = 2 * CircleRadius,
                    Height = 2 * CircleRadius,
                    Fill = Color,
                    Opacity = (double)i / CircleCount,
                };
                double angle = i * (2 * Math.PI / CircleCount);
                // Example with the defaults (Diameter 100, CircleRadius 5): i = 0 gives angle 0,
                // left 50 + 50 - 5 = 95 and top 45, so the dot's centre sits at (100, 50). All
                // centres lie on a radius-50 circle around (50, 50), so the dots reach
                // CircleRadius past the Diameter square. Canvas y grows downward, so the ring
                // advances clockwise as i increases.
                double left = radius * Math.Cos(angle) + radius - CircleRadius;
                double top = radius * Math.Sin(angle) + radius - CircleRadius;

                Canvas.SetLeft(ellipse, left);
                Canvas.SetTop(ellipse, top);

                SpinningWheelCanvas.Children.Add(ellipse);
            }
        }

        private static void OnColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is SpinningWheel control)
            {
                // The handler reads neither argument, so passing nulls works.
                control.SpinningWheel_Loaded(null, null); // Redraw the dots with the new color
            }
        }
    }
}

// Stand-in for Blend's drawing library (Microsoft.Expression.Drawing), which no package registry serves.
// It holds only what the program's XAML uses: a regular polygon shape under Blend's drawing xmlns.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// A regular polygon with PointCount corners that fills the shape's box.
    /// </summary>
    public class RegularPolygon : Shape
    {
        public static readonly DependencyProperty PointCountProperty = DependencyProperty.Register("PointCount", typeof(double), typeof(RegularPolygon),
            new FrameworkPropertyMetadata(6.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double PointCount
        {
            get { return (double)GetValue(PointCountProperty); }
            set { SetValue(PointCountProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                int count = Math.Max(3, (int)PointCount);
                double rx = Math.Max(0, ActualWidth - StrokeThickness) / 2, ry = Math.Max(0, ActualHeight - StrokeThickness) / 2;
                var figure = new PathFigure { IsClosed = true, IsFilled = true };
                for (int i = 0; i < count; i++)
                {
                    double angle = 2 * Math.PI * i / count - Math.PI / 2;
                    var point = new Point(rx + StrokeThickness / 2 + rx * Math.Cos(angle), ry + StrokeThickness / 2 + ry * Math.Sin(angle));
                    if (i == 0) figure.StartPoint = point;
                    else figure.Segments.Add(new LineSegment(point, true));
                }
                return new PathGeometry(new[] { figure });
            }
        }
    }
}

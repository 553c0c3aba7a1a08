using System.Windows;

namespace Torvitor.Util {
    /// <summary>
    /// A printed page: its size and margins, read from lengths such as "29.7cm", and the width
    /// left between the side margins.
    /// </summary>
    public class PrintLayout {
        public static readonly PrintLayout A4 = new PrintLayout("21cm", "29.7cm", "3.18cm", "2.54cm");

        public PrintLayout(string width, string height, string sideMargin, string topMargin) {
            var lengthConverter = new LengthConverter();
            double pageWidth = (double)lengthConverter.ConvertFromInvariantString(width);
            double pageHeight = (double)lengthConverter.ConvertFromInvariantString(height);
            double side = (double)lengthConverter.ConvertFromInvariantString(sideMargin);
            double top = (double)lengthConverter.ConvertFromInvariantString(topMargin);

            Size = new Size(pageWidth, pageHeight);
            Margin = new Thickness(side, top, side, top);
            ColumnWidth = pageWidth - 2 * side;
        }

        public Size Size { get; private set; }

        public Thickness Margin { get; private set; }

        public double ColumnWidth { get; private set; }
    }
}

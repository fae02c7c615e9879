using System.Drawing;

namespace BarCodeSet
{
    /// <summary>
    /// UPC-A bar code format generator.
    /// </summary>
    public class UPCAGenerator : EAN13Generator
    {
        static UPCAGenerator()
        {
        }

        protected override float GetRightSpacing()
        {
            return 10.0f;
        }

        #region Protected Methods

        /// <summary>
        /// Formats the specified encoded text.
        /// </summary>
        /// <param name="text">The will be encoded.</param>
        /// <returns>The formatted code data string.</returns>
        protected internal override string FormatText(string text)
        {
            // Only the first 11 characters are kept: the number system digit and the data. A
            // typed check digit is dropped and recomputed. Shorter input is passed through unchanged.
            if (text.Length >= 11)
                return FormatText(text.Substring(0, 11), 12);
            else
                return FormatText(text, 12);
        }
        #endregion

        public override void DrawBarCodeText(Graphics g, 
            string str, 
            Font font, 
            RectangleF rectText, 
            StringFormat format,
            TextAlignment alignment,
            float module)
        {
            // str must have at least 12 characters, or Substring throws. str[0] is never drawn;
            // str[1] goes left of the bars and the last character goes right of them.
            string part1 = new string(str[1], 1);
            string part2 = str.Substring(2, 5);
            string part3 = str.Substring(7, 5);
            string part4 = new string(str[str.Length - 1], 1);

            //calculate the size of bar code.
            rectText.Width -= (GetLeftSpacing() + GetRightSpacing());
            // The spacings are removed before scaling by module, so the result is the bar area
            // alone.
            rectText.Width *= module;

            //draw the leading digit
            RectangleF rectLeading = rectText;
            rectLeading.Width = GetLeftSpacing();
            RectangleF rectTrailing = rectLeading;
            rectTrailing.X += GetLeftSpacing() + rectText.Width;
            StringFormat formatCentered = StringFormat.GenericTypographic;
            formatCentered.Alignment = StringAlignment.Center;
            g.DrawString(part1, font, Brushes.Black, rectLeading, formatCentered);
            g.DrawString(part4, font, Brushes.Black, rectTrailing, formatCentered);

            //To adjust the size of the retangular of string
            rectText.X += GetLeftSpacing() + 3.0f * module;
            // This leaves 3 modules at each end and 3 in the middle: 3 + 3 + 3 = 9.
            rectText.Width -= 9.0f * module;
            RectangleF rect1 = rectText;
            rect1.Width /= 2;
            RectangleF rect2 = rect1;
            rect2.X += rect1.Width + 3.0f * module;
            if (alignment == TextAlignment.Justify)
            {
                //draw the bar code text in justify 
                float charWidth = rect1.Width / part2.Length;
                rect1.Width = rect2.Width = charWidth;
                for (int i = 0; i < 5; i++)
                {
                    g.DrawString(part2[i].ToString(), font, Brushes.Black, rect1, format);
                    g.DrawString(part3[i].ToString(), font, Brushes.Black, rect2, format);
                    rect1.X += charWidth;
                    rect2.X += charWidth;
                }
            }
            else
            {
                //draw the bar code text in normal alignment.
                g.DrawString(part2, font, Brushes.Black, rect1, format);
                g.DrawString(part3, font, Brushes.Black, rect2, format);
            }
        }
    }
}

/*
 * Wraps one HatchStyle as a combo-box entry that can name itself and paint itself. GetName maps
 * the style to a fixed display string. DrawItem uses the bounds and Graphics from the owner's
 * DrawItemEventArgs to paint a small square swatch filled with that hatch pattern, followed by the
 * name. The style is set at construction and cannot be changed afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ElnoRa
{
    public class HatchStyleComboBoxItem
    {
        /// <summary>
        /// LargeCheckerBoard stays the style when the parameterless constructor is used; DrawItem
        /// treats it as a blank entry rather than a pattern.
        /// </summary>
        private HatchStyle _hatchStyle = HatchStyle.LargeCheckerBoard;

        public HatchStyle HatchStyle
        {
            get { return _hatchStyle; }
        }
        

        public HatchStyleComboBoxItem()
        {}

        public HatchStyleComboBoxItem(HatchStyle hs)
        {
            _hatchStyle = hs;
        }

        /// <summary>
        /// Every style that HatchStyleComboBox adds has a case here; any other HatchStyle value
        /// gets the empty string, so its row would show a swatch with no text.
        /// </summary>
        public string GetName()
        {
            switch (_hatchStyle)
            {
                case HatchStyle.Horizontal:
                    return "横线";
                case HatchStyle.Vertical:
                    return "竖线";
                case HatchStyle.ForwardDiagonal:
                    return "下斜线";
                case HatchStyle.BackwardDiagonal:
                    return "上斜线";
                case HatchStyle.Cross:
                    return "网格线";
                case HatchStyle.DiagonalCross:
                    return "交叉对角线";
                case HatchStyle.LightDownwardDiagonal:
                    return "浅下斜线";
                case HatchStyle.LightUpwardDiagonal:
                    return "浅上斜线";
                case HatchStyle.DarkDownwardDiagonal:
                    return "深下斜线";
                case HatchStyle.DarkUpwardDiagonal:
                    return "深上斜线";
                case HatchStyle.WideDownwardDiagonal:
                    return "宽下斜线";
                case HatchStyle.WideUpwardDiagonal:
                    return "宽上斜线";
                case HatchStyle.SmallGrid:
                    return "窄网格线";
                case HatchStyle.LightVertical:
                    return "浅竖线";
                case HatchStyle.LightHorizontal:
                    return "浅横线";
                case HatchStyle.NarrowVertical:
                    return "窄竖线";
                case HatchStyle.NarrowHorizontal:
                    return "窄横线";
                case HatchStyle.DarkVertical:
                    return "深竖线";
                case HatchStyle.DarkHorizontal:
                    return "深横线";
                case HatchStyle.DashedDownwardDiagonal:
                    return "虚线下斜线";
                case HatchStyle.DashedUpwardDiagonal:
                    return "虚线上斜线";
                case HatchStyle.DashedHorizontal:
                    return "虚线横线";
                case HatchStyle.DashedVertical:
                    return "虚线竖线";
                case HatchStyle.SmallConfetti:
                    return "小纸屑";
                case HatchStyle.LargeConfetti:
                    return "大纸屑";
                case HatchStyle.ZigZag:
                    return "Z字形水平线";
                case HatchStyle.Wave:
                    return "波浪线";
                case HatchStyle.DiagonalBrick:
                    return "对角砖块线";
                case HatchStyle.HorizontalBrick:
                    return "水平砖块线";
                case HatchStyle.DottedGrid:
                    return "点线网格线";
                case HatchStyle.DottedDiamond:
                    return "点线对角线";
                case HatchStyle.Trellis:
                    return "格架线";
                // LargeCheckerBoard returns the same literal that DrawItem writes directly in its
                // blank branch.
                case HatchStyle.LargeCheckerBoard:
                    return "清除";
                default:
                    return "";
            }
        }
        
        public void DrawItem(DrawItemEventArgs e)
        {
            // Rectangle is a struct, so the adjustments below change only this local copy and
            // leave e.Bounds intact for positioning the text.
            Rectangle rect =e.Bounds;
            
            // Shrinks to a square inset by one pixel: bounds (0,32,200,16) give (1,33,13,13).
            // Reducing the height by 3 keeps the outline inside the row, because DrawRectangle
            // draws one pixel past the given size, so the box spans y 33 to 46 within rows 32 to
            // 47.
            rect.X += 1;
            rect.Y += 1;
            rect.Height -= 3;
            rect.Width = rect.Height;
            
            // LargeCheckerBoard gets a plain white box instead of its pattern, so this entry shows
            // no hatching.
            if(_hatchStyle == HatchStyle.LargeCheckerBoard)
            {
                e.Graphics.FillRectangle(Brushes.White , rect);
                e.Graphics.DrawRectangle(Pens.Black,rect);
                // Text starts 16 pixels in, just right of a swatch that ends at x 14 for 16-high
                // bounds, and 2 pixels down from the row's top.
                e.Graphics.DrawString("清除",e.Font,Brushes.Black,new PointF(e.Bounds.Left+16,e.Bounds.Top+2));
            }
            else
            {
                // The pattern is drawn black on white, with a new brush created on each call for
                // this item's style.
                e.Graphics.FillRectangle(new HatchBrush(_hatchStyle,Color.Black,Color.White), rect);
                e.Graphics.DrawRectangle(Pens.Black , rect);
                e.Graphics.DrawString(GetName() , e.Font , Brushes.Black , new PointF(e.Bounds.Left+16 , e.Bounds.Top+2));
            }
            
        }
    }
}

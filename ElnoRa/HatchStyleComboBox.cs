/*
 * Presents a fixed set of GDI+ hatch styles as an owner-drawn, pick-only drop-down list. The
 * constructor fills a static style list, then adds one HatchStyleComboBoxItem per style to Items
 * in the same order, so a list index and an item index name the same style. OnDrawItem hands each
 * row to its item's DrawItem. SelectedHatchStyle converts between the selection index and a
 * HatchStyle through that shared order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace ElnoRa
{
    public class HatchStyleComboBox : ComboBox
    {
        /// <summary>
        /// Static, so all instances share this list. Each constructor clears it and refills it with
        /// the same sequence, which keeps its order equal to every instance's Items.
        /// </summary>
        private static List<HatchStyle> _lsHatchStyles = new List<HatchStyle>();
        
        [Browsable(false)]
        public HatchStyle SelectedHatchStyle
        {
            get 
            {
                // With no selection (index -1) the getter falls back to LargeCheckerBoard, the
                // first entry, which the item draws as a plain white swatch.
                if(SelectedIndex >= 0 && SelectedIndex < this.Items.Count)
                    return ((HatchStyleComboBoxItem)Items[SelectedIndex]).HatchStyle;
                else
                    return HatchStyle.LargeCheckerBoard;
            }
            set
            {
                // IndexOf returns -1 for a style that is not in the list, which clears the
                // selection; the getter then reports LargeCheckerBoard again.
                SelectedIndex = _lsHatchStyles.IndexOf(value);
            }
        }

        public HatchStyleComboBox()
            : base()
        {
            // DropDownList allows choosing from the list only, and OwnerDrawFixed routes the
            // painting of each row to OnDrawItem.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DrawMode = DrawMode.OwnerDrawFixed;

            InitItems();
        }

        protected override ControlCollection CreateControlsInstance()
        {
            return base.CreateControlsInstance();
        }

        private void InitItems()
        {
            // Clearing first keeps the shared list from growing each time another instance is
            // constructed.
            _lsHatchStyles.Clear();
            _lsHatchStyles.Add(HatchStyle.LargeCheckerBoard);
            _lsHatchStyles.Add(HatchStyle.Horizontal);
            _lsHatchStyles.Add(HatchStyle.Vertical);
            _lsHatchStyles.Add(HatchStyle.ForwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.BackwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.Cross);
            _lsHatchStyles.Add(HatchStyle.DiagonalCross);
            _lsHatchStyles.Add(HatchStyle.LightDownwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.LightUpwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.DarkDownwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.DarkUpwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.WideDownwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.WideUpwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.LightVertical);
            _lsHatchStyles.Add(HatchStyle.LightHorizontal);
            _lsHatchStyles.Add(HatchStyle.NarrowVertical);
            _lsHatchStyles.Add(HatchStyle.NarrowHorizontal);
            _lsHatchStyles.Add(HatchStyle.DarkVertical);
            _lsHatchStyles.Add(HatchStyle.DarkHorizontal);
            _lsHatchStyles.Add(HatchStyle.DashedDownwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.DashedUpwardDiagonal);
            _lsHatchStyles.Add(HatchStyle.DashedHorizontal);
            _lsHatchStyles.Add(HatchStyle.DashedVertical);
            _lsHatchStyles.Add(HatchStyle.SmallConfetti);
            _lsHatchStyles.Add(HatchStyle.LargeConfetti);
            _lsHatchStyles.Add(HatchStyle.ZigZag);
            _lsHatchStyles.Add(HatchStyle.Wave);
            _lsHatchStyles.Add(HatchStyle.DiagonalBrick);
            _lsHatchStyles.Add(HatchStyle.HorizontalBrick);
            _lsHatchStyles.Add(HatchStyle.DottedGrid);
            _lsHatchStyles.Add(HatchStyle.DottedDiamond);
            _lsHatchStyles.Add(HatchStyle.Trellis);
            _lsHatchStyles.Add(HatchStyle.SmallGrid);

            Items.Clear();
            foreach (HatchStyle hs in _lsHatchStyles)
            {
                // Items are built from the list just filled, one per style, so Items[i] always
                // wraps _lsHatchStyles[i].
                HatchStyleComboBoxItem item = new HatchStyleComboBoxItem(hs);
                Items.Add(item);
            }
        }

        #region	OnDrawItem
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Background and focus rectangle are drawn first so that the item's swatch and text
            // land on top of them.
            e.DrawBackground();
            e.DrawFocusRectangle();

            // Index is -1 when there is no item to paint, such as an empty selection; only the
            // background and focus rectangle are drawn then.
            if (e.Index != -1)
            {
                HatchStyleComboBoxItem comboItem = (HatchStyleComboBoxItem)Items[e.Index];

                comboItem.DrawItem(e);
            }

            // Raising the base event after the custom drawing lets DrawItem subscribers paint over
            // the result.
            base.OnDrawItem (e);
        }
        #endregion

        #region	OnMeasureItem
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Sixteen pixels matches the item's layout: with 16-high bounds its swatch becomes
            // 13x13 and the text starts 16 pixels from the left.
            e.ItemHeight = 16;

            base.OnMeasureItem (e);
        }
        #endregion
    }
}

/*
 * Connects a ColorDropDownProvider popup to a tool strip split button and keeps a 4-pixel strip at
 * the bottom of the button's image painted in the selected color. The properties pass straight
 * through to the provider. When the provider reports a change, or SelectedColor is set here, the
 * handler repaints the strip and then raises this class's own SelectedColorChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ElnoRa
{
    public class ColorDropDown
    {
        [Category("行为")]
        [Description("当选中的颜色发生变化时发生。")]
        public event EventHandler SelectedColorChanged;

        [Category("外观")]
        [Description("获取或设置是否显示“其他颜色”按钮")]
        [DefaultValue(typeof(bool), "false")]
        public bool MoreColors
        {
            get { return _colorProvider.MoreColors; }
            set { _colorProvider.MoreColors = value; }
        }

        [Category("外观")]
        [Description("获取或设置颜色模式")]
        [DefaultValue(typeof(ColorMode), "Fill")]
        public ColorMode ColorMode
        {
            get { return _colorProvider.ColorMode; }
            set { _colorProvider.ColorMode = value; }
        }

        [Category("数据")]
        [Description("获取或设置选中的颜色.")]
        [Browsable(false)]
        public Color SelectedColor
        {
            get { return _colorProvider.SelectedColor; }
            set 
            {
                _colorProvider.SelectedColor = value;
                // The handler is called directly with null arguments, which it never reads, so the
                // strip updates even when the color is set in code.
                ColorDropDownProvider_SelectedColorChanged(null, null);
            }
        }

        private ToolStripItem _owner = null;
        private ColorDropDownProvider _colorProvider = new ColorDropDownProvider();

        /// <summary>
        /// owner must be a ToolStripSplitButton or null; any other ToolStripItem makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public ColorDropDown(ToolStripItem owner)
        {
            _owner = owner;

            if(_owner != null)
            {
                ((ToolStripSplitButton)_owner).DropDown = _colorProvider;
            }

            _colorProvider.SelectedColorChanged += new EventHandler(ColorDropDownProvider_SelectedColorChanged);
        }

        private void ColorDropDownProvider_SelectedColorChanged(object sender, EventArgs e)
        {
            if(_owner != null)
            {
                // Draws into the owner's image itself, so the strip stays on it and each change
                // paints over the same rows.
                Bitmap image = (Bitmap)_owner.Image;
                if(image == null)
                {
                    // With no image, the method returns before SelectedColorChanged is raised.
                    return;
                }
                Graphics g = Graphics.FromImage(image);
                Size size = image.Size;

                if(this.SelectedColor == Color.Transparent)
                {
                    // Transparent is shown as a white strip with a gray outline. Any other color
                    // fills the bottom 4 rows.
                    g.FillRectangle(Brushes.White, 0, size.Height - 4, size.Width, 4);
                    g.DrawRectangle(Pens.Gray, 0, size.Height - 4, size.Width - 1, 3);
                }
                else
                {
                    g.FillRectangle(new SolidBrush(this.SelectedColor), 0, size.Height - 4, size.Width, 4);
                }
                _owner.Invalidate();
            }

            if(SelectedColorChanged != null)
            {
                SelectedColorChanged(this, new EventArgs());
            }
        }
    }
}

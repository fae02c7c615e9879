/*
 * Lets the user pick a frame style and shows it live. Load reads Language, makes the working
 * output frame from the input and checks the matching radio button. Each radio change writes the
 * chosen FrameType into that output and repaints the preview. Paint draws a further copy fitted to
 * the panel. Language and PageFrameInput must be set before the form loads, and PageFrameOutput
 * stays null until it has.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// Chooses the stroke of a page frame. PageFrameOutput is a copy of PageFrameInput (or a new
    /// frame when there is none) with the chosen FrameType; the caller sets its place and size.
    /// </summary>
    public partial class frmPageFrame : Form
    {
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private PageFrame _pfInput;
        private PageFrame _pfOutput;

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public PageFrame PageFrameInput
        {
            set { this._pfInput = value; }
        }

        public PageFrame PageFrameOutput
        {
            get { return this._pfOutput; }
        }

        public frmPageFrame()
        {
            InitializeComponent();
        }

        private void frmPageFrame_Load(object sender, EventArgs e)
        {
            // Any language other than LAN_CHS gets the English captions.
            if (this._ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "边框";
                this.grpType.Text = "边框样式";
                this.rbCommon.Text = "单线";
                this.rbNarrow.Text = "细双线";
                this.rbWide.Text = "粗三线";
                this.rbSpecial.Text = "粗细线";
                this.btnOK.Text = "确定";
                this.btnCancel.Text = "取消";
            }
            else
            {
                this.Text = "Frame";
                this.grpType.Text = "Frame style";
                this.rbCommon.Text = "Single";
                this.rbNarrow.Text = "Double";
                this.rbWide.Text = "Triple";
                this.rbSpecial.Text = "Thick and thin";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
            // All later edits go to what Copy returns, not to PageFrameInput itself, so closing
            // without OK leaves the input as it was.
            this._pfOutput = (this._pfInput != null) ? (PageFrame)this._pfInput.Copy() : new PageFrame();
            // Common and any type without its own case fall to the single-line button.
            switch (this._pfOutput.FrameType)
            {
                case FrameType.NarrowVeins:
                    this.rbNarrow.Checked = true;
                    break;
                case FrameType.WideVeins:
                    this.rbWide.Checked = true;
                    break;
                case FrameType.SpecailVeins:
                    this.rbSpecial.Checked = true;
                    break;
                default:
                    this.rbCommon.Checked = true;
                    break;
            }
        }

        private void rbType_CheckedChanged(object sender, EventArgs e)
        {
            // Radio changes can arrive before Load has made the output frame, and these are
            // ignored.
            if (this._pfOutput == null)
            {
                return;
            }
            // A switch raises CheckedChanged for both the cleared and the newly set button.
            // Reading every button instead of the sender gives the same type both times.
            if (this.rbNarrow.Checked)
            {
                this._pfOutput.FrameType = FrameType.NarrowVeins;
            }
            else if (this.rbWide.Checked)
            {
                this._pfOutput.FrameType = FrameType.WideVeins;
            }
            else if (this.rbSpecial.Checked)
            {
                this._pfOutput.FrameType = FrameType.SpecailVeins;
            }
            else
            {
                this._pfOutput.FrameType = FrameType.Common;
            }
            this.pnlPreview.Invalidate();
        }

        /// <summary>
        /// Draws the chosen frame around the preview box.
        /// </summary>
        private void pnlPreview_Paint(object sender, PaintEventArgs e)
        {
            if (this._pfOutput == null)
            {
                return;
            }
            // Position, Size and IsSelected are changed only on this throwaway copy, so the output
            // keeps its own. For a 200×100 client area the frame sits at (8,8) with size 183×83,
            // which leaves 8 pixels on the left and 9 on the right.
            PageFrame frame = (PageFrame)this._pfOutput.Copy();
            frame.Position = new PointF(8, 8);
            frame.Size = new SizeF(this.pnlPreview.ClientSize.Width - 17, this.pnlPreview.ClientSize.Height - 17);
            frame.IsSelected = false;
            frame.Draw(this.pnlPreview.ClientRectangle, e.Graphics);
        }
    }
}

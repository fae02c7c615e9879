/*
 * Edits a MyGraphics.Spacing in a modal dialog and hands back a changed copy. The Spacing setter
 * stores a copy, or a fresh Spacing for null. frmSpacing_Load moves that copy into the controls
 * once, and btnOK_Click builds another copy from the controls to replace the stored one. The
 * caller's object is therefore never edited, and a cancelled dialog returns the input unchanged.
 * Caption, Language and Spacing must be set before the form is shown, because Load reads them only
 * then.
 */
using System;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// Row spacing or character spacing of a text. Spacing.Option 1 (character spacing) offers a
    /// value only. Otherwise the row spacing is either a scale of the row's own height, or a fixed
    /// height (Scale -1) not below Spacing.MinValue. The Spacing read back is a new one, valid.
    /// </summary>
    public partial class frmSpacing : Form
    {
        private int _nLanguage = (int)LanguageDef.LAN_CHS;
        private string _strCaption = null;
        private MyGraphics.Spacing _spacing = new MyGraphics.Spacing();

        public string Caption
        {
            set { this._strCaption = value; }
        }

        /// <summary>
        /// A LanguageDef value as int.
        /// </summary>
        public int Language
        {
            set { this._nLanguage = value; }
        }

        public MyGraphics.Spacing Spacing
        {
            get { return this._spacing; }
            // A null input still leaves a usable default Spacing, so Load never meets null.
            set { this._spacing = (value == null) ? new MyGraphics.Spacing() : value.Copy(); }
        }

        public frmSpacing()
        {
            InitializeComponent();
        }

        private void frmSpacing_Load(object sender, EventArgs e)
        {
            bool bChs = this._nLanguage == (int)LanguageDef.LAN_CHS;
            if (this._strCaption != null)
            {
                this.Text = this._strCaption;
            }
            this.btnOK.Text = bChs ? "确定" : "OK";
            this.btnCancel.Text = bChs ? "取消" : "Cancel";
            if (this._spacing.Option == 1)
            {
                this.rbScale.Visible = false;
                this.nudScale.Visible = false;
                this.rbValue.Text = bChs ? "间距(&V)" : "Spacing(&V)";
                this.rbValue.Checked = true;
                this.nudValue.Minimum = 0;
                this.nudValue.Value = frmBarbola.Clamp(this.nudValue, this._spacing.Value);
            }
            else
            {
                this.rbScale.Text = bChs ? "倍数(&S)" : "Scale(&S)";
                this.rbValue.Text = bChs ? "固定值(&V)" : "Fixed(&V)";
                // Minimum is set before Value because NumericUpDown rejects a Value below Minimum.
                // A negative MinValue such as -2 gives a minimum of 0.
                this.nudValue.Minimum = (decimal)Math.Max(0f, this._spacing.MinValue);
                this.nudValue.Value = frmBarbola.Clamp(this.nudValue, this._spacing.Value);
                if (this._spacing.Scale == -1)
                {
                    this.rbValue.Checked = true;
                }
                else
                {
                    // nudScale is filled only when Scale holds a real scale, so the -1 marker is
                    // never clamped into it.
                    this.nudScale.Value = frmBarbola.Clamp(this.nudScale, this._spacing.Scale);
                    this.rbScale.Checked = true;
                }
            }
            // Called once by hand so that the Enabled state of both spin boxes matches the button
            // Load just checked.
            rbScale_CheckedChanged(null, null);
        }

        private void rbScale_CheckedChanged(object sender, EventArgs e)
        {
            this.nudScale.Enabled = this.rbScale.Checked;
            this.nudValue.Enabled = this.rbValue.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Changes go to a copy that replaces _spacing only at the end.
            MyGraphics.Spacing sp = this._spacing.Copy();
            sp.Valid = true;
            if (sp.Option != 1 && this.rbScale.Checked)
            {
                // Value keeps its old content when a scale is chosen. Scale -1 alone marks the
                // fixed case below.
                sp.Scale = (float)this.nudScale.Value;
            }
            else
            {
                if (sp.Option != 1)
                {
                    sp.Scale = -1;
                }
                sp.Value = (float)this.nudValue.Value;
            }
            this._spacing = sp;
            this.DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Asks for an inclusive page range and a cut flag, and returns them through Start, End and Cut.
 * The constructor clamps the offered range, Load applies it to the spin boxes, and the OK click
 * checks the boxes and copies them into the fields. After Cancel the properties keep the
 * constructor values and Cut stays 0.
 */
using System;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// File > Export: the range of pages to write to the device file (1-based, inclusive) and
    /// whether the printer cuts after each label (Cut 1) or not (Cut 0).
    /// </summary>
    public partial class frmExport : Form
    {
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private int _nStart;
        private int _nEnd;
        private int _nCut = 0;

        public int Start
        {
            get { return this._nStart; }
        }

        public int End
        {
            get { return this._nEnd; }
        }

        public int Cut
        {
            get { return this._nCut; }
        }

        /// <summary>
        /// nStart and nEnd are the range offered first; nEnd is also the last page there is. A
        /// start below 1 shows 1.
        /// </summary>
        public frmExport(int nStart, int nEnd, LanguageDef ldLanguage)
        {
            InitializeComponent();
            this._ldLanguage = ldLanguage;
            // End is at least 1 and start lies in 1..end, so Load can assign both to spin boxes
            // capped at end. For example, nStart 5 and nEnd 3 give 3 and 3, and nEnd 0 gives 1 and
            // 1.
            this._nEnd = Math.Max(nEnd, 1);
            this._nStart = Math.Min(Math.Max(nStart, 1), this._nEnd);
        }

        private void frmExport_Load(object sender, EventArgs e)
        {
            if (this._ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "导出本机";
                this.lblStart.Text = "起始页：";
                this.lblEnd.Text = "结束页：";
                this.chkCut.Text = "自动切断";
                this.btnOK.Text = "确定";
                this.btnCancel.Text = "取消";
            }
            else
            {
                this.Text = "Export";
                this.lblStart.Text = "From page:";
                this.lblEnd.Text = "To page:";
                this.chkCut.Text = "Cut";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
            // Maximum is raised before Value is set because the designer caps both boxes at 1, and
            // NumericUpDown throws when Value exceeds Maximum.
            this.nudStart.Maximum = this._nEnd;
            this.nudEnd.Maximum = this._nEnd;
            this.nudStart.Value = this._nStart;
            this.nudEnd.Value = this._nEnd;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An inverted range shows an error and returns without setting DialogResult, so the
            // dialog stays open with the user's entries.
            if (this.nudEnd.Value < this.nudStart.Value)
            {
                if (this._ldLanguage == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "结束页不能小于起始页！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(this, "The last page must not be before the first!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            // The boxes have no decimal places, so the casts keep whole page numbers. Setting
            // DialogResult to OK closes the modal dialog.
            this._nStart = (int)this.nudStart.Value;
            this._nEnd = (int)this.nudEnd.Value;
            this._nCut = this.chkCut.Checked ? 1 : 0;
            this.DialogResult = DialogResult.OK;
        }
    }
}

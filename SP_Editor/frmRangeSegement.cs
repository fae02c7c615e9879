/*
 * Lists segment numbers 1 to CbNum in both combo boxes and returns the chosen span. Language and
 * CbNum must be set before the form loads, because Load reads them once. StartNumber and EndNumber
 * stay 1 until OK accepts a valid pair.
 */
using System;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// Asks for a range of segments (pages) to delete. Both lists offer 1 to CbNum; StartNumber
    /// and EndNumber are those 1-based numbers, and the end is never before the start.
    /// </summary>
    public partial class frmRangeSegement : Form
    {
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private int _nCbNum = 1;
        private int _nStartNumber = 1;
        private int _nEndNumber = 1;

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public int CbNum
        {
            set { this._nCbNum = value; }
        }

        public int StartNumber
        {
            get { return this._nStartNumber; }
        }

        public int EndNumber
        {
            get { return this._nEndNumber; }
        }

        public frmRangeSegement()
        {
            InitializeComponent();
        }

        private void frmRangeSegement_Load(object sender, EventArgs e)
        {
            if (this._ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "删除区间";
                this.lblStart.Text = "起始段：";
                this.lblEnd.Text = "结束段：";
                this.btnOK.Text = "确定";
                this.btnCancel.Text = "取消";
            }
            else
            {
                this.Text = "Delete range";
                this.lblStart.Text = "From:";
                this.lblEnd.Text = "To:";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
            // With CbNum 5, both lists hold 1 to 5, and item i sits at index i−1.
            for (int i = 1; i <= this._nCbNum; i++)
            {
                this.cmbStart.Items.Add(i);
                this.cmbEnd.Items.Add(i);
            }
            // The default is the whole span, from the first item to the last. With CbNum zero or
            // less the lists stay empty, nothing is selected, and OK does nothing.
            if (this._nCbNum > 0)
            {
                this.cmbStart.SelectedIndex = 0;
                this.cmbEnd.SelectedIndex = this._nCbNum - 1;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.cmbStart.SelectedIndex < 0 || this.cmbEnd.SelectedIndex < 0)
            {
                return;
            }
            // Indices can be compared directly because both lists are filled in the same ascending
            // order. Start 3 with end 2 gives indices 2 and 1, so the error shows and the dialog
            // stays open.
            if (this.cmbEnd.SelectedIndex < this.cmbStart.SelectedIndex)
            {
                if (this._ldLanguage == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "结束段不能小于起始段！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(this, "The end must not be before the start!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            // Indices are 0-based, so adding one restores the segment number.
            this._nStartNumber = this.cmbStart.SelectedIndex + 1;
            this._nEndNumber = this.cmbEnd.SelectedIndex + 1;
            // Setting DialogResult closes the modal dialog, so this is the only path that reports
            // OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Dialog that lets the user pick one sub-page by its 1-based number and returns its 0-based index.
 * SubPageCount must be set before showing. Load fills the list and preselects the first entry. OK
 * or a double-click copies the selection into SelectedSubPageIndex, which stays 0 after Cancel.
 */
using System;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// Picks one sub-page of a page that is split into SubPageCount sub-pages. The list shows
    /// them numbered from 1; SelectedSubPageIndex is 0-based, as GetSubPageLocation takes it.
    /// </summary>
    public partial class frmSubPageSelecter : Form
    {
        private int _nSubPageCount = 1;
        private int _nSelectedSubPageIndex = 0;

        public int SubPageCount
        {
            set { this._nSubPageCount = value; }
        }

        public int SelectedSubPageIndex
        {
            get { return this._nSelectedSubPageIndex; }
        }

        public frmSubPageSelecter()
        {
            InitializeComponent();
        }

        private void frmSubPageSelecter_Load(object sender, EventArgs e)
        {
            if (frmMain.Language == LanguageDef.LAN_CHS)
            {
                this.Text = "子页";
                this.lblSubPage.Text = "选择子页：";
                this.btnOK.Text = "确定";
                this.btnCancel.Text = "取消";
            }
            else
            {
                this.Text = "Sub-page";
                this.lblSubPage.Text = "Sub-page:";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
            this.lstSubPages.Items.Clear();
            // SubPageCount 3 lists "1", "2", "3", so list index 2 is sub-page 3. A count of 0 or
            // less leaves the list empty.
            for (int i = 1; i <= this._nSubPageCount; i++)
            {
                this.lstSubPages.Items.Add(i.ToString());
            }
            if (this.lstSubPages.Items.Count > 0)
            {
                this.lstSubPages.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With nothing selected the dialog stays open and the index keeps its previous value.
            if (this.lstSubPages.SelectedIndex < 0)
            {
                return;
            }
            this._nSelectedSubPageIndex = this.lstSubPages.SelectedIndex;
            this.DialogResult = DialogResult.OK;
        }

        private void lstSubPages_DoubleClick(object sender, EventArgs e)
        {
            // A double-click takes the same path as OK, including the no-selection check.
            btnOK_Click(sender, e);
        }
    }
}

/*
 * Lets the user choose the column separator of a text file while the parsed result shows in a
 * grid. FileName must be set before showing. Load sets the captions and reads the file with the
 * default tab separator. Every later change of radio button or of the custom text reads the whole
 * file again through DbConnection.GetData. The last table read is what DataTable returns, and the
 * form refuses to close with OK while that table is null.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// 选择文本文件的分隔符并读取数据
    /// </summary>
    public partial class frmSwitchSeparator : Form
    {
        private string _strFileName = "";
        private DataTable _dtData = null;

        public frmSwitchSeparator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 文本文件路径，须在显示前设置
        /// </summary>
        public string FileName
        {
            set { _strFileName = value; }
        }

        /// <summary>
        /// 按所选分隔符读出的数据
        /// </summary>
        public DataTable DataTable
        {
            get { return _dtData; }
        }

        private void frmSwitchSeparator_Load(object sender, EventArgs e)
        {
            SetLan();
            ReadData();
        }

        private void SetLan()
        {
            if (frmMain.Language == LanguageDef.LAN_CHS)
            {
                Text = "选择分隔符";
                gbxSeparator.Text = "分隔符";
                rbnTab.Text = "制表符";
                rbnComma.Text = "逗号";
                rbnSemicolon.Text = "分号";
                rbnSpace.Text = "空格";
                rbnOther.Text = "其他";
                btnOK.Text = "确定";
                btnCancel.Text = "取消";
            }
            else
            {
                Text = "Separator";
                gbxSeparator.Text = "Separator";
                rbnTab.Text = "Tab";
                rbnComma.Text = "Comma";
                rbnSemicolon.Text = "Semicolon";
                rbnSpace.Text = "Space";
                rbnOther.Text = "Other";
                btnOK.Text = "OK";
                btnCancel.Text = "Cancel";
            }
        }

        private string GetSeparator()
        {
            if (rbnTab.Checked) return "\t";
            if (rbnComma.Checked) return ",";
            if (rbnSemicolon.Checked) return ";";
            if (rbnSpace.Checked) return " ";
            // Reached only when "Other" is checked. The text is at most 4 characters and may be
            // empty.
            return txtOther.Text;
        }

        private void ReadData()
        {
            // The file's name without its folder is passed as the second argument and 0 as the
            // third. Whatever comes back, null included, replaces _dtData and is shown in the
            // grid.
            _dtData = DbConnection.GetData(_strFileName, Path.GetFileName(_strFileName), 0, GetSeparator());
            dgvPreview.DataSource = _dtData;
        }

        private void Separator_Changed(object sender, EventArgs e)
        {
            RadioButton rbn = sender as RadioButton;
            // 取消选中的按钮也会引发事件，只按选中的按钮读取一次
            if (rbn != null && !rbn.Checked)
                return;

            // Typing in txtOther arrives with a TextBox sender, so it passes the check above and
            // reloads the file on every keystroke.
            txtOther.Enabled = rbnOther.Checked;
            ReadData();
        }

        private void frmSwitchSeparator_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel always closes. OK closes only once some table has been read.
            if (DialogResult == DialogResult.OK && _dtData == null)
            {
                if (frmMain.Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "读取文件失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    MessageBox.Show(this, "Failed to read the file!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                e.Cancel = true;
            }
        }
    }
}

/*
 * Lets the user pick a sheet of an Excel file and the rows to import, then turns each chosen
 * non-empty row into one GText laid out against the label geometry the caller supplies. The caller
 * sets the setter-only properties before showing the dialog. Load reads the path and language,
 * selecting the first sheet loads it into the grid, and finished binding selects every row. On OK,
 * the selected rows are read in sheet order, and the results stay in GTextItems for the caller
 * once DialogResult is OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;

namespace SP_Editor
{
    /// <summary>
    /// 导入 Excel：选择工作表中的行，每行生成一个文本，由调用者逐页放置为文本或条形码
    /// </summary>
    public partial class frmImportExcel : Form
    {
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private string _strFilePatch = "";
        private TFont _tfFont = null;
        private PageSetupInfo _pgSetup = null;
        private SizeF _sfPageSize;
        private Point _ptMargin;
        private Point _ptOffset;
        private DataTable _dtSheet = null;
        /// <summary>
        /// Rebuilt from empty on every OK press, so it holds only the last successful import, or
        /// nothing after a failure.
        /// </summary>
        private List<GText> _lstGText = new List<GText>();

        public frmImportExcel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load uses it through SetLan, and error messages use it too, so it must be set before the
        /// dialog is shown.
        /// </summary>
        public LanguageDef Language
        {
            set { _ldLanguage = value; }
        }

        /// <summary>
        /// Excel 文件路径
        /// </summary>
        public string FilePatch
        {
            set { _strFilePatch = value; }
        }

        /// <summary>
        /// 导入文本的字体
        /// </summary>
        public TFont TextFont
        {
            set { _tfFont = value; }
        }

        public PageSetupInfo PageSetup
        {
            set { _pgSetup = value; }
        }

        /// <summary>
        /// 标签纸有效尺寸（point）
        /// </summary>
        public SizeF PageSize
        {
            set { _sfPageSize = value; }
        }

        /// <summary>
        /// 标签在视图中的起点
        /// </summary>
        public Point PageMargin
        {
            set { _ptMargin = value; }
        }

        /// <summary>
        /// 标签页边距（point）
        /// </summary>
        public Point PageOffset
        {
            set { _ptOffset = value; }
        }

        /// <summary>
        /// 导入的行数
        /// </summary>
        public int Maximum
        {
            // Can be smaller than the number of selected rows, because rows whose cells are all
            // blank produce no text.
            get { return _lstGText.Count; }
        }

        /// <summary>
        /// 每个选中行一个文本，按行序排列
        /// </summary>
        public List<GText> GTextItems
        {
            get { return _lstGText; }
        }

        private void frmImportExcel_Load(object sender, EventArgs e)
        {
            SetLan();

            string[] sheets = DbConnection.GetTableNames(_strFilePatch, 0);
            if (sheets.Length == 0)
            {
                // With no sheets the combo stays empty and _dtSheet stays null, so OK does nothing
                // and only Cancel closes the dialog.
                ShowError(_ldLanguage == LanguageDef.LAN_CHS ? "读取文件失败!" : "Failed to read the file!");
                return;
            }
            cmbSheet.Items.AddRange(sheets);
            // Setting the index raises cmbSheet_SelectedIndexChanged, which loads the first sheet
            // into the grid.
            cmbSheet.SelectedIndex = 0;
        }

        private void SetLan()
        {
            if (_ldLanguage == LanguageDef.LAN_CHS)
            {
                Text = "导入Excel";
                lblSheet.Text = "工作表：";
                gbxType.Text = "导入为";
                rbnText.Text = "文本";
                rbnBarCode.Text = "条形码";
                gbxBarCode.Text = "条形码标签长度";
                btnOK.Text = "确定";
                btnCancel.Text = "取消";
            }
            else
            {
                Text = "Import Excel";
                lblSheet.Text = "Sheet:";
                gbxType.Text = "Import as";
                rbnText.Text = "Text";
                rbnBarCode.Text = "Barcode";
                gbxBarCode.Text = "Barcode label length";
                btnOK.Text = "OK";
                btnCancel.Text = "Cancel";
            }
        }

        private void ShowError(string message)
        {
            MessageBox.Show(this, message, _ldLanguage == LanguageDef.LAN_CHS ? "错误" : "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        private void cmbSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                _dtSheet = DbConnection.ReadSheet(_strFilePatch, cmbSheet.SelectedItem.ToString(), false);
            }
            catch
            {
                // A sheet that fails to read leaves the grid empty, and OK then imports nothing.
                _dtSheet = null;
            }
            dgvRows.DataSource = _dtSheet;
            for (int i = 0; i < dgvRows.ColumnCount; i++)
            {
                // Sorting is turned off so a grid row's Index stays equal to its position in
                // _dtSheet.Rows, which GetRowText relies on.
                dgvRows.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }

        private void dgvRows_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // 默认导入全部行
            dgvRows.SelectAll();
        }

        private void frmImportExcel_Shown(object sender, EventArgs e)
        {
            // 显示时表格会重设当前行，须再次全选
            dgvRows.SelectAll();
        }

        private void rbnBarCode_CheckedChanged(object sender, EventArgs e)
        {
            // Only toggles whether the length group is available; nothing in this form reads the
            // barcode choice or length.
            gbxBarCode.Enabled = rbnBarCode.Checked;
        }

        /// <summary>
        /// 一行的文本：非空单元格以空格相连
        /// </summary>
        private string GetRowText(int nRow)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object value in _dtSheet.Rows[nRow].ItemArray)
            {
                // DBNull cells become empty strings here and are skipped; for example, cells " A
                // ", empty and "B" give "A B".
                string s = value.ToString().Trim();
                if (s.Length == 0)
                    continue;
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(s);
            }
            return sb.ToString();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _lstGText.Clear();
            if (_dtSheet == null)
                return;

            List<int> rows = new List<int>();
            foreach (DataGridViewRow dr in dgvRows.SelectedRows)
            {
                rows.Add(dr.Index);
            }
            // SelectedRows comes in selection order, not row order, so sorting keeps the GText
            // list in sheet order.
            rows.Sort();

            // 与新建文本相同：水平居中于标签，距顶边一个页边距
            Point ptTopLeft = new Point((int)(_ptMargin.X + _sfPageSize.Width / 2f), _ptMargin.Y + _ptOffset.Y);
            // Every GText starts at the same ptTopLeft; for example, margin (20, 30), page width
            // 200 and offset Y 10 give (120, 40).
            foreach (int nRow in rows)
            {
                string text = GetRowText(nRow);
                if (text.Length == 0)
                    continue;

                GText g = new GText(pnlTable, ptTopLeft, _tfFont);
                g.Language = _ldLanguage;
                // GText's PageOffset receives the view start held in _ptMargin, and its PageMargin
                // receives the label margins held in _ptOffset.
                g.PageOffset = new PointF(_ptMargin.X, _ptMargin.Y);
                g.PageMargin = new SizeF(_ptOffset.X, _ptOffset.Y);
                g.PageValidSize = _sfPageSize;
                try
                {
                    // One failing row abandons the whole import, including rows already built.
                    g.PasteStringForExcel(text, false);
                }
                catch (Exception ex)
                {
                    // 内容超出标签时不导入，对话框保持打开
                    _lstGText.Clear();
                    ShowError(ex.Message);
                    return;
                }
                _lstGText.Add(g);
            }

            // Set only after every row succeeded; assigning it closes the modal dialog, since
            // btnOK itself carries no DialogResult.
            DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Lets the user build a DataView.RowFilter expression from one field, one comparison and a typed
 * value. Language and Fields are read only in Load, which labels the form, fills both combo boxes
 * and preselects the first entries. When the dialog closes with OK, FormClosing turns the
 * selections into text through MakeFilter and stores it for the Filter property. Any other close
 * leaves Filter unchanged, which is empty at first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// 筛选：字段、条件和值组成 DataView.RowFilter 表达式
    /// </summary>
    public partial class frmFilter : Form
    {
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private List<string> _lstFields = new List<string>();
        private string _strFilter = "";

        public frmFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 须在显示前设置
        /// </summary>
        public LanguageDef Language
        {
            set { _ldLanguage = value; }
        }

        /// <summary>
        /// 可筛选的字段名
        /// </summary>
        public List<string> Fields
        {
            set { _lstFields = value; }
        }

        /// <summary>
        /// 确定后的筛选表达式
        /// </summary>
        public string Filter
        {
            get { return _strFilter; }
        }

        private void frmFilter_Load(object sender, EventArgs e)
        {
            // SetLan fills the operator list, so it must run before index 0 is selected below,
            // which would throw on an empty list.
            SetLan();

            cmbField.Items.Clear();
            cmbField.Items.AddRange(_lstFields.ToArray());
            // With no fields the field box stays unselected, and FormClosing then refuses OK.
            if (cmbField.Items.Count > 0)
                cmbField.SelectedIndex = 0;
            cmbOperator.SelectedIndex = 0;
        }

        private void SetLan()
        {
            cmbOperator.Items.Clear();
            // Both lists hold the same eight conditions in the same order because MakeFilter reads
            // only the index, from 0 for equals through 7 for begins with.
            if (_ldLanguage == LanguageDef.LAN_CHS)
            {
                Text = "筛选";
                lblField.Text = "字段：";
                lblOperator.Text = "条件：";
                lblValue.Text = "值：";
                cmbOperator.Items.AddRange(new object[] { "等于", "不等于", "大于", "大于或等于", "小于", "小于或等于", "包含", "开头是" });
                btnOK.Text = "确定";
                btnCancel.Text = "取消";
            }
            else
            {
                Text = "Filter";
                lblField.Text = "Field:";
                lblOperator.Text = "Condition:";
                lblValue.Text = "Value:";
                cmbOperator.Items.AddRange(new object[] { "equals", "does not equal", "is greater than", "is greater than or equal to", "is less than", "is less than or equal to", "contains", "begins with" });
                btnOK.Text = "OK";
                btnCancel.Text = "Cancel";
            }
        }

        private void frmFilter_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                return;

            // With no field selected, the OK close is cancelled and the dialog stays open, so only
            // a non-OK close can leave it.
            if (cmbField.SelectedIndex == -1)
            {
                e.Cancel = true;
                return;
            }

            _strFilter = MakeFilter(cmbField.SelectedItem.ToString(), cmbOperator.SelectedIndex, txtValue.Text);
        }

        /// <summary>
        /// 由字段、条件序号（cmbOperator 的顺序）和值生成表达式
        /// </summary>
        internal static string MakeFilter(string field, int nOperator, string value)
        {
            // 字段名中的 \ 和 ] 须转义，值中的单引号成对书写
            string strField = "[" + field.Replace("\\", "\\\\").Replace("]", "\\]") + "]";
            // Every operator compares against a quoted string literal. For field a]b, condition 6
            // and value O'Neil*, the result is [a\]b] LIKE '%O''Neil[*]%'.
            string strValue = value.Replace("'", "''");

            switch (nOperator)
            {
                case 1: return strField + " <> '" + strValue + "'";
                case 2: return strField + " > '" + strValue + "'";
                case 3: return strField + " >= '" + strValue + "'";
                case 4: return strField + " < '" + strValue + "'";
                case 5: return strField + " <= '" + strValue + "'";
                case 6: return strField + " LIKE '%" + EscapeLike(strValue) + "%'";
                case 7: return strField + " LIKE '" + EscapeLike(strValue) + "%'";
                // Index 0 and any index outside 1 to 7, including -1, fall through to equality.
                default: return strField + " = '" + strValue + "'";
            }
        }

        /// <summary>
        /// LIKE 中的通配符和方括号按字面匹配
        /// </summary>
        private static string EscapeLike(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                // Each wildcard or bracket is wrapped in brackets, so 50% becomes 50[%]. The
                // single quotes doubled earlier pass through unchanged.
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}

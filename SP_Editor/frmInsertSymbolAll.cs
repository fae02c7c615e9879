using System;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// A character map in the font FontName. Double clicks collect characters in the text box;
    /// OK pastes that text at the caret of CurrentTextItem, and IsInserted tells whether anything
    /// was pasted.
    /// </summary>
    public partial class frmInsertSymbolAll : Form
    {
        /// <summary>
        /// First and last character of each block shown: printable ASCII, Latin-1, Greek, arrows,
        /// mathematical operators, enclosed numbers, box and geometric shapes, CJK punctuation and
        /// full-width forms.
        /// </summary>
        private static readonly int[] _blocks = new int[] {
            0x21, 0x7E, 0xA1, 0xFF, 0x391, 0x3C9, 0x2190, 0x21FF, 0x2200, 0x22FF,
            0x2460, 0x24FF, 0x25A0, 0x25FF, 0x2600, 0x266F, 0x3001, 0x301F, 0xFF01, 0xFF5E };

        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private string _strFontName = null;
        private GText _gtCurrent;
        private bool _bInserted = false;

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public string FontName
        {
            set { this._strFontName = value; }
        }

        public GText CurrentTextItem
        {
            set { this._gtCurrent = value; }
        }

        public bool IsInserted
        {
            get { return this._bInserted; }
        }

        public frmInsertSymbolAll()
        {
            InitializeComponent();
        }

        private void frmInsertSymbolAll_Load(object sender, EventArgs e)
        {
            bool bChs = this._ldLanguage == LanguageDef.LAN_CHS;
            this.Text = bChs ? "符号集" : "Character map";
            this.lblText.Text = bChs ? "插入内容：" : "Insert:";
            this.btnOK.Text = bChs ? "确定" : "OK";
            this.btnCancel.Text = bChs ? "取消" : "Cancel";
            if (!string.IsNullOrEmpty(this._strFontName))
            {
                this.lstChars.Font = new Font(this._strFontName, this.lstChars.Font.Size);
            }
            this.lstChars.BeginUpdate();
            for (int i = 0; i < _blocks.Length; i += 2)
            {
                for (int c = _blocks[i]; c <= _blocks[i + 1]; c++)
                {
                    if (!char.IsControl((char)c) && char.GetUnicodeCategory((char)c) != System.Globalization.UnicodeCategory.OtherNotAssigned)
                    {
                        this.lstChars.Items.Add(((char)c).ToString());
                    }
                }
            }
            this.lstChars.EndUpdate();
        }

        private void lstChars_DoubleClick(object sender, EventArgs e)
        {
            if (this.lstChars.SelectedIndex >= 0)
            {
                this.txtText.AppendText(this.lstChars.SelectedItem.ToString());
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this._gtCurrent != null && this.txtText.Text.Length > 0)
            {
                this._gtCurrent.PasteString(this.txtText.Text, true);
                this._bInserted = true;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Shows a fixed set of symbols and pastes the chosen one into the current text item each time
 * Insert or a double click fires, leaving the dialog open for more.
 */
using System;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// Special symbols. Insert (or a double click) pastes the chosen symbol at the caret of
    /// CurrentTextItem; the dialog stays open for more until it is closed.
    /// </summary>
    public partial class frmInsertSymbol : Form
    {
        /// <summary>
        /// Each char becomes one list entry, so every symbol here must be a single UTF-16 char; a
        /// character needing a surrogate pair would be split into two broken entries.
        /// </summary>
        private const string SYMBOLS =
            "①②③④⑤⑥⑦⑧⑨⑩⑴⑵⑶⑷⑸ⅠⅡⅢⅣⅤⅥⅦⅧⅨⅩ" +
            "℃℉°′″‰§№※＃＆＊＠￥＄￡±×÷＝≠≈≡≤≥＜＞∞∵∴√∑∏∫∮∠⊥∥∽∈∪∩" +
            "→←↑↓↖↗↘↙☆★○●◎◇◆□■△▲▽▼♀♂αβγδεθλμπσφωΩΔΦΣ";

        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private GText _gtCurrent;

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public GText CurrentTextItem
        {
            set { this._gtCurrent = value; }
        }

        public frmInsertSymbol()
        {
            InitializeComponent();
        }

        private void frmInsertSymbol_Load(object sender, EventArgs e)
        {
            bool bChs = this._ldLanguage == LanguageDef.LAN_CHS;
            this.Text = bChs ? "特殊符号" : "Symbols";
            this.btnInsert.Text = bChs ? "插入(&I)" : "Insert(&I)";
            this.btnClose.Text = bChs ? "关闭" : "Close";
            foreach (char c in SYMBOLS)
            {
                this.lstSymbols.Items.Add(c.ToString());
            }
            // Preselecting the first symbol lets Insert work at once.
            this.lstSymbols.SelectedIndex = 0;
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            // Without a text item or a selection the click does nothing.
            if (this._gtCurrent == null || this.lstSymbols.SelectedIndex < 0)
            {
                return;
            }
            this._gtCurrent.PasteString(this.lstSymbols.SelectedItem.ToString(), true);
        }
    }
}

/*
 * A dialog for picking a sequence that is either a digit range with a number format or a single
 * letter. The caller sets the language and the Digit/Letter properties before showing it. On Load
 * the control text is set for the language and those properties are copied into the controls. When
 * it closes with OK, the start/end range is checked and the control values are written back to the
 * same properties for the caller to read.
 */
using System;
using System.Windows.Forms;

namespace SP_Editor
{
    public partial class frmInsertSN : Form
    {
        /// <summary>
        /// Chinese is the default; any other value gives the English text.
        /// </summary>
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;

        /// <summary>
        /// Read only in SetLan during Load, so it must be set before the form is shown.
        /// </summary>
        public LanguageDef Language { set { _ldLanguage = value; } }
        
        public frmInsertSN()
        {
            InitializeComponent();
        }

        public bool DigitChecked { get; set; }
        public int DigitSValue { get; set; }
        public int DigitValue { get; set; }
        public string DigitType { get; set; }
        
        public bool LetterChecked { get; set; }
        public string LetterValue { get; set; }

        private void frmInsertSN_Load(object sender, EventArgs e)
        {
            SetLan();
            Init();
        }

        private void SetLan()
        {
            if (_ldLanguage == LanguageDef.LAN_CHS)
            {
                Text = "序号";
                label11.Text = "结束序号";
                rb_letter.Text = "字母";
                rb_digit.Text = "数字";
                lbl_Start.Text = "开始";
                lbl_End.Text = "结束";
                btnOK.Text = "确定";
                btnCancel.Text = "取消";
            }
            else
            {
                Text = "Sequence";
                label11.Text = "Sequence End";
                rb_letter.Text = "Letter";
                rb_digit.Text = "Digit";
                lbl_Start.Text = "Start";
                lbl_End.Text = "End";
                btnOK.Text = "OK";
                btnCancel.Text = "Cancel";
            }
        }
        
        /// <summary>
        /// Assigning a NumericUpDown Value outside its range (0 to 999 here) throws
        /// ArgumentOutOfRangeException, so DigitSValue and DigitValue must stay in that range.
        /// </summary>
        private void Init()
        {
            rb_digit.Checked = DigitChecked;
            rb_letter.Checked = LetterChecked;

            NupCount_SValue.Value = DigitSValue;
            NupCount_Value.Value = DigitValue;
            cb_numtype.SelectedItem = DigitType;
            cb_letter.SelectedItem = LetterValue;
        }

        /// <summary>
        /// Handles both radio buttons, so the controls of the chosen mode are enabled and the
        /// others are disabled.
        /// </summary>
        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_digit.Checked)
            {
                NupCount_SValue.Enabled = true;
                NupCount_Value.Enabled = true;
                cb_numtype.Enabled = true;
                cb_letter.Enabled = false;
            }
            else
            {
                NupCount_SValue.Enabled = false;
                NupCount_Value.Enabled = false;
                cb_numtype.Enabled = false;
                cb_letter.Enabled = true;
            }
        }

        private void frmInsertSN_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel or a plain close skips this, leaving every property as the caller set it.
            if (DialogResult == DialogResult.OK)
            {
                // End 0 is always accepted. Otherwise the start must be lower: start 5 and end 5
                // is rejected, while start 5 and end 6 passes.
                if ((int)NupCount_SValue.Value >= (int)NupCount_Value.Value && NupCount_Value.Value != 0)
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("开始值不能大于或等于结束值", "错误",
                                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // Keeps the dialog open; the properties below are still assigned on this
                        // pass.
                        e.Cancel = true;
                    }
                    else
                    {
                        MessageBox.Show("The starting value cannot be greater than or equal to the ending value", "error",
                                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        e.Cancel = true;
                    }
                }

                DigitChecked = rb_digit.Checked;
                DigitSValue = (int)NupCount_SValue.Value;
                DigitValue = (int)NupCount_Value.Value;
                // With nothing selected, the previous value is kept rather than replaced by null.
                DigitType = cb_numtype.SelectedItem?.ToString() ?? DigitType;

                LetterChecked = rb_letter.Checked;
                LetterValue = cb_letter.SelectedItem?.ToString() ?? LetterValue;
            }
        }

    }
}

/*
 * Modal dialog that collects a sequence definition: one of four pattern types from the combo box,
 * plus start and end values. Key presses in both text boxes are filtered to the characters the
 * current type allows, and changing the type clears both boxes. OK runs the full validation chain,
 * then copies the three strings into public properties and closes with DialogResult.OK. The
 * language field chooses between Chinese and English captions and messages.
 */
using MyGraphics;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SP_Editor
{
    public partial class frmSelectSN : Form
    {
        /// <summary>
        /// Only LAN_CHS selects Chinese text; every other value, including the enum default LAN_EN,
        /// gets English in SetLan and in each message box.
        /// </summary>
        private LanguageDef _ldLanguage;
        /// <summary>
        /// The three results stay null until btnOk_Click passes every check. They then hold the
        /// combo item text and the untrimmed text box contents.
        /// </summary>
        public string snType { get; set; }
        public string snStartVal { get; set; }
        public string snEndVal { get; set; }
        public frmSelectSN()
        {
            InitializeComponent();
        }

        private void frmSelectSN_Load(object sender, EventArgs e)
        {
            // Preselects the first item, "0-999", so key filtering is active from the start;
            // SetLan then overwrites the captions set in the designer.
            combSNType.SelectedIndex = 0;
            SetLan();
        }
        /// <summary>
        /// Rewrites the window title, label and button captions from _ldLanguage, which it reads
        /// once, so a later language change needs another call.
        /// </summary>
        private void SetLan()
        {
            if(_ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "序号";
                lblSnType.Text = "类型：";
                lblStartVal.Text = "起始值：";
                lblEndVal.Text = "结束值：";
                btnOk.Text = "确定：";
                btnCanel.Text = "取消：";
            }
            else
            {
                this.Text = "Sequence";
                lblSnType.Text = "Type：";
                lblStartVal.Text = "Start：";
                lblEndVal.Text = "End：";
                btnOk.Text = "OK";
                btnCanel.Text = "Cancel";
            }
        }

        /// <summary>
        /// Validation runs in a fixed order: a type is chosen, start is present, end is present,
        /// then a type-specific format check and a type-specific ordering check. The first failure
        /// shows a message in the current language and returns, which leaves the dialog open and
        /// the properties unchanged. A type string that matches none of the four branches goes
        /// straight to the success path.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            string sSnType = string.Empty;
            string sStartVal = string.Empty;
            string sEndVal = string.Empty;
            if(combSNType.SelectedItem != null)
            {
                sSnType = combSNType.SelectedItem.ToString();
            }
            sStartVal = txtStartVal.Text;
            sEndVal = txtEndVal.Text;
            // IsNullOrWhiteSpace treats "" and "   " alike, so a box holding only spaces is
            // reported as unfilled.
            if(string.IsNullOrWhiteSpace(sSnType))
            {
                if (_ldLanguage == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show("请选择类型！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Please select type!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return;
            }
            else if (string.IsNullOrWhiteSpace(sStartVal))
            {
                if (_ldLanguage == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show("请填写开始值！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Please fill in the starting value!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return;
            }
            else if (string.IsNullOrWhiteSpace(sEndVal))
            {
                if (_ldLanguage == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show("请填写结束值！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Please fill in the end value!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return;
            }
            else if(sSnType == "0-999")
            {
                // Both strings must parse as int before the range test; otherwise the int.Parse
                // calls below would throw FormatException or OverflowException.
                if(!IsValidNumber(sStartVal) || !IsValidNumber(sEndVal))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效数字！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
                // For example, start "5" and end "5" fails because start must be strictly below
                // end, while "0" to "999" passes.
                if(!IsValidRange_0_999(int.Parse(sStartVal), int.Parse(sEndVal)))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效数据值！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
            }
            else if(sSnType == "000-999")
            {
                // "000-999" uses the same numeric checks as "0-999", so "7" to "12" is accepted
                // for either type here.
                if (!IsValidNumber(sStartVal) || !IsValidNumber(sEndVal))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效数字！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
                if (!IsValidRange_0_999(int.Parse(sStartVal), int.Parse(sEndVal)))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效数据值！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
            }
            else if(sSnType == "a-z")
            {
                // Each value must be all lowercase letters; IsFirstBeforeSecondL then compares the
                // two position by position.
                if (!IsValidStringL(sStartVal) || !IsValidStringL(sEndVal))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效字母！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
                if (!IsFirstBeforeSecondL(sStartVal, sEndVal))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效数据值！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
            }
            else if(sSnType == "A-Z")
            {
                // The uppercase branch mirrors the lowercase one, using the A to Z pattern and
                // IsFirstBeforeSecondC.
                if (!IsValidStringC(sStartVal) || !IsValidStringC(sEndVal))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效字母！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
                if (!IsFirstBeforeSecondC(sStartVal, sEndVal))
                {
                    if (_ldLanguage == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("请填写有效数据值！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Invalid!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return;
                }
            }
            // This is reached only when no check returned. For a caller using ShowDialog,
            // DialogResult OK signals that the three properties are filled.
            this.snType = sSnType;
            this.snStartVal = sStartVal;
            this.snEndVal = sEndVal;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// int.TryParse with default styles allows a leading sign and surrounding spaces, so "-5"
        /// passes here and is rejected only by the range check.
        /// </summary>
        private bool IsValidNumber(string input)
        {
            int number;
            bool isNumber = int.TryParse(input, out number);
            return isNumber;
        }
        /// <summary>
        /// Both ends must lie in 0..999 inclusive and start must be strictly smaller, so equal
        /// values and reversed ranges fail.
        /// </summary>
        private bool IsValidRange_0_999(int nStart, int nEnd) 
        {
            // 检查两个数字是否都在0到999的范围内
            return nStart >= 0 && nStart <= 999 && nEnd >= 0 && nEnd <= 999 && nStart < nEnd;
        }
        /// <summary>
        /// The ^ and $ anchors with + require at least one character and only a to z throughout, so
        /// "ab1" and "aB" fail.
        /// </summary>
        private bool IsValidStringL(string input)
        {
            return Regex.IsMatch(input, "^[a-z]+$");
        }
        /// <summary>
        /// Uppercase counterpart of IsValidStringL: "AB" matches, "Ab" does not.
        /// </summary>
        private static bool IsValidStringC(string input)
        {
            return Regex.IsMatch(input, "^[A-Z]+$");
        }

        /// <summary>
        /// Requires equal length, and each character of str1 must be strictly below the character
        /// at the same index of str2, compared by UTF-16 code. Example: "ab" to "bc" passes
        /// (a&lt;b, b&lt;c); "az" to "ba" fails at index 1 because z is not below a; "a" to "ab"
        /// fails on length.
        /// </summary>
        private bool IsFirstBeforeSecondL(string str1, string str2)
        {
            if(str1.Length != str2.Length)
            {
                return false;
            }
            else
            {
                for(int i = 0; i< str1.Length; i++)
                {
                    if(str1[i] >= str2[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Applies the same position-by-position rule to uppercase: "AA" to "BB" passes, while "AB"
        /// to "BA" fails at index 1.
        /// </summary>
        private bool IsFirstBeforeSecondC(string str1, string str2)
        {
            if (str1.Length != str2.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < str1.Length; i++)
                {
                    if (str1[i] >= str2[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The designer sets this button's DialogResult to Cancel, which closes a modal dialog
        /// without code here; the result properties keep their previous values.
        /// </summary>
        private void btnCanel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Filters characters typed into the start box by the currently selected type; setting
        /// Handled keeps a character out of the text box. Backspace is let through first, so
        /// deletion works in every mode, and with no item selected nothing is filtered.
        /// </summary>
        private void txtStartVal_KeyPress(object sender, KeyPressEventArgs e)
        {
            string sSnType = string.Empty;
            if (combSNType.SelectedItem != null)
            {
                sSnType = combSNType.SelectedItem.ToString();
            }
            if (e.KeyChar == '\b')
            {
                return;
            }
            // Codes 48 to 57 are the ASCII digits 0 to 9, so only digits can be typed; a minus
            // sign cannot.
            if (sSnType == "0-999")
            {
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 48 || asciiValue > 57)
                {
                    e.Handled = true;
                }
            }
            else if(sSnType == "000-999")
            {
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 48 || asciiValue > 57)
                {
                    e.Handled = true;
                }
            }
            else if(sSnType == "a-z")
            {
                // Codes 97 to 122 are ASCII a to z, and 65 to 90 below are A to Z, so only the
                // letter case that the type names is accepted.
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 97 || asciiValue > 122)
                {
                    e.Handled = true;
                }
            }
            else if(sSnType == "A-Z")
            {
                // Any code outside 65..90 ends with Handled set, so only A to Z get through.
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 65 || asciiValue > 90)
                {
                    if(asciiValue >= 65313 && asciiValue <= 65338)
                    {
                        e.Handled = true;
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Applies the same filter as txtStartVal_KeyPress to the end box; the two must change
        /// together so both fields accept the same characters.
        /// </summary>
        private void txtEndVal_KeyPress(object sender, KeyPressEventArgs e)
        {
            string sSnType = string.Empty;
            if (combSNType.SelectedItem != null)
            {
                sSnType = combSNType.SelectedItem.ToString();
            }
            if (e.KeyChar == '\b')
            {
                return;
            }
            if (sSnType == "0-999")
            {
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 48 || asciiValue > 57)
                {
                    e.Handled = true;
                }
            }
            else if (sSnType == "000-999")
            {
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 48 || asciiValue > 57)
                {
                    e.Handled = true;
                }
            }
            else if (sSnType == "a-z")
            {
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 97 || asciiValue > 122)
                {
                    e.Handled = true;
                }
            }
            else if (sSnType == "A-Z")
            {
                int asciiValue = (int)e.KeyChar;
                if (asciiValue < 65 || asciiValue > 90)
                {
                    if (asciiValue >= 65313 && asciiValue <= 65338)
                    {
                        e.Handled = true;
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The KeyPress filters only check new characters, so clearing both boxes keeps values
        /// typed for one type, such as digits, out of a box that now expects letters.
        /// </summary>
        private void combSNType_TextChanged(object sender, EventArgs e)
        {
            txtStartVal.Text = "";
            txtEndVal.Text = "";
        }
    }
}

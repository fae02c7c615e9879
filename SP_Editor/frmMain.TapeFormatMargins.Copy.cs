/*
 * Turns the two combo-box selections, cmbFormat and cmbWidth, into a tape width and an equal top
 * and bottom margin. It writes these to the caller's ref variables and to _pgSetup, sets whether
 * tsbToolsDLText is enabled, and then calls Init with a whole-number width. Every branch does
 * these steps in the same order. A width of 12 takes its margin from topbuttomfor12, and every
 * other width uses pgtopbutton.
 */
using System.Windows.Forms;
using PageSetup;
using SPDATA;

namespace SP_Editor
{
	public partial class frmMain : Form
	{
        #region "InitSomecmbFormat"
        #region "InitSomecmbFormatMsg"
        /// <summary>
        /// 初始化cmbFormat、cmbWidth随着改变时响应的动作
        /// </summary>
        private void InitSomecmbFormatMsg(ref float fw, ref float fMargin)
        {
            // With format index 0, width indexes 0, 1 and 2 give 6, 9 and 12. Any other index
            // falls to the default and gives 6, including -1 when the width box has nothing
            // selected.
            if (cmbFormat.SelectedIndex == 0)
            {
                switch (cmbWidth.SelectedIndex)
                {
                    case 0:
                        tsbToolsDLText.Enabled = true;
                        fw = 6f;
                        // The same margin value goes to the ref output and to _pgSetup, so the
                        // caller and the page setup agree.
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 6f;
                        // The chained assignment sets fTop first and then gives fBottom the same
                        // value, so the two margins are always equal.
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;

                        // Init runs only after _pgSetup already holds the new width and margins.
                        // Its argument matches fw in this branch.
                        Init(6);
                        break;
                    case 1:
                        tsbToolsDLText.Enabled = true;
                        fw = 9f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 9f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;

                        Init(9);
                        break;
                    case 2:
                        tsbToolsDLText.Enabled = true;
                        fw = 12f;
                        // Only the 12 width uses topbuttomfor12 for its margin instead of
                        // pgtopbutton.
                        fMargin = topbuttomfor12;

                        _pgSetup.PageSize.Width = 12f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = topbuttomfor12;

                        Init(12);
                        break;
                    default:
                        tsbToolsDLText.Enabled = true;
                        fw = 6f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 6f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(6);
                        break;
                }
            }
            else if (cmbFormat.SelectedIndex == 1)
            {
                // With format index 1, width indexes 0 to 3 give 4, 5, 7 and 9. An unmatched index
                // defaults to 7 here, not to the first entry.
                switch (cmbWidth.SelectedIndex)
                {
                    case 0:
                        // Within this format, tsbToolsDLText is turned off only for the 4 and 5
                        // widths. The 7 and 9 widths turn it back on.
                        tsbToolsDLText.Enabled = false;
                        fw = 4f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 4f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(4);
                        break;
                    case 1:
                        tsbToolsDLText.Enabled = false;
                        fw = 5f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 5f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(5);
                        break;
                    case 2:
                        tsbToolsDLText.Enabled = true;
                        fw = 7f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 7f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(7);
                        break;
                    case 3:
                        tsbToolsDLText.Enabled = true;
                        fw = 9f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 9f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(9);
                        break;
                    default:
                        tsbToolsDLText.Enabled = true;
                        fw = 7f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 7f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(7);
                        break;
                }
            }
            else if (cmbFormat.SelectedIndex == 2)
            {
                // Format index 2 never reads cmbWidth and always gives width 12 with the
                // topbuttomfor12 margin.
                tsbToolsDLText.Enabled = true;
                fw = 12f;
                fMargin = topbuttomfor12;

                _pgSetup.PageSize.Width = 12f;
                _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = topbuttomfor12;
                
                Init(12);
            }
            else
            {
                // Any other format index, such as 3 or higher, or -1, uses this table. Width
                // indexes 0, 1 and 2 give 4, 4.6 and 9, and an unmatched index gives 4.
                switch (cmbWidth.SelectedIndex)
                {
                    case 0:
                        tsbToolsDLText.Enabled = false;
                        fw = 4f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 4f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(4);
                        break;
                    case 1:
                        tsbToolsDLText.Enabled = true;
                        // This is the only fractional width in the method.
                        fw = 4.6f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 4.6f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        // Init takes a whole number, so here it gets 5 while fw and _pgSetup hold
                        // 4.6. Init's argument therefore does not always equal the page width.
                        Init(5);
                        break;
                    case 2:
                        tsbToolsDLText.Enabled = true;
                        fw = 9f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 9f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        Init(9);
                        break;
                    default:
                        tsbToolsDLText.Enabled = true;
                        fw = 4f;
                        fMargin = pgtopbutton;

                        _pgSetup.PageSize.Width = 4f;
                        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                        
                        // Like the other defaults, this branch also sets tsbToolsDLText, the
                        // outputs and _pgSetup before calling Init, so no path leaves them
                        // unchanged.
                        Init(4);
                        break;
                }
            }
        }
        #endregion
        #endregion "InitSomecmbFormat"
	}
}

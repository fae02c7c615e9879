/*
 * Tracks whether the document has changed since it was last saved, writes it to disk, and builds
 * the page list used for preview and printing. CheckPGsetup and CheckPageItems compare the live
 * page setup and page list with the _pgSetup_Before and _pageItems_Before snapshots. SaveFile
 * serializes the pages and then refreshes both snapshots, so the two checks report no change until
 * the next edit. mniFilePreview_Click turns each page into one or more copies according to its
 * serial-number settings and shows them. If the preview is confirmed, it fills _devList through
 * EnumerateDevs and EnumDevCallBack and opens the print control with the same pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Data.SqlClient;
using System.Data;
using MyGraphics;
using PageSetup;
using PrintSetup;
using FileTypeRegist;
using SPDATA;
using ElnoRa;

namespace SP_Editor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Returns true as soon as any page-setup field differs from the snapshot taken at the last
        /// save: page name, length and width, subpage count, the four margins, direction, layout
        /// and material. The margins are compared with exact !=, so even a tiny change in a
        /// floating value counts as a change.
        /// </summary>
        private bool CheckPGsetup()
        {

            if (_pgSetup.PageSize.Name != _pgSetup_Before.PageSize.Name || 
                _pgSetup.PageSize.Length != _pgSetup_Before.PageSize.Length ||
                _pgSetup.PageSize.Width != _pgSetup_Before.PageSize.Width ||
                _pgSetup.SubPageCount != _pgSetup_Before.SubPageCount ||
                _pgSetup.PageMargin.fTop != _pgSetup_Before.PageMargin.fTop ||
                _pgSetup.PageMargin.fBottom != _pgSetup_Before.PageMargin.fBottom ||
                _pgSetup.PageMargin.fLeft != _pgSetup_Before.PageMargin.fLeft ||
                _pgSetup.PageMargin.fRight != _pgSetup_Before.PageMargin.fRight ||
                _pgSetup.PageDirection != _pgSetup_Before.PageDirection ||
                _pgSetup.PagesLayout != _pgSetup_Before.PagesLayout ||
            _pgSetup.MaterialType != _pgSetup_Before.MaterialType)
             {
                 return true;
             }
             return false;

        }
        /// <summary>
        /// Walks _pageItems and _pageItems_Before side by side and returns true at the first
        /// difference. It checks the page count first, then each page with MyEquals, then the
        /// graphic items of each page by position.
        /// </summary>
        private bool CheckPageItems()
        {
            // Both lists are indexed with the same i below, so a count mismatch has to end the
            // check here.
            if (_pageItems.Count != _pageItems_Before.Count)
            {
                return true;
            }
            for (int i = 0; i < _pageItems.Count; i++)
            {
                GPageItem gitem_p = (GPageItem)_pageItems[i];
                GPageItem gitem_pb = (GPageItem)_pageItems_Before[i];
                if (!gitem_p.MyEquals(gitem_p, gitem_pb))
                {
                    return true;
                }
                // Graphic items are paired by index only up to the shorter list, e.g. 5 current
                // and 3 saved items compares indices 0 to 2.
                int f = Math.Min(gitem_p.GraphicsItems.Count, gitem_pb.GraphicsItems.Count);
                for (int j = 0; j < f; j++)
                {
                    GBase gb_p = (GBase)gitem_p.GraphicsItems[j];
                    GBase gb_pb = (GBase)gitem_pb.GraphicsItems[j];
                    // An object-type mismatch at the same position counts as a change, and it also
                    // guards the casts below, which assume both items have the same concrete type.
                    if (gb_p.ObjectID != gb_pb.ObjectID)
                    {
                        return true;
                    }
                    // Each case casts both items to their concrete type so that type's own
                    // MyEquals is used.
                    switch (gb_p.ObjectID)
                    {
                        case ObjectIDs.BARBOLA:
                            GBarbola gb_ba_p = (GBarbola)gb_p;
                            GBarbola gb_ba_pb = (GBarbola)gb_pb;
                            if (!gb_ba_p.MyEquals(gb_ba_p, gb_ba_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.BARBOLAS:
                            GBarbolas gb_bas_p = (GBarbolas)gb_p;
                            GBarbolas gb_bas_pb = (GBarbolas)gb_pb;
                            if (!gb_bas_p.MyEquals(gb_bas_p, gb_bas_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.ELLIPSE:
                            GEllipse gb_el_p = (GEllipse)gb_p;
                            GEllipse gb_el_pb = (GEllipse)gb_pb;
                            if (!gb_el_p.MyEquals(gb_el_p, gb_el_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.FLOWTEXT:
                            GFlowText gb_ft_p = (GFlowText)gb_p;
                            GFlowText gb_ft_pb = (GFlowText)gb_pb;
                            if (!gb_ft_p.MyEquals(gb_ft_p, gb_ft_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.FREELINE:
                            GFreeLine gb_fl_p = (GFreeLine)gb_p;
                            GFreeLine gb_fl_pb = (GFreeLine)gb_pb;
                            if (!gb_fl_p.MyEquals(gb_fl_p, gb_fl_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.IMAGE:
                            GImage gb_im_p = (GImage)gb_p;
                            GImage gb_im_pb = (GImage)gb_pb;
                            if (!gb_im_p.MyEquals(gb_im_p, gb_im_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.LINE:
                            Line gb_l_p = (Line)gb_p;
                            Line gb_l_pb = (Line)gb_pb;
                            if (!gb_l_p.MyEquals(gb_l_p, gb_l_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.PAGEFRAME:
                            PageFrame gb_pf_p = (PageFrame)gb_p;
                            PageFrame gb_pf_pb = (PageFrame)gb_pb;
                            if (!gb_pf_p.MyEquals(gb_pf_p, gb_pf_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.POLYGON:
                            GPolygon gb_pg_p = (GPolygon)gb_p;
                            GPolygon gb_pg_pb = (GPolygon)gb_pb;
                            if (!gb_pg_p.MyEquals(gb_pg_p, gb_pg_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.PORTRAIT:
                            GPortrait gb_po_p = (GPortrait)gb_p;
                            GPortrait gb_po_pb = (GPortrait)gb_pb;
                            if (!gb_po_p.MyEquals(gb_po_p, gb_po_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.RECTANGLE:
                            GRectangle gb_re_p = (GRectangle)gb_p;
                            GRectangle gb_re_pb = (GRectangle)gb_pb;
                            if (!gb_re_p.MyEquals(gb_re_p, gb_re_pb))
                            {
                                return true;
                            }
                            break;
                        case ObjectIDs.SIGNS:
                            GSigns gb_si_p = (GSigns)gb_p;
                            GSigns gb_si_pb = (GSigns)gb_pb;
                            if (!gb_si_p.MyEquals(gb_si_p, gb_si_pb))
                            {
                                return true;
                            }
                            break;
                        // Text items are compared more deeply than the others: font set, then
                        // paragraphs, rows and characters, each level paired by index and bounded
                        // by the current item's counts.
                        case ObjectIDs.TEXT:
                            GText gb_te_p = (GText)gb_p;
                            GText gb_te_pb = (GText)gb_pb;
                            if (!gb_te_p.MyEquals(gb_te_p, gb_te_pb))
                            {
                                return true;
                            }
                            for (int k = 0; k < gb_te_p.LSfontSet.Count; k++)
                            {
                                TFont tf_p = gb_te_p.LSfontSet[k];
                                TFont tf_bp = gb_te_pb.LSfontSet[k];
                                if (!tf_p.MyEquals(tf_p, tf_bp))
                                {
                                    return true;
                                }
                            }
                            for (int k = 0; k < gb_te_p.paragraphitem.Count; k++)
                            {
                                ParagraphItem para_p = gb_te_p.paragraphitem[k];
                                ParagraphItem para_pb = gb_te_pb.paragraphitem[k];
                                if (!para_p.MyEquals(para_p, para_pb))
                                {
                                    return true;
                                }
                                for (int l = 0; l < para_p.rowItems.Count; l++)
                                {
                                    RowItem row_p = para_p.rowItems[l];
                                    RowItem row_pb = para_pb.rowItems[l];
                                    if (!row_p.MyEquals(row_p, row_pb))
                                    {
                                        return true;
                                    }
                                    for (int m = 0; m < row_p.charItems.Count; m++)
                                    {
                                        CharItem ci_p = row_p.charItems[m];
                                        CharItem ci_pb = row_pb.charItems[m];
                                        if (!ci_p.MyEquals(ci_p, ci_pb))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                        // Other object types are compared only by their ObjectID, which was
                        // already checked above.
                        default:
                            break;
                    }
                }
            }

            // Reaching here means no difference was found, i.e. the pages match the last saved
            // state.
            return false;

        }
        /// <summary>
        /// Key filter for numeric text boxes: Enter (13) and Backspace (8) pass, as do chars
        /// Char.IsNumber accepts, which includes Unicode numeric chars beyond 0 to 9. Everything
        /// else is marked handled so the box ignores it.
        /// </summary>
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsNumber(e.KeyChar)) && (e.KeyChar != (char)13) && (e.KeyChar != (char)8))
                e.Handled = true;
        }



        /// <summary>
        /// Returns false when the save dialog is cancelled or writing throws, true otherwise.
        /// Writes the GUID, version number and page list with BinaryFormatter, then refreshes the
        /// comparison snapshots.
        /// </summary>
        private bool SaveFile()
        {
            bool result = true;
            // Only the two known languages set a title; any other language keeps the dialog's
            // current title.
            if (Language == LanguageDef.LAN_CHS)
            {
                saveFileDialog.Title = "保存";
            }
            else if (Language == LanguageDef.LAN_EN)
            {
                saveFileDialog.Title = "Save";
            }
            // The dialog appears only for a document with no path yet; later saves overwrite
            // _strFullDocPath directly.
            if (_strFullDocPath == string.Empty)
            {
                // The suggested name is the window caption up to the first '-', e.g. "Label1 -
                // Editor" gives "Label1 ".
                saveFileDialog.FileName = this.Text.Substring(0, this.Text.IndexOf('-'));
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    _strFullDocPath = saveFileDialog.FileName;
                }
                else
                {
                    return false;
                }
            }
            try
            {
                // Trims the list capacity before serialization.
                _pageItems.TrimToSize();
                // Copies per-page settings from the static GText and RowItem tables, indexed by
                // the page's Index, into the page object so they are saved with it.
                foreach (GPageItem p in _pageItems)
                {
                    p.IsAuto = 0;
                    p.IsAuto = RowItem.selectauto[p.Index];
                    p.RepRecord = GText.repeat_record[p.Index];
                    p.DigitType = GText.DigitTypeRecord[p.Index];
                    p.InsertZero.Clear();
                    // ArrayList.Clone is shallow, but it gives the page its own list, so later
                    // changes to the static table's list don't change the saved page's list.
                    p.InsertZero = (ArrayList)GText.InsertZeroNum[p.Index].Clone();
                    p.NupCount = GText.nupcountvalue[p.Index];
                    p.RecordFont = GText.RecordFont[p.Index];
                    p.GraphicsItems.TrimToSize();
                }
                // Any stream still held from before is closed before the path is reopened for
                // writing.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }

                // FileMode.Create creates the file or truncates an existing one.
                _fsCurrentFile = new FileStream(_strFullDocPath, FileMode.Create);
                BinaryFormatter _binFormatter = new BinaryFormatter();
                // The custom binder is set before writing. The order GUID, version, pages is the
                // order a reader must deserialize in.
                _binFormatter.Binder = new LegacyTpsBinder();
                _binFormatter.Serialize(_fsCurrentFile, FILE_GUID);
                _binFormatter.Serialize(_fsCurrentFile, FILE_VERSION_NUMBER);

                _binFormatter.Serialize(_fsCurrentFile, _pageItems);
                _fsCurrentFile.Flush();

                // Refreshes the snapshots only after a successful write. Pages are copied one by
                // one with Copy, so later edits to _pageItems leave _pageItems_Before untouched.
                _pgSetup_Before = _pgSetup.Clone();
                _pageItems_Before.Clear();
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    // The empty GPageItem made here is replaced at once by the Copy result.
                    GPageItem gpageitem = new GPageItem();
                    gpageitem = ((GPageItem)_pageItems[i]).Copy();
                    _pageItems_Before.Add(gpageitem);
                }
                // The caption becomes the file name without directory or extension plus a suffix
                // that depends on language. E.g. "C:\a\b.tps": last separator at 4, '.' at 6,
                // Substring(5, 6-4-1) gives "b".
                if (Language == LanguageDef.LAN_CHS)
                {
                    this.Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) + 1,
                    _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) - 1) + " - TP Editor";
                }
                else
                {
                    this.Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) + 1,
                    _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) - 1) + " - TP-E Editor";
                }
                // Closes the stream on the success path; the catch block closes it on failure.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
            }
            catch (Exception ex)
            {
                // If the exception happens before the snapshot refresh, the snapshots keep their
                // old values, so the change checks still report unsaved work.
                MessageBox.Show(ex.Message);
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
                result = false;
            }
            // Both paths above have already set the stream to null, so this final check only acts
            // if one of them left it open.
            if (_fsCurrentFile != null)
            {
                _fsCurrentFile.Close();
                _fsCurrentFile.Dispose();
                _fsCurrentFile = null;
            }
            return result;
        }

        /// <summary>
        /// Uses the form's current _ptMargin as the margin.
        /// </summary>
        private Region GetPageSetupRgn(PageSetupInfo pgSetup)
        {
            return GetPageSetupRgn(pgSetup, _ptMargin);
        }
        /// <summary>
        /// The region starts at the origin and covers the page size in points plus the margin plus
        /// 3 on each axis. E.g. a 200x100 page with margin (10,5) gives 213x108.
        /// </summary>
        private Region GetPageSetupRgn(PageSetupInfo pgSetup, PointF pfMargin)
        {
            SizeF sz = pgSetup.GetPageSeizeInPoint();
            sz.Width += pfMargin.X + 3;
            sz.Height += pfMargin.Y + 3;
            return new Region(new RectangleF(new Point(0, 0), sz));
        }
        #region Vellevia TP76E & TP76i
        //TP76E
        private void EnumerateDevs()
        {
            // The list is rebuilt on each call. If a HID path exists, only that one device is
            // checked against two accepted names and the method stops. USB enumeration runs only
            // when no HID path is found, so a HID device with another name leaves the list empty.
            _devList.Clear();

            string devPath = HidUsbCtrlFunc.GetFirstDevPath();
            if (!string.IsNullOrEmpty(devPath))
            {
                DevInfo devInfo = new DevInfo(devPath);
                if (devInfo.DevName == "Vellevia TP76E" || devInfo.DevName == "Vellevia TP86E")
                {
                    _devList.Add(devInfo);
                    return;
                }
            }
            else
            {
                // Passes EnumDevCallBack, which appends a DevInfo for each path it receives whose
                // device name is one of two accepted names.
                UsbCtrlFunc.EnumrateTpDevs(EnumDevCallBack);
            }
        }
        //TP76i
        private void EnumDevCallBack(string devPath)
        {
            // Adds the device only when its name matches one of two accepted names; the list is
            // not checked for duplicates.
            DevInfo devInfo = new DevInfo(devPath);
            if (devInfo.DevName == "Vellevia TP80" || devInfo.DevName == "Vellevia TP76i")
            {
                _devList.Add(devInfo);
            }
        }
        #endregion

        //预览
        private void mniFilePreview_Click(object sender, EventArgs e)
        {
            // A pending count change is applied first, and the preview is abandoned if
            // fun_nupvaluechange returns false.
            if (nupcountvalue_Bel)
            {
                if (!fun_nupvaluechange()) { return; }
            }

            frmPreview frm = new frmPreview(this);
            frm.Language = Language;


            // temp holds the pages handed to preview and print. is_add records whether page i has
            // already added its own copies; if not, the plain copy ts is added once at the end.
            ArrayList temp = new ArrayList();
            bool is_add = false;
            for (int i = 0; i < _pageItems.Count; i++)
            {
                //把每个item复制给ts
                var ts = ((GPageItem)_pageItems[i]).Copy();
                // Only text items on the copied page decide whether extra copies are produced.
                for (int j = 0; j < ts.GraphicsItems.Count; j++)
                {
                    var itw = (GBase)ts.GraphicsItems[j];
                    if (itw.ObjectID == ObjectIDs.TEXT)
                    {
                        var tw = (GText)itw;
                        // DigitTypeRecord and nupcountvalue are read here by list position i,
                        // while SaveFile reads them by each page's Index.
                        if (tw.HasSN)
                        {
                            //如果是选择数字的情况下
                            if (GText.DigitTypeRecord[i] == 1)
                            {
                                // Digit type 1 adds ts unchanged, then nupcountvalue[i]-1 fresh
                                // copies, calling IncreaseSN ji times on every text item of copy
                                // ji. E.g. a count of 3 gives the base page, a copy advanced once
                                // and a copy advanced twice.
                                is_add = true;
                                temp.Add(ts);
                                for (int ji = 1; ji < GText.nupcountvalue[i]; ji++)
                                {
                                    var srs = ((GPageItem)_pageItems[i]).Copy();
                                    for (int k = 0; k < srs.GraphicsItems.Count; k++)
                                    {
                                        var it = (GBase)srs.GraphicsItems[k];
                                        if (it.ObjectID == ObjectIDs.TEXT)
                                        {
                                            var t = (GText)it;
                                            for (int l = 0; l < ji; l++)
                                            {

                                                t.IncreaseSN();
                                            }
                                        }
                                    }
                                    temp.Add(srs);
                                }
                            }
                            else if (GText.DigitTypeRecord[i] == 0)
                            {
                                // Digit type 0 produces the same number of pages, but the copies
                                // are unchanged. Each copy is added once if it has any text item;
                                // the break stops after the first one.
                                is_add = true;
                                temp.Add(ts);
                                for (int ji = 1; ji < GText.nupcountvalue[i]; ji++)
                                {
                                    var srs = ((GPageItem)_pageItems[i]).Copy();
                                    for (int k = 0; k < srs.GraphicsItems.Count; k++)
                                    {
                                        var it = (GBase)srs.GraphicsItems[k];
                                        if (it.ObjectID == ObjectIDs.TEXT)
                                        {
                                            temp.Add(srs);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // For each non-blank string in SNTextList, a fresh copy of the page is
                        // made in which the character with code 8470 is replaced by that string's
                        // characters.
                        if (tw.IsSelectSN)
                        {
                            is_add = true;
                            bool has = false;
                            // Both a non-null list and tw.Length above zero are needed before any
                            // copy is made.
                            if (tw.SNTextList != null && tw.Length > 0)
                            {
                                foreach (string str in tw.SNTextList)
                                {
                                    if (!string.IsNullOrWhiteSpace(str))
                                    {
                                        var srs = ((GPageItem)_pageItems[i]).Copy();
                                        for (int k = 0; k < srs.GraphicsItems.Count; k++)
                                        {
                                            var it = (GBase)srs.GraphicsItems[k];
                                            if (it.ObjectID == ObjectIDs.TEXT)
                                            {
                                                CharItem ci = null;
                                                int index = 0, addx = 0, xw = 0, bb = 0;
                                                var t = (GText)it;
                                                int chpa = 0;
                                                // Searches the first row of every paragraph. Each
                                                // match found is removed, and the last match sets
                                                // the paragraph, insertion index and template
                                                // character.
                                                for (int pda = 0; pda < t.paragraphitem.Count; pda++)
                                                {
                                                    if (t.paragraphitem.Count > 0 && t.paragraphitem[pda].rowItems.Count > 0 && t.paragraphitem[pda].rowItems[0].charItems.Count > 0)
                                                    {
                                                        for (int dai = 0; dai < t.paragraphitem[pda].rowItems[0].charItems.Count; dai++)
                                                        {
                                                            if (t.paragraphitem[pda].rowItems[0].charItems[dai].Data == 8470)
                                                            {
                                                                has = true;
                                                                chpa = pda;
                                                                index = dai;
                                                                ci = t.paragraphitem[pda].rowItems[0].charItems[dai].Copy();
                                                                // Inserted chars start 2 right of the marker's X and
                                                                // step by half the marker's width. E.g. X=100 and
                                                                // width 20 put them at 102, 112, 122.
                                                                addx = ci.X + 2;
                                                                xw = t.paragraphitem[pda].rowItems[0].GetCharWidth(dai) / 2;
                                                                t.paragraphitem[pda].rowItems[0].charItems.RemoveAt(dai);
                                                            }
                                                        }
                                                    }
                                                }
                                                if (ci != null)
                                                {
                                                    int cis = 0;
                                                    foreach (char c in str.ToCharArray())
                                                    {
                                                        CharItem ch = ci.Copy();
                                                        ch.Data = c;
                                                        ch.X = addx;
                                                        // Each inserted char copies the marker's formatting
                                                        // with only Data and X changed; inserting at index
                                                        // keeps them in string order.
                                                        t.paragraphitem[chpa].rowItems[0].charItems.Insert(index, ch);
                                                        addx += xw;
                                                        // bb is the shift for the chars after the insertion:
                                                        // the first inserted char subtracts xw and each
                                                        // further one adds xw, so n chars give (n-2)*xw.
                                                        // E.g. 3 chars with xw=10 give bb=10.
                                                        if (cis == 0) { bb -= xw; }
                                                        else if (cis > 0)
                                                        { bb += xw; }
                                                        index++;
                                                        cis++;
                                                    }

                                                    // The original chars after the inserted ones move
                                                    // right by bb+2.
                                                    if (t.paragraphitem[chpa].rowItems[0].charItems.Count > index)
                                                    {
                                                        for (int t1 = index; t1 < t.paragraphitem[chpa].rowItems[0].charItems.Count; t1++)
                                                        {
                                                            CharItem ch = t.paragraphitem[chpa].rowItems[0].charItems[t1];
                                                            ch.X += bb + 2;
                                                        }
                                                    }
                                                    // A copy is added only when the marker was found in
                                                    // it.
                                                    temp.Add(srs);
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            // When no string produced a marker, the serial-list flags are cleared
                            // on ts's text item, which is a copy and not the item in _pageItems.
                            if (!has)
                            {
                                tw.IsSelectSN = false;
                                tw.SNTextList = new List<string>();
                                
                            }
                        }
                    }
                }
                // Pages that produced no copies are previewed once as their plain copy. is_add is
                // reset for the next page.
                if (!is_add)
                {
                    temp.Add(ts);
                    
                }
                is_add = false;
            }

            // The preview receives the expanded list, and page-setup changes made in it go through
            // Preview_pgSetupCallBack.
            frm.CopyData(temp);
            frm.PageSetupCallBack = Preview_pgSetupCallBack;
            // Printing starts only when the preview closes with OK.
            if (frm.ShowDialog(this) == DialogResult.OK)
            {

                // One copy, no serial number, and page indexes 0 to _pageItems.Count-1 of the
                // original pages, even though temp may hold more pages than that.
                PTDatas tset = new PTDatas();
                tset.Copy = 1;
                tset.Count = 1;
                tset.HasSN = false;
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    tset.PageIndexs.Add(i);
                }
                // Lets pending window messages run after the preview closes and before devices are
                // enumerated.
                Application.DoEvents();
                EnumerateDevs();
                frmPrintCtrl printCtrl = new frmPrintCtrl();
                printCtrl.Language = Language;
                printCtrl.DevList = _devList;
                printCtrl.PrintSetup = tset;
                printCtrl.PageMargin = _ptMargin;
                // The print control gets a shallow clone of temp, so it holds the same page
                // objects as the preview.
                printCtrl.PageItems = (ArrayList)temp.Clone();
                printCtrl.ShowDialog(this);
            }
            // Runs whether or not printing happened: it resets the static RowItem value and
            // repaints the main view.
            RowItem.delegate_type = 0;
            pnlView.Invalidate();
        }
    }
}

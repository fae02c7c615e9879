/*
 * Builds a binary printer file from a range of pages and also handles inserting barcodes,
 * bulk-loading images and removing sequence-number marks on the current page. The export handler
 * works in two passes over the selected pages. The first pass counts pages that carry printable
 * text. The second pass fills a list of per-page descriptors and one shared content byte list.
 * Both are then written after a fixed text signature and a 10-byte common header. The insert
 * handlers edit `_pageItems` at `_nCurrentPage` and then repaint `pnlView`, so they rely on that
 * index being valid for the page list.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text;
using System.IO;
using System.Windows.Forms;
using ElnoRa;
using PageSetup;
using Microsoft.Win32;
using MyGraphics;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region 导出
        /// <summary>
        /// Start and end page numbers outside 1.._nMaxPageCnt fall back to the full range. For
        /// example, with 5 pages and a start of 0, the start becomes 1. If start ends up greater
        /// than end, neither page loop runs, and the "no content" message is shown.
        /// </summary>
        private void mniFileExport_Click(object sender, System.EventArgs e)
        {
            // Counts at most one per page: the `m_length == pageStart` test stops further text
            // objects on a page once one has been counted.
            int m_length = 0;
            if (this._nMaxPageCnt < 1)
            {
                // Keeps the dialog's page range at least 1 even for an empty document.
                this._nMaxPageCnt = 1;
            }
            frmExport frm = new frmExport(0, _nMaxPageCnt, Language);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                int start, end;
                if (frm.Start < 1 || frm.Start > _nMaxPageCnt)
                {
                    start = 1;
                }
                else
                {
                    start = frm.Start;
                }
                if (frm.End < 1 || frm.End > _nMaxPageCnt)
                {
                    end = _nMaxPageCnt;
                }
                else
                {
                    end = frm.End;
                }
                // 导出有效页数
                for (int i = start - 1; i < end; i++)
                {
                    GPageItem pageItems = (GPageItem)this._pageItems[i];
                    int pageStart = m_length;
                    foreach (GBase gb in pageItems.GraphicsItems)
                    {
                        if (gb.ObjectID == ObjectIDs.OT_TEXT && m_length == pageStart)
                        {
                            GText gt = (GText)gb;
                            foreach (ParagraphItem pi in gt.paragraphitem)
                            {
                                if (pi.ToString().Trim() != "")
                                {
                                    m_length = m_length + 1;
                                    break;
                                }
                            }
                        }
                    }
                }
                // When the language is neither Chinese nor English, no message is shown and
                // execution continues into the build, which then ends in the second "no content"
                // branch.
                if (m_length == 0)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("无可导出内容！");
                        return;
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show("No Content!");
                        return;
                    }
                }
                // Cut is read before Close so the dialog's value is taken while the form is still
                // open.
                int cut = frm.Cut;
                frm.Close();
                //文件头信息
                List<FileInf_Struct> fileinf = new List<FileInf_Struct>();
                //文件数据内容
                List<byte> content = new List<byte>();
                //初始化内容长度=0
                int content_len = 0;
                //初始化文件header
                FileCom_Struct file_header = new FileCom_Struct();

                // Mat is derived from the current format and width combo-box indexes through
                // findmat and stored in one byte.
                file_header.Mat = (byte)findmat(this.cmbFormat.SelectedIndex, this.cmbWidth.SelectedIndex);
                file_header.Cut = (byte)cut;
                file_header.indexsn = 0;
                file_header.buchanint = 0;
                file_header.buchandec = 0;
                // m_length counts pages that have a text object with a non-empty paragraph, capped at 200.
                // Export stops once that many page entries have been built.
                file_header.pitchnum = (byte)Math.Min(m_length, 200);
                file_header.Palie = 0;
                file_header.Ziju = 0;

                // head_count counts descriptors actually built. isvalid and after_startposx carry
                // per-page state and are reset only after a valid page has been emitted.
                int head_count = 0;
                bool isvalid = false;
                float after_startposx = 0;
                //获取有效页面
                for (int i = start - 1; i < end; i++)
                {
                    GPageItem pageItems = (GPageItem)this._pageItems[i];
                    GText gt = null;
                    // If a page has several text objects with text, gt ends as the last one.
                    // after_startposx takes the largest font size seen across all of them.
                    foreach (GBase gb in pageItems.GraphicsItems)
                    {
                        if (gb.ObjectID == ObjectIDs.OT_TEXT)
                        {

                            GText cur = (GText)gb;
                            foreach (ParagraphItem pi in cur.paragraphitem)
                            {
                                if (pi.ToString().Trim() != "")
                                {
                                    int m = 0;
                                    // Only the first row of each paragraph is examined, both here
                                    // and during encoding.
                                    for (; m < pi._rowItems[0]._charItems.Count; m++)
                                    {
                                        after_startposx = Math.Max(cur.GetFont(pi._rowItems[0]._charItems[m].FontIndex).FontSize, after_startposx);
                                    }
                                    isvalid = true;
                                    gt = cur;
                                }
                            }
                        }
                    }
                    if (isvalid == true)
                    {
                        bool trim = false, rebi = false, underline = false, underlinebi = false;

                        // Palie and Ziju are shared header fields, so the last emitted page
                        // decides them. An alignment other than left or right leaves Palie at its
                        // earlier value.
                        if (gt.textalign == TextAlign.TA_RIGHT) file_header.Palie = 0x00;
                        else if (gt.textalign == TextAlign.TA_LEFT) file_header.Palie = 0x01;
                        file_header.Ziju = (byte)getzijuindex((int)gt.TextJustification);

                        FileInf_Struct single_color_message = new FileInf_Struct();

                        // stadr and hao are both the page's offset from the chosen start page. For
                        // example, page index 4 with start 3 gives 2.
                        single_color_message.stadr = (byte)(i - (start - 1));//页的起始地址
                        single_color_message.hao = (byte)(i - (start - 1));//页序号
                        single_color_message.width = (byte)pageItems.PageSetup.PageSize.Length; //页物理宽度
                        // repeat_record is indexed by the absolute page index i, not by the offset
                        // inside the export range.
                        single_color_message.repet = (byte)GText.repeat_record[i];//重复打印次数

                        //左放大倍数
                        single_color_message.desreg = findfontsize(GetFontTextByFontSize((int)after_startposx));
                        single_color_message.desreg = single_color_message.desreg << 4;//页描述符复位值
                        if (gt != null)
                        {
                            // Bit 3 marks a two-row text object, and bit 2 marks vertical text.
                            // Bits 0 and 1 are set later from the rim and underline scan.
                            if (gt.RowCount == 2)
                            {
                                single_color_message.desreg = single_color_message.desreg | 0x08;//多行多列
                            }
                            if (gt.VerticalText)
                            {
                                single_color_message.desreg = single_color_message.desreg | 0x04;//竖排标记
                            }
                        }


                        single_color_message.bytelen = 0;


                        if (gt != null)
                        {
                            // ijdx counts every paragraph, including empty ones. So a 0x0D byte is
                            // written only before the paragraph at index 1, and only when that
                            // paragraph has text.
                            int ijdx = 0;
                            foreach (ParagraphItem pi in gt.paragraphitem)
                            {
                                if (pi.ToString().Trim() != "")
                                {

                                    if (ijdx == 1)
                                    {
                                        content.Add(0x0D);//"回车"
                                        content_len++;
                                        single_color_message.bytelen += 1;
                                    }

                                    for (int j = 0; j < pi._rowItems[0]._charItems.Count; j++)
                                    {

                                        // trim stays true only while every character met on this
                                        // page has hasrim. The first character without it sets
                                        // rebi, which keeps trim false for the rest of the page.
                                        // underline follows the same rule with underlinebi.
                                        if (pi._rowItems[0]._charItems[j].hasrim)
                                        {
                                            if (!rebi) trim = true;
                                        }
                                        else
                                        {
                                            trim = false;
                                            rebi = true;
                                        }

                                        if (pi._rowItems[0]._charItems[j].hasunderline)
                                        {
                                            if (!underlinebi) underline = true;
                                        }
                                        else
                                        {
                                            underline = false;
                                            underlinebi = true;
                                        }

                                        // Superscript and subscript characters are written as a
                                        // marker byte (0x95 or 0x96) followed by the low byte of
                                        // the character. Each adds 2 to bytelen.
                                        if (pi._rowItems[0]._charItems[j].subsup == 1)//判断是否是上标
                                        {
                                            content.Add(0x95);
                                            content_len++;
                                            single_color_message.bytelen += 1;
                                            content.Add((byte)(pi._rowItems[0]._charItems[j].Data));
                                            content_len++;
                                            single_color_message.bytelen += 1;
                                        }
                                        else if (pi._rowItems[0]._charItems[j].subsup == 2)//判断是否是下标
                                        {
                                            content.Add(0x96);
                                            content_len++;
                                            single_color_message.bytelen += 1;
                                            content.Add((byte)(pi._rowItems[0]._charItems[j].Data));
                                            content_len++;
                                            single_color_message.bytelen += 1;
                                        }
                                        else if (pi._rowItems[0]._charItems[j].hassn)//判断是否是序列号
                                        {
                                            // A sequence-number letter is written as a range from
                                            // the letter to the letter plus nupcountvalue[i] minus
                                            // 1. For example, 'c' with a count of 5 gives 0x9a,
                                            // 'c', 'g', 0x9a.
                                            if (IsLetter(pi._rowItems[0]._charItems[j].Data.ToString()))//判断是否是单个字母
                                            {
                                                char data_snstr = pi._rowItems[0]._charItems[j].Data;
                                                if (data_snstr >= 'a' && data_snstr <= 'z')
                                                {
                                                    content.Add(0x9a);//小写字母的范围起始地址
                                                    content.Add((byte)(data_snstr));
                                                    content.Add((byte)(data_snstr + GText.nupcountvalue[i] - 1));
                                                    content.Add(0x9a);//小写字母的范围结束地址
                                                }
                                                else
                                                {
                                                    content.Add(0x99);//大写字母的范围起始地址
                                                    content.Add((byte)(data_snstr));
                                                    content.Add((byte)(data_snstr + GText.nupcountvalue[i] - 1));
                                                    content.Add(0x99);//大写字母的范围结束地址
                                                }
                                                content_len = content_len + 4;
                                                single_color_message.bytelen += 4;
                                            }
                                            else if (IsFloat(pi._rowItems[0]._charItems[j].Data.ToString()))//判断是否是数字
                                            {
                                                string str = "";
                                                // Gathers all consecutive hassn characters into one
                                                // number string. j is then stepped back one so the
                                                // outer for loop's increment lands on the first
                                                // character after the run.
                                                while (j < pi._rowItems[0]._charItems.Count)
                                                {
                                                    if (pi._rowItems[0]._charItems[j].hassn == true)
                                                    {
                                                        str += (pi._rowItems[0]._charItems[j].Data.ToString());
                                                        j = j + 1;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                                j = j - 1;
                                                // The range is written as two 16-bit big-endian
                                                // values between 0x97 markers. For example, "0123"
                                                // with a count of 10 gives 123..132, which is
                                                // written as 0x97 0x00 0x7B 0x00 0x84 0x97.
                                                int snint = Convert.ToInt32(str);
                                                int eint = snint + GText.nupcountvalue[i] - 1;
                                                content.Add(0x97);//数字范围起始地址
                                                content.Add((byte)((snint & 0xff00) >> 8));
                                                content.Add((byte)(snint & 0xff));
                                                content.Add((byte)((eint & 0xff00) >> 8));
                                                content.Add((byte)(eint & 0xff));
                                                content.Add(0x97);//数字范围结束地址

                                                content_len = content_len + 6;
                                                single_color_message.bytelen += 6;
                                            }
                                        }
                                        else
                                        {

                                            // Non-Chinese characters are written as the low byte
                                            // of their UTF-16 value. Chinese characters are
                                            // written as their two GB2312 bytes.
                                            if (!pi._rowItems[0]._charItems[j].IsChineseCharacters)
                                            {
                                                content.Add((byte)pi._rowItems[0]._charItems[j].Data);
                                                content_len++;
                                                single_color_message.bytelen += 1;
                                            }
                                            else
                                            {
                                                byte[] tempbyte = System.Text.Encoding.GetEncoding("gb2312").GetBytes(pi._rowItems[0]._charItems[j].Data.ToString());
                                                if (tempbyte != null)
                                                {
                                                    content.Add(tempbyte[0]);
                                                    content_len++;
                                                    content.Add(tempbyte[1]);
                                                    content_len++;
                                                    single_color_message.bytelen += 2;
                                                }
                                            }
                                        }
                                    }
                                }
                                ijdx++;
                            }
                            // The 0x0A page separator is counted in content_len but not in the
                            // page's bytelen.
                            content.Add(0x0A);//"换行"
                            content_len++;
                        }
                        // Rim takes precedence: underline sets bit 1 only when trim did not set
                        // bit 0.
                        if (trim)
                        {
                            single_color_message.desreg = single_color_message.desreg | 0x01;
                        }
                        else if (underline)
                        {
                            single_color_message.desreg = single_color_message.desreg | 0x02;
                        }

                        fileinf.Add(single_color_message);
                        head_count++;
                        isvalid = false;
                        after_startposx = 0;
                    }
                    // Stops once the capped pitchnum of descriptors has been built. With the 200
                    // cap, later valid pages are not exported.
                    if (head_count == file_header.pitchnum)
                    {
                        break;
                    }
                }



                // A single 0x00 terminates the content block and is included in totallen.
                content.Add(0x00);//结束
                content_len++;
                file_header.totallen = content_len;
                if (head_count == 0)//如果头数等于0表示没得导出内容！
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show("无导出内容！");
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show("No Content!");
                    }
                }
                else  //成功导出部分
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        saveFileDialog_Export.Title = "导出本机";
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        saveFileDialog_Export.Title = "Export";
                    }

                    if (saveFileDialog_Export.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    // FileMode.Create replaces any existing file at the chosen path.
                    FileStream fs = new FileStream(saveFileDialog_Export.FileName, FileMode.Create, FileAccess.ReadWrite);

                    //写头
                    string str_head = "Tp series printer files v1.00";
                    // The signature text and the three zero bytes that follow take 32 bytes, so
                    // the common header begins at offset 32.
                    byte[] bytes_head = System.Text.Encoding.GetEncoding("gb2312").GetBytes(str_head);
                    fs.Write(bytes_head, 0, bytes_head.Length);
                    //填充内容
                    byte[] content_head = new byte[3];
                    Array.Clear(content_head, 0, 3);
                    fs.Write(content_head, 0, 3);
                    //公共文件头内容写入fs
                    byte[] file_header_byte = new byte[10];
                    file_header_byte[0] = file_header.Mat;
                    file_header_byte[1] = file_header.Cut;
                    file_header_byte[2] = file_header.Palie;
                    file_header_byte[3] = file_header.Ziju;
                    file_header_byte[4] = file_header.pitchnum;
                    file_header_byte[5] = file_header.indexsn;
                    file_header_byte[6] = file_header.buchanint;
                    file_header_byte[7] = file_header.buchandec;
                    // totallen is stored little-endian in two bytes, so only its low 16 bits reach
                    // the file.
                    file_header_byte[8] = (byte)(file_header.totallen & 0xff);
                    file_header_byte[9] = (byte)((file_header.totallen & 0xff00) >> 8);
                    fs.Write(file_header_byte, 0, 10);
                    // Each page descriptor is 8 bytes: stadr as two little-endian bytes, hao,
                    // width, desreg as two little-endian bytes, repet and bytelen. Since stadr was
                    // assigned from a byte cast, its high byte is zero.
                    for (int i = 0; i < head_count; i++)
                    {
                        Array.Clear(file_header_byte, 0, 10);
                        file_header_byte[0] = (byte)(fileinf[i].stadr & 0xff);
                        file_header_byte[1] = (byte)((fileinf[i].stadr & 0xff00) >> 8);
                        file_header_byte[2] = fileinf[i].hao;
                        file_header_byte[3] = fileinf[i].width;
                        file_header_byte[4] = (byte)(fileinf[i].desreg & 0xff);
                        file_header_byte[5] = (byte)((fileinf[i].desreg & 0xff00) >> 8);
                        file_header_byte[6] = fileinf[i].repet;
                        file_header_byte[7] = fileinf[i].bytelen;
                        fs.Write(file_header_byte, 0, 8);
                    }
                    //写内容的数据
                    byte[] content_byte = new byte[content.Count];
                    for (int i = 0; i < content_byte.Length; i++)
                    {
                        content_byte[i] = content[i];
                    }
                    fs.Write(content_byte, 0, content_byte.Length);
                    fs.Close();
                }
            }
        }
        #endregion
        /// <summary>
        /// The toolbar button reuses the menu handler and passes null sender and event arguments.
        /// </summary>
        private void tsbInsertBarCode_Click(object sender, System.EventArgs e)
        {
            mniInsertBarCode_Click_1(null, null);
        }

        /// <summary>
        /// Opens the barcode dialog on a clone of the page setup, so the dialog does not edit the
        /// live _pgSetup.
        /// </summary>
        private void mniInsertBarCode_Click_1(object sender, System.EventArgs e)
        {
            frmBarCode dlg = new frmBarCode();
            dlg.PageSetup = this._pgSetup.Clone();
            dlg.ValidSize = this._pgSetup.GetSubPageValidSize();
            dlg.Language = Language;
            // With automatic page length, the valid width passed to the dialog is set to -1 and
            // the height is kept.
            if (this._pgSetup.AutoLength)
            {
                dlg.ValidSize = new SizeF(-1, dlg.ValidSize.Height);
            }
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                float rightvlue = 0;
                // Every text object on the current page is switched to left alignment before its
                // bound is read. rightvlue ends as the rightmost text edge, or 0 when the page has
                // no text.
                foreach (GBase gb in ((GPageItem)this._pageItems[this._nCurrentPage]).GraphicsItems)
                {
                    if (gb.ObjectID == ObjectIDs.OT_TEXT)
                    {
                        GText gt = (GText)gb;
                        gt.SetTextAlign(TextAlign.TA_LEFT);
                        rightvlue = Math.Max(rightvlue, gt.GetBound().Right);
                    }
                }

                BarCode gr = dlg.BarCodeOutput;
                // The barcode's Y position is the first sub-page's Y plus the page rectangle's Y
                // plus 1. Its X is placed one unit to the right of the rightmost text.
                PointF pointf = this._pgSetup.GetSubPageLocation(0);
                pointf.Y = pointf.Y + ((GPageItem)this._pageItems[this._nCurrentPage]).PageRect.Y + 1;
                pointf.X = pointf.X + ((GPageItem)this._pageItems[this._nCurrentPage]).PageRect.X;
                // offset is the distance from the sub-page's left edge to the rightmost text,
                // measured before X is moved. It feeds the page-length calculation below.
                float offset = rightvlue - pointf.X;
                pointf.X = rightvlue + 1;
                gr.Position = pointf;
                gr.IsSelected = false;
                gr.Zoom(this._fZoom);
                ((GPageItem)this._pageItems[this._nCurrentPage]).GraphicsItems.Insert(0, gr);
                pnlView.Invalidate(RegionToClient(gr.GetRgn()));
                // The new page length is (barcode width + offset + 3) / 4 plus the left and right
                // margins. For example, a width of 100 and an offset of 40 give 35.75 plus the
                // margins.
                this.nudLength.Value = (decimal)((((BarCode)gr).GetBound().Width + offset + 3) / 4 + this._pgSetup.PageMargin.fLeft + this._pgSetup.PageMargin.fRight);
                // The preview is refreshed after the length change, and UpdataPageLen then applies
                // the new length.
                RefreshPreview(this._nCurrentPage);
                UpdataPageLen();
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {

        }

        private void cb_underline_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cb_trim_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cb_font_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads every readable image in a chosen folder onto consecutive pages, starting at the
        /// current page, with one image per page.
        /// </summary>
        private void mniFileImages_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog filefolder = new FolderBrowserDialog();
            filefolder.ShowNewFolderButton = false;//不允许新建文件夹
            if (filefolder.ShowDialog() == DialogResult.OK)
            {
                string path = filefolder.SelectedPath;
                DirectoryInfo folder = new DirectoryInfo(path);
                FileInfo[] files = folder.GetFiles();
                // GetFiles checks that the folder has at least one file. The loop that follows
                // walks Directory.GetFileSystemEntries, which also lists subfolders.
                if (files.Length != 0)//文件夹不为空
                {
                    List<string> filename = new List<string>();
                    foreach (string file in Directory.GetFileSystemEntries(path))
                    {
                        Image filetest;
                        try
                        {
                            // An entry that Image.FromFile cannot open, such as a folder or a
                            // non-image file, is skipped by the catch.
                            filetest = Image.FromFile(file);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        ///   判断是否是图片
                        if (((File.Exists(file)) && (filetest.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))) ||
                            (filetest.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif)) ||
                            (filetest.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png)) ||
                            (filetest.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp)))
                        {
                            filename.Add(file);
                        }
                    }
                    // When the images outnumber the pages from the current one to the end,
                    // UpdatePageRow is asked to add the difference. For example, 8 images with 3
                    // pages left adds 5.
                    int avaibleusepagecount = this._nMaxPageCnt - this._nCurrentPage;
                    if (filename.Count > avaibleusepagecount)
                    {
                        int addnum = filename.Count - avaibleusepagecount;
                        UpdatePageRow(addnum);
                    }

                    for (int i = 0; i < filename.Count; i++)
                    {
                        GPageItem item = (GPageItem)this._pageItems[this._nCurrentPage + i];
                        GImage gr = new GImage();
                        // Each image is loaded again from its path for the page object, separately
                        // from the test load above.
                        gr.Image = System.Drawing.Image.FromFile(filename[i]);
                        gr.Location = item.PageValidRect.Location;
                        SizeF size = new SizeF();
                        // The size is clamped to the page's valid area, with one unit less on the
                        // width. For example, a 500×300 image on a 400×200 area becomes 399×200.
                        size.Width = Math.Min(gr.Image.Size.Width, item.PageValidSize.Width - 1);
                        size.Height = Math.Min(gr.Image.Size.Height, item.PageValidSize.Height);
                        gr.Size = size;
                        gr.IsSelected = false;
                        gr.Zoom(this._fZoom);
                        item.GraphicsItems.Add(gr);
                    }
                    pnlView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Acts only on the current page, and only on text objects whose sequence number is marked
        /// as selected.
        /// </summary>
        private void popDeleteSN_Click(object sender, EventArgs e)
        {
            if (this._nCurrentPage < this._nMaxPageCnt)
            {
                GPageItem pageitem = (GPageItem)this._pageItems[this._nCurrentPage];
                if (pageitem.GraphicsItems != null && pageitem.GraphicsItems.Count > 0)
                {
                    foreach (object P in pageitem.GraphicsItems)
                    {
                        if (P is GText)
                        {
                            GText txtobj = P as GText;
                            if (txtobj != null)
                            {
                                if (txtobj.IsSelectSN)//判断是否是当前选中的序列号
                                {
                                    // Clearing IsSelectSN and replacing SNTextList with an empty
                                    // list drops the object's sequence-number state before its
                                    // marker characters are removed.
                                    txtobj.IsSelectSN = false;
                                    txtobj.SNTextList = new List<string>();
                                    for (int i = 0; i < txtobj.paragraphitem.Count; i++)
                                    {
                                        // Only the first row of each paragraph is scanned for
                                        // characters with the code 8470, matching the first-row
                                        // layout used by the export.
                                        if (txtobj.paragraphitem.Count > 0 &&
                                            txtobj.paragraphitem[i].rowItems.Count > 0 &&
                                            txtobj.paragraphitem[i].rowItems[0].charItems.Count > 0)
                                        {
                                            for (int j = 0; j < txtobj.paragraphitem[i].rowItems[0].charItems.Count; j++)
                                            {
                                                if (txtobj.paragraphitem[i].rowItems[0].charItems[j].Data == 8470)//判断去处是否有8470
                                                {
                                                    // RemoveAt shifts the later characters down while j
                                                    // still advances.
                                                    txtobj.paragraphitem[i].rowItems[0].charItems.RemoveAt(j);
                                                }
                                            }
                                        }
                                    }
                                    pnlView.Invalidate();
                                    // The page's entry in the static SNSectionCounts table, which
                                    // is keyed by page index, is dropped as well.
                                    if (GText.SNSectionCounts.ContainsKey(this._nCurrentPage))
                                    {
                                        GText.SNSectionCounts.Remove(this._nCurrentPage);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #region 资源释放
        /// <summary>
        /// 功能:资源释放
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            // The base form's cleanup always runs after them.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}

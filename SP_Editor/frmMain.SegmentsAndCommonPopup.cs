/*
 * Keeps the editor's columns (page items in _pageItems) consistent when their layout changes, and
 * handles the shared text context-menu commands. A column's auto length is recomputed from its
 * text width and pushed into that column's page setup, after which its text items are re-centred
 * or reset. Deleting a range of columns compacts every static per-column table in RowItem and
 * GText so that index k still refers to the k-th remaining column. It then removes the page items
 * and renumbers and moves up the columns that follow. The popup handlers read _curGText or the
 * first of _selectedItems, show a dialog and apply the result, while the font command walks a
 * range of pages with a progress bar shown and the form disabled. _pageItems, _nMaxPageCnt,
 * _nCurrentPage and _pgSetup are shared by these methods, and most changes end with pnlView
 * scrolled or invalidated.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data.OleDb;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security;
using System;



using MyGraphics;
using ElnoRa;
using System.Collections.Generic;
using PageSetup;
using FileTypeRegist;
using PrintSetup;

using System.Windows.Forms.VisualStyles;

namespace SP_Editor
{
	/// <summary>
	/// frmMain 的摘要说明。
	/// </summary>
	public partial class frmMain : Form
	{
        /*
        * 这个函数用于当设置好自动步骤再导入excel的时候的长度计算
        */
        private void setcurrentautoForImportExcel(int i)
        {
                // Only columns whose auto flag in RowItem.selectauto is exactly 1 are handled; any
                // other value leaves the column and the focus untouched. i must be a valid index
                // both into that array and into _pageItems.
                if(MyGraphics.RowItem.selectauto[i]==1)
                {//means we deal with col i
                  
                            // While _bInitializing is set, the length and layout work is skipped,
                            // but focus is still handed back to the view below.
                            if (!_bInitializing)
                            {
                                
                                MyGraphics.GPageItem pages;
                                MyGraphics.GPageItem page1 = (MyGraphics.GPageItem)_pageItems[i];
                                // Each text item overwrites _pgSetup.PageSize.Length, so with
                                // several texts on the page the last one in GraphicsItems decides
                                // the length.
                                foreach (GBase gbase in page1.GraphicsItems)
                                {
                                    if (gbase.ObjectID == ObjectIDs.Text)
                                    {
                                        MyGraphics.GText temptext = (GText)gbase;
                                        
                                        //get 文字的实际总长度
                                        int textlength=temptext.Width;
                                        // Text wider than autoreallen lengthens the page by a
                                        // quarter of the excess plus 0.5; e.g. autolen 30,
                                        // autoreallen 100 and width 140 give 30 + 40/4 + 0.5 =
                                        // 40.5. Otherwise the length falls back to autolen.
                                        if (textlength > autoreallen)
                                        {
                                            _pgSetup.PageSize.Length = autolen + (textlength-autoreallen)/4f+0.5f;
                                        }
                                        else
                                        {
                                            _pgSetup.PageSize.Length = (float)autolen;
                                        }

                                    }
                                 
                                }

                                /****修改列的pagesetup和pagemargin***/

                                pages = (MyGraphics.GPageItem)_pageItems[i];
                                // The page receives _pgSetup.Clone() rather than _pgSetup itself;
                                // a page with no text still gets _pgSetup with whatever length it
                                // already held.
                                pages.PageSetup = _pgSetup.Clone();

                                // Second pass: each text takes the page's margin, origin and valid
                                // size, read from the page after the new setup has been assigned.
                                foreach (GBase gbase in pages.GraphicsItems)
                                {
                                    if (gbase.ObjectID == ObjectIDs.Text)
                                    {
                                        GText gtext = ((GText)gbase);
                                        gtext.PageMargin = pages.PageMargin;
                                        gtext.PageOffset = pages.PageRect.Location;
                                        gtext.PageValidSize = pages.PageValidSize;
                                        if (gtext.textalign == TextAlign.MIDDLE)  //居中对齐
                                        {
                                            if (gtext.isDline)
                                            {
                                                gtext.doublelineOffsetWidth[0] = (int)(pages.Offset.X +
                                                                                    pages.AppendWidth +
                                                                                    (pages.PageSize.Width -
                                                                                    gtext.paragraphitem[0].Width) / 2.0f + 0.5f -
                                                                                    gtext.Position.X-(gtext.paragraphitem[0].Location.X-gtext.Position.X)
                                                                                    );
                                                gtext.doublelineOffsetWidth[1] = (int)(pages.Offset.X +
                                                                                    pages.AppendWidth +
                                                                                    (pages.PageSize.Width -
                                                                                    gtext.paragraphitem[1].Width) / 2.0f + 0.5f -
                                                                                    gtext.Position.X-(gtext.paragraphitem[1].Location.X-gtext.Position.X)
                                                                                    );
                                            }

                                            // The whole text is dragged by the horizontal distance
                                            // that centres its total width in the page, with no
                                            // vertical move; unlike the per-line shifts, no 0.5 is
                                            // added before the int cast.
                                            gbase.EndDrag((int)(pages.Offset.X +
                                            				pages.AppendWidth +
                                							(pages.PageSize.Width - gtext.Width) / 2f -
																			gtext.Position.X), 0);
                                        }
                                        else if (gtext.textalign == TextAlign.NORMAL)
                                        {
                                            // Left-aligned text drops any double-line shifts and
                                            // is given a zero drag.
                                            if (gtext.isDline)
                                            {
                                                gtext.doublelineOffsetWidth[0] = 0;
                                                gtext.doublelineOffsetWidth[1] = 0;
                                            }
                                            gbase.EndDrag(0, 0);
                                        }
                                    }
                                }

                                pnlView.Invalidate();
                            }

                            // Runs whenever the auto flag is 1, even during initialization: focus
                            // goes back to the view, and the current text, if any, is re-focused.
                            SetFocus2View();
                            if (_curGText != null)
                            {
                                _curGText.ReFocus();
                            }
                            
                   }   
        }

        /*******************************************************
         * 用于删除binding以后的空的列
        **********************/
        private void DeleteSegement(int start, int end)
        {
            // end is exclusive, so defnum is the number of columns removed. Deletion only happens
            // when at least one column would remain; otherwise nothing changes. E.g. 5 columns
            // with start 1 and end 3 leave 3.
            int defnum = end - start;
            if (_nMaxPageCnt - defnum > 0)
            {
                int i;
                int j;
                _nMaxPageCnt -= defnum;
                // i starts at the new count and drops by one per kept entry, so _nMaxPageCnt - i
                // runs 0, 1, 2 and so on, packing kept entries in their original order. With 5
                // columns and range [1,3), entries 0, 3 and 4 land at 0, 1 and 2.
                i = _nMaxPageCnt;
                // Given the check above, this test always holds here.
                if (_nMaxPageCnt > 0)
                {
                    //RowItemClass
                    int[] tempautoarray = (int[])MyGraphics.RowItem.selectauto.Clone();
                    MyGraphics.RowItem.selectauto = null;
                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];
                    // Every per-column table is rebuilt by the same rule: copy the old values,
                    // allocate a table of the new count, and keep each entry outside [start, end).
                    // The old table has to hold exactly the previous column count, or the packing
                    // index runs past the new array.
                    for (int k = 0; k < tempautoarray.Length; k++)
                    {
                        if (!(k >= start && k < end))
                        {
                            MyGraphics.RowItem.selectauto[(_nMaxPageCnt - i)] = tempautoarray[k];
                            i--;
                        }
                    }
                    i = _nMaxPageCnt;
                    //GText
                    int[] tempDigitTypeRecord = (int[])MyGraphics.GText.DigitTypeRecord.Clone();
                    MyGraphics.GText.DigitTypeRecord = null;
                    MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
                    for (int k = 0; k < tempDigitTypeRecord.Length; k++)
                    {
                        if (!(k >= start && k < end))
                        {
                            MyGraphics.GText.DigitTypeRecord[(_nMaxPageCnt - i)] = tempDigitTypeRecord[k];
                            i--;
                        }
                    }
                    i = _nMaxPageCnt;
                    
                    // InsertZeroNum is a list of ArrayLists, so it is rebuilt by filtering with
                    // Add in order; the counter i is decremented here but not used as an index.
                    List<ArrayList> tempInsertZeroNum = new List<ArrayList>();
                    for (int k = 0; k < MyGraphics.GText.InsertZeroNum.Count; k++)
                    {
                        tempInsertZeroNum.Add((ArrayList)MyGraphics.GText.InsertZeroNum[k].Clone());
                    }
                    MyGraphics.GText.InsertZeroNum.Clear();
                    MyGraphics.GText.InsertZeroNum = null;
                    MyGraphics.GText.InsertZeroNum = new List<ArrayList>();
                    for (int k = 0; k < tempInsertZeroNum.Count; k++)
                    {
                        if (!(k >= start && k < end))
                        {
                            MyGraphics.GText.InsertZeroNum.Add((ArrayList)tempInsertZeroNum[k].Clone());
                            i--;
                        }
                    }

                    //Repeat.
                    i = _nMaxPageCnt;
                    int[] tempRepeat = (int[])MyGraphics.GText.repeat_record.Clone();
                    MyGraphics.GText.repeat_record = null;
                    MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];
                    for (int k = 0; k < tempRepeat.Length; k++)
                    {
                        if (!(k >= start && k < end))
                        {
                            MyGraphics.GText.repeat_record[(_nMaxPageCnt - i)] = tempRepeat[k];
                            i--;
                        }
                    }
                    //Nup.
                    i = _nMaxPageCnt;
                    int[] tempNup = (int[])MyGraphics.GText.nupcountvalue.Clone();
                    MyGraphics.GText.nupcountvalue = null;
                    MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int k = 0; k < tempNup.Length; k++)
                    {
                        if (!(k >= start && k < end))
                        {
                            MyGraphics.GText.nupcountvalue[_nMaxPageCnt - i] = tempNup[k];
                            i--;
                        }
                    }
                    //字体属性：调用cutrecordfont()删除对应列的字体记录
                    i = _nMaxPageCnt;
                    // CutRecordFont is called defnum times, always with start, rather than once
                    // for each index in the range.
                    for (j = start; j < end; j++)
                    {
                        CutRecordFont(start);
                    }

                    //删除的列在y轴上所占的总距离
                    float moveY = (((GPageItem)_pageItems[1]).Offset.Y - ((GPageItem)_pageItems[0]).Offset.Y) * defnum;
                    // The first removed page is held before RemoveRange so its Index and Offset
                    // can seed the renumbering of the pages that slide into its place.
                    GPageItem firstpageiteminfo=(GPageItem)_pageItems[start];
                    _pageItems.RemoveRange(start, defnum);
                    _pageItems.TrimToSize();
                    GC.Collect();

                    // When the removed range was at the tail, the page before it becomes current;
                    // if the range started at 0, a new page item is added and made current.
                    if (start >= _pageItems.Count)
                    {
                        if (start >= 1)
                        {
                            start--;
                            SetCurrentPage(start);
                        }
                        else
                        {
                            start = -1;
                            SetCurrentPage(AddNewPageItem(start));
                        }
                    }
                    else
                    {
                        int index=firstpageiteminfo.Index;
                        PointF origin=firstpageiteminfo.Offset; // 取得基准--本页原始值

                        GPageItem pageiteminfo1 = null;
                        // Each following page takes the next Index and the current origin, and
                        // origin then advances by a pitch chosen from the format and width combo
                        // boxes. Because PointF is a struct, advancing origin does not move the
                        // page just assigned.
                        for (int m = start; m < _pageItems.Count; m++)
                        {//修改第start页之后所有列的index和offset
                            pageiteminfo1 = (GPageItem)_pageItems[m];
                            pageiteminfo1.Index = index;
                            pageiteminfo1.Offset = origin; //修改列的偏置和基准
                            index++; //保证index连续
                            float offSetY =0; //y轴每一个offset修改量
                            // The Chinese-named and English-named formats carry identical pitch
                            // tables. A format or width not listed leaves offSetY at 0, so all
                            // later pages receive the same offset. E.g. 套管 with Φ 4.0 gives 38, so
                            // the pages from start on sit 38 apart.
                            switch (cmbFormat.SelectedItem.ToString())
                            {
                                case "贴纸":
                                    switch (cmbWidth.SelectedItem.ToString())
                                    {
                                        case " 6 mm":
                                            offSetY = 34f;
                                            break;
                                        case " 9 mm":
                                            offSetY = 46f;
                                            break;
                                        case "12 mm":
                                            offSetY = 58f;
                                            break;
                                    }
                                    break;
                                case "套管":
                                    switch (cmbWidth.SelectedItem.ToString())
                                    {
                                        case "Φ 2.0":
                                            offSetY = 26f;
                                            break;
                                        case "Φ 3.0":
                                            offSetY = 30f;
                                            break;
                                        case "Φ 4.0":
                                            offSetY = 38f;
                                            break;
                                        case "Φ 6.0":
                                            offSetY = 46f;
                                            break;
                                    }
                                    break;
                                case "热缩管":
                                    offSetY = 46f;
                                    break;
                                case "标记条":
                                    switch (cmbWidth.SelectedItem.ToString())
                                    {
                                        case "4.0 mm":
                                            offSetY = 26f;
                                            break;
                                        case "4.6 mm":
                                            offSetY = 28.4f;
                                            break;
                                        case "9.0 mm":
                                            offSetY = 46f;
                                            break;
                                    }
                                    break;
                                case "Label":
                                    switch (cmbWidth.SelectedItem.ToString())
                                    {
                                        case " 6 mm":
                                            offSetY = 34f;
                                            break;
                                        case " 9 mm":
                                            offSetY = 46f;
                                            break;
                                        case "12 mm":
                                            offSetY = 58f;
                                            break;
                                    }
                                    break;
                                case "Tube":
                                    switch (cmbWidth.SelectedItem.ToString())
                                    {
                                        case "Φ 2.0":
                                            offSetY = 26f;
                                            break;
                                        case "Φ 3.0":
                                            offSetY = 30f;
                                            break;
                                        case "Φ 4.0":
                                            offSetY = 38f;
                                            break;
                                        case "Φ 6.0":
                                            offSetY = 46f;
                                            break;
                                    }
                                    break;
                                case "Shrink Tube":
                                    offSetY = 46f;
                                    break;
                                case "Plate":
                                    switch (cmbWidth.SelectedItem.ToString())
                                    {
                                        case "4.0 mm":
                                            offSetY = 26f;
                                            break;
                                        case "4.6 mm":
                                            offSetY = 28.4f;
                                            break;
                                        case "9.0 mm":
                                            offSetY = 46f;
                                            break;
                                    }
                                    break;
                            }

                            origin.Y =origin.Y + offSetY;//offset修改一个加量

                            foreach (GBase gb in pageiteminfo1.GraphicsItems)
                            {//修改本页上的所有对象（包括文本、背景、线、图标）的移动量
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText text = (GText)gb;
                                    if (text.textalign == TextAlign.MIDDLE)  //居中对齐
                                    {
                                        // Centred double-line text is flagged with IsMoveSit and
                                        // its per-line shifts are recomputed from the page's new
                                        // Offset, using the same formula as the auto-length path.
                                        if (text.isDline)
                                        {
                                            text.IsMoveSit = true;

                                            text.doublelineOffsetWidth[0] =
                                                (int)(
                                                pageiteminfo1.Offset.X +
                                                pageiteminfo1.AppendWidth +
                                                (pageiteminfo1.PageSize.Width -
                                                text.paragraphitem[0].Width) / 2.0f + 0.5f -
                                                text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                            text.doublelineOffsetWidth[1] = (int)(
                                                pageiteminfo1.Offset.X +
                                                pageiteminfo1.AppendWidth +
                                                (pageiteminfo1.PageSize.Width -
                                                text.paragraphitem[1].Width) / 2.0f + 0.5f -
                                                text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                        }
                                    }
                                    else if (text.textalign == TextAlign.NORMAL)
                                    {
                                        if (text.isDline)
                                        {
                                            text.doublelineOffsetWidth[0] = 0;
                                            text.doublelineOffsetWidth[1] = 0;
                                        }
                                    }
                                    // Every text, whatever its alignment, moves up by moveY, both
                                    // its Position (truncated to int) and its PageOffset.
                                    text.Position = new Point(text.Position.X, (int)(text.Position.Y - moveY));
                                    text.PageOffset = new PointF(text.PageOffset.X, text.PageOffset.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Barbolas)
                                {
                                    // The other object kinds move up by moveY through their own
                                    // location property; kinds not listed here keep their place.
                                    GBarbolas barbolas = (GBarbolas)gb;
                                    barbolas.Location = new PointF(barbolas.Location.X, barbolas.Location.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Frame)
                                {
                                    PageFrame gb1 = (PageFrame)gb;
                                    gb1.Position = new PointF(gb1.Position.X, gb1.Position.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Image)
                                {
                                    GImage gb1 = (GImage)gb;
                                    gb1.Location = new PointF(gb1.Location.X, gb1.Location.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Icon)
                                {
                                    GSigns gb1 = (GSigns)gb;
                                    gb1.Location = new PointF(gb1.Location.X, gb1.Location.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Ellipse)
                                {
                                    GEllipse gb1 = (GEllipse)gb;
                                    gb1.Position = new PointF(gb1.Position.X, gb1.Position.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.FreeLine)
                                {
                                    GFreeLine gb1 = (GFreeLine)gb;
                                    gb1.Location = new PointF(gb1.Location.X, gb1.Location.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Rectangle)
                                {
                                    GRectangle gb1 = (GRectangle)gb;
                                    gb1.Position = new PointF(gb1.Position.X, gb1.Position.Y - moveY);
                                }
                                else if (gb.ObjectID == ObjectIDs.Line)
                                {
                                    MyGraphics.Line gb1 = (MyGraphics.Line)gb;
                                    // Line endpoints are integer points, so each one is truncated
                                    // after the shift.
                                    gb1.FirstPoint = new Point(gb1.FirstPoint.X, (int)(gb1.FirstPoint.Y - moveY));
                                    gb1.SecondPoint = new Point(gb1.SecondPoint.X, (int)(gb1.SecondPoint.Y - moveY));
                                }
                                else if (gb.ObjectID == ObjectIDs.Polygon)
                                {
                                    GPolygon gb1 = (GPolygon)gb;
                                    gb1.Location = new PointF(gb1.Location.X, gb1.Location.Y - moveY);
                                }
                            }
                        }
                        //设置完成以后切换到新的页面
                        SetCurrentPage(start);
                    }

                    // Scrolls the view to the offset of the page that SetCurrentPage has just made
                    // current.
                    Point point = new Point();
                    point.X = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.X;
                    point.Y = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.Y;
                    pnlView.AutoScrollPosition = point;
                    pnlView.Invalidate();
                }
            }
        }
		/// <summary>
		/// 关于binding对列的删除。进度较慢，暂时不使用此算法。
		/// </summary>
		private void DeleteSegement1(int start,int end)
		{
			// Like DeleteSegement, end is exclusive. A range that covers every page deletes
			// nothing, and the count is put back.
			int defnum = end-start; //源文件中第start列和第end-1列之间的差值

			_nMaxPageCnt -= defnum; //删除后总页数=页面总数-源文件中第start列和第end-1列之间的差值
			if (_nMaxPageCnt > 0)
			{
           		//selectauto
            	int[] tempautoarray=(int[])RowItem.selectauto.Clone();
           		RowItem.selectauto=null;
           		RowItem.selectauto=new int[_nMaxPageCnt];
              	int counter =	_nMaxPageCnt- 1;
				// Copying runs from the last entry backwards, with counter starting at the new
				// last slot, so kept entries keep their original order, the same result as the
				// forward packing in DeleteSegement. With 5 columns and range [1,3), entries 4, 3
				// and 0 go to slots 2, 1 and 0.
				for (int i=tempautoarray.Length-1;i>=0;i--)//逆序拷贝
				{	
					if(!(i>=start&&i<end)) //如果i>=第start列,i<第end列，则该值不用保存到数组
					{
						RowItem.selectauto[counter--]=tempautoarray[i];//否则，如果i<第start列或者i>=第end列，则保存该值
					}
				}  
            
                
                //GText中的列的属性DigitTypeRecord
                int[] tempDigitTypeRecord = (int[])GText.DigitTypeRecord.Clone();
                GText.DigitTypeRecord = null;
                GText.DigitTypeRecord = new int[_nMaxPageCnt];
                counter = _nMaxPageCnt - 1; //初始化计数器counter从最后一列数组元素开始
                for (int i = tempDigitTypeRecord.Length-1; i >=0 ; i--)
                {
                    if (!(i >= start && i < end))//如果i>=第start列,i<第end列，则该值不用保存到数组
                    {
                        GText.DigitTypeRecord[(counter)] = tempDigitTypeRecord[i]; //否则，如果i<第start列或者i>=第end列，则保存该值
                        counter--;
                    }
                }

                //InsertZeroNum
                List<ArrayList> tempInsertZeroNum = new List<ArrayList>();
				// InsertZeroNum is still filtered forward, because Add keeps the order without a
				// counter.
				for(int i=0;i<GText.InsertZeroNum.Count;i++)
				{
					tempInsertZeroNum.Add((ArrayList)GText.InsertZeroNum[i].Clone());
				}
                GText.InsertZeroNum.Clear();
                GText.InsertZeroNum = null;
                GText.InsertZeroNum = new List<ArrayList>();
                for (int i = 0; i < tempInsertZeroNum.Count; i++)
                {
                    if (!(i >= start && i < end))//如果i>=第start列,i<第end列，则该值不用保存到数组
                    {
                        GText.InsertZeroNum.Add((ArrayList)tempInsertZeroNum[i].Clone());//否则，如果i<第start列或者i>=第end列，则保存该值
                    }
                }

                //Repeat.
                int[] tempRepeat = (int[])GText.repeat_record.Clone();
                GText.repeat_record = null;
                GText.repeat_record = new int[_nMaxPageCnt];

                counter = _nMaxPageCnt-1;//初始化计数器counter
                for (int i = tempRepeat.Length - 1; i >= 0; i--) //倒序拷贝
                {
                    if (!(i >= start && i < end))
                    {
                        GText.repeat_record[(counter)] = tempRepeat[i];
                        counter--;
                    }
                }

                //Nup.
                int[] tempNup = (int[])GText.nupcountvalue.Clone();
                GText.nupcountvalue = null;
                GText.nupcountvalue = new int[_nMaxPageCnt];
                counter = _nMaxPageCnt - 1;
				for (int i = tempNup.Length-1; i >= 0; i--) //倒序拷贝
                {
                    if (!(i >= start && i < end))
                    {
                   	 GText.nupcountvalue[counter] = tempNup[i];
                   	 counter--;
                    }
                }


                //字体属性：调用cutrecordfont()删除对应列的字体记录
                for (int i = start; i <end; i++){
               		 // As in DeleteSegement, CutRecordFont receives start once per removed column.
               		 CutRecordFont(start);
                }
                
                // temp keeps the original start for choosing the current page once the list is
                // rebuilt.
                int temp = start;
                float offSetY = 0f;
                ArrayList dd = new ArrayList();
				// dd first collects every page: those before end are the same objects, and each
				// page from end on is replaced by a Copy shifted up.
				for (int i = 0; i < _pageItems.Count; i++)
				{
					if (!(i >= end))//第end列之前的列直接保存
					{
						dd.Add((GPageItem)_pageItems[i]);
						continue;
					}
                    GPageItem gp1 = ((GPageItem)_pageItems[i]).Copy();
                    // The shift is the gap between the first page after the range and the first
                    // removed page, so pages from end on slide into the removed range's place;
                    // e.g. offsets 46 at start and 138 at end give a shift of 92. It is only read
                    // when a page at end exists.
                    offSetY = ((GPageItem)_pageItems[end]).Offset.Y-((GPageItem)_pageItems[start]).Offset.Y;//得到物理空间中两列之间的距离
                    gp1.Offset = new PointF(gp1.Offset.X, gp1.Offset.Y - offSetY);//沿y轴压缩分割之间的物理相对移动距离

                    //对gp1中的对象的位置进行修改
                    foreach (GBase gb in gp1.GraphicsItems)
                    {
                        // Only text and Barbolas items are moved in the copies; text also takes
                        // the copy's new offset as its PageOffset.
                        if (gb.ObjectID == ObjectIDs.Text)
                        {
                            GText gt = (GText)gb;
                            gt.PageOffset = gp1.Offset;
                            gt.Position = new Point(gt.Position.X, (int)(gt.Position.Y - offSetY));
                        }
                        else if (gb.ObjectID == ObjectIDs.Barbolas)
                        {
                            GBarbolas gbb = (GBarbolas)gb;
                            gbb.Location = new PointF(gbb.Location.X, gbb.Location.Y - offSetY);
                        }
                    }
                    dd.Add(gp1);
                }
                // Each RemoveAt(start) shifts the rest left, so defnum calls drop exactly the
                // removed range: [p0, p1, p2, c3, c4] with range [1,3) becomes [p0, c3, c4].
                for (int i = start; i < end; i++)
                {
                    dd.RemoveAt(start);
                }
                _pageItems.Clear();

				// _pageItems is rebuilt from dd with Index set to the list position, so indices
				// run consecutively from 0.
				for(int i=0;i<_nMaxPageCnt;i++)
				{
               		GPageItem gp = (GPageItem)dd[i];
               		gp.Index=i;
               		_pageItems.Add(gp);
				}

                int rank;
                // A start past the new end (the tail was removed) selects the new last page; rank
                // records which page to scroll to.
                if (temp >= _nMaxPageCnt)
                {
                    SetCurrentPage(_nMaxPageCnt - 1);
                    rank = _nMaxPageCnt - 1;
                }
                else
                {
                    SetCurrentPage(temp);
                    rank = temp;
                }
                /*******删除列后进行行属性的连接*****/
                AutoPage(_nCurrentPage);
                 
                RealignText();  //将文本和双行打印对齐

                // Scrolls to the page chosen as current above.
                Point point = new Point();
                point.X = (int)((GPageItem)_pageItems[rank]).Offset.X;
                point.Y = (int)((GPageItem)_pageItems[rank]).Offset.Y;
                pnlView.AutoScrollPosition = point;
			}
			else
			{
				_nMaxPageCnt += defnum;
			}
		}
		private void popTextDelete_Click(object sender, System.EventArgs e)
		{
		}

		private void popTextDirection_Click(object sender, System.EventArgs e)
		{
			// A current text is required. The direction dialog is seeded with its vertical flag
			// and type, and the result is applied only on OK.
			if (_curGText == null)
			{
				return;
			}
			MyGraphics.frmTextDirection f = new MyGraphics.frmTextDirection();
			f.VerticalText = _curGText.VerticalText;
			f.VerticalType = _curGText.VerticalType;
			if (f.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					// If SetDirection throws, the message is shown and the toolbar button is left
					// as it was.
					_curGText.SetDirection(f.VerticalText, f.VerticalType);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
					return;
				}
				// _bNeedChangeFont is cleared only while the vertical toolbar button is synced to
				// the dialog's choice, then set to true whatever it held before.
				_bNeedChangeFont = false;
				tsbTextVertical.Checked = f.VerticalText;
				_bNeedChangeFont = true;
			}		
		}

		private void popTextSymbol_Click(object sender, System.EventArgs e)
		{
			// Does nothing without a current text; otherwise it reuses the menu's insert-symbol
			// handler, passing a null sender and null arguments.
			if (_curGText == null) return;

			// 插入特殊符号。
			mniInsertSymbol_Click(null,null);
		}

		private void popTextSelect_Click(object sender, System.EventArgs e)
		{
			// Switches to the selection tool by reusing the toolbar handler with null arguments.
			tsbToolsSelect_Click(null,null);
		}

        /// <summary>
        /// 行距
        /// </summary>
        private void popComRowSpacing_Click(object sender, System.EventArgs e)
        {
			// At least one selected item is required. Only the first is read, and it is cast to
			// GText, so it must be a text item.
			if(_selectedItems.Count==0)
				return;

			frmSpacing f = new frmSpacing();

			// For any language other than these two, the caption is left unset.
			if(Language == LanguageDef.LAN_CHS)
			{
				f.Caption = "行距";
			}
			else if(Language == LanguageDef.LAN_EN)
			{
				f.Caption = "Row Space";
			}

			GText gtext = (GText)_selectedItems[0];
			// The dialog starts from the first text's current row spacing.
			f.Spacing = gtext.GetRowSpacing();
			if(f.ShowDialog(this)==DialogResult.OK)
			{
                    // Processes pending window messages, such as repaints left by the closed
                    // dialog, before the change runs.
                    Application.DoEvents();
					// Invalid spacing is ignored. A Scale of -1 sends Value with true; any other
					// Scale is sent itself, with false.
					if(f.Spacing.Valid)
					{
						// 更改所有行距。
						if (f.Spacing.Scale == -1)
						{
							gtext.SetRowSpacingAll(true, f.Spacing.Value);
						}
						else
						{
							gtext.SetRowSpacingAll(false, f.Spacing.Scale);
						}
					}
            }
		}

        private void popCommon_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void popComFontItem_Click(object sender, System.EventArgs e)
        {
            // By default the font goes to every page. The current-page item narrows the range to
            // _nCurrentPage, and the back item starts just after it. The mode number (0, 1 or 3)
            // is what CheckSupSub and CheckVDouble receive.
            int nStart = 0;
            int nEnd = _pageItems.Count - 1;
            int mode = 0;        //修改所有页面
            if (sender == popComFontCurrent)
            {
                nStart = nEnd = _nCurrentPage;
                mode = 1;       //修改当前条数
            }
            else if (sender == popComFontBack)
            {
                nStart = _nCurrentPage + 1;
                mode = 3;       //修改之后条数
            }

            // With the back item on the last page, the range is empty and nothing happens.
            if (nStart > nEnd) return;
            // 检查上下标。
            if (CheckSupSub(mode))
            {
				if(Language == LanguageDef.LAN_CHS)
				{
					MessageBox.Show((IWin32Window)this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else if(Language == LanguageDef.LAN_EN)
				{
					MessageBox.Show((IWin32Window)this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
                return;
            }

            // 先检查再动手。
            if (CheckVDouble(mode))
            {
                // When double-line text is in range, the size in the font-size box may not exceed
                // GetMaxFontSize(2, page width); both sides are truncated to int before comparing.
                if ((int)GetMaxFontSize(2, (int)_pgSetup.PageSize.Width) < (int)GetRecordFontSize(tsbTextFontSizeCmb.Text))
                {
					if(Language == LanguageDef.LAN_CHS)
					{
						MessageBox.Show((IWin32Window)this, "双行不允许设置此字号！", "错误", MessageBoxButtons.OK);
					}
					else if(Language == LanguageDef.LAN_EN)
					{
						MessageBox.Show((IWin32Window)this, "Character size exceeds limit!", "Error", MessageBoxButtons.OK);
					}
                    return;
                }
            }

            GPageItem pageItem = null;
            // One TFont is built from the current toolbar settings and used for every text; only
            // its vertical flag and type are overwritten for each text.
            TFont tFont = CurrentFont();
            GText gText = null;
            int iRowCount = GetRowCountSet();

            // The current page is remembered so the finally block can return to it.
            int Position = _nCurrentPage;
            int iSum = nEnd - nStart + 1;
            labProgress.Visible = true;
            label17.Visible = true;
            panel5.Visible = true;
            // The progress controls are shown and the form is disabled for the loop; finally
            // reverses both, even when the loop returns early.
            progressBar1.Value = 1;
            progressBar1.Visible = true;
            progressBar1.Maximum = iSum;
            this.Enabled = false;
            try
            {
                for (int i = nStart; i <= nEnd; i++)
                {
                    // The bar takes the page index i, and only while i <= iSum; the label shows
                    // pages done over the total, starting from 0.
                    if (i <= iSum) progressBar1.Value = i;
                    labProgress.Text = (i - nStart).ToString() + "/" + iSum.ToString();
                    label17.Update();
                    labProgress.Update();
                    pageItem = (GPageItem)_pageItems[i];
                    Region repaintRegion = new Region(Rectangle.Empty);

                    foreach (MyGraphics.GBase gbase in pageItem.GraphicsItems)
                    {
                        if (gbase.ObjectID == MyGraphics.ObjectIDs.Text)
                        {
                            gText = (MyGraphics.GText)gbase;
                            repaintRegion.Union(gText.GetRgn());
                            tFont.Vertical = gText.VerticalText;
                            tFont.VerticalType = gText.VerticalType;
                            try
                            {
                                try
                                {
                                    // For double-line text, switching to font size 5 from another
                                    // size moves the second line down 3, and switching from 5 to
                                    // another size moves it up 3; e.g. a second line at Y 20 goes
                                    // to 23 when the new size is 5.
                                    if (gText.isDline && gText.FontSize != 5 && tFont.FontSize == 5)
                                    {
                                        Point p;
                                        p = new Point(gText.paragraphitem[1].Location.X, gText.paragraphitem[1].Location.Y + 3);
                                        gText.paragraphitem[1].Location = p;
                                    }
                                    if (gText.isDline && gText.FontSize == 5 && tFont.FontSize != 5)
                                    {
                                        Point p;
                                        p = new Point(gText.paragraphitem[1].Location.X, gText.paragraphitem[1].Location.Y - 3);
                                        gText.paragraphitem[1].Location = p;
                                    }

                                    // Once SetFont succeeds, the per-page font record at index i
                                    // is set to the applied font.
                                    gText.SetFont(tFont, false, i);
                                    GText.RecordFont[i] = tFont;
                                }
                                catch (Exception e1)
                                {
                                    MessageBox.Show(e1.Message);
                                    return;
                                }
                            }
                            catch (Exception e2)
                            {
                                // Answering No restores the toolbar from the current text's font
                                // through GText_FontCallBack and stops; Yes moves on to the next
                                // item.
                                DialogResult dialogResult = DialogResult.OK;
								if(Language == LanguageDef.LAN_CHS)
								{
									dialogResult = MessageBox.Show((IWin32Window)this, e2.Message + " 是否继续？", "错误",
										MessageBoxButtons.YesNo, MessageBoxIcon.Question);
								}
								else if(Language == LanguageDef.LAN_EN)
								{
									dialogResult = MessageBox.Show((IWin32Window)this, e2.Message + "  Yes or No?", "Error",
										MessageBoxButtons.YesNo, MessageBoxIcon.Question);
								}
                                if (dialogResult == DialogResult.No)
                                {
                                    GText_FontCallBack(gText.CurrentFont);
                                    return;
                                }
                                continue;
                            }
                            repaintRegion.Union(gText.GetRgn());
                        }
                    }
                    if (!UpdataPageLen()) ;
                    // If page i cannot be laid out, the toolbar is reset from the last text
                    // processed and the command stops.
                    if (!AutoPage(i))
                    {
                        GText_FontCallBack(gText.CurrentFont);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
				if(Language == LanguageDef.LAN_CHS)
				{
					MessageBox.Show((IWin32Window)this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else if(Language == LanguageDef.LAN_EN)
				{
					MessageBox.Show((IWin32Window)this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
            }
            finally
            {
                // Runs on every exit, returning to the remembered page, hiding the progress
                // controls and re-enabling the form.
                SetCurrentPage(Position);
                labProgress.Visible = false;
                label17.Visible = false;
                panel5.Visible = false;
                progressBar1.Visible = false;
                this.Enabled = true;
            }
            // The scroll and repaint below are reached only when the loop finished or the outer
            // catch handled an error, not after the early returns.
            Point point;
            point = new Point();
            point.X = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.X;
            point.Y = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.Y;
            pnlView.AutoScrollPosition = point;
            //将pnlview上当前页中已经绘制的图形重绘
            pnlView.Invalidate();
        }

        /// <summary>
        /// 获得两个矩形之间的相交属性
        /// return: 1表示rect2的起点在rect1内
        /// </summary>
        /// <param name="rf1"></param>
        /// <param name="rf2"></param>
        /// <returns></returns>
        private int GetRectState(RectangleF rf1, RectangleF rf2)
        {
            // Only rf2's top-left corner is tested. RectangleF.Contains counts the left and top
            // edges as inside and the right and bottom edges as outside, so rf1 (0,0,10,10) gives
            // 1 for rf2 at (0,5) and -1 for rf2 at (10,5). The only results are 1 and -1.
            if (rf1.Contains(rf2.Location))
            {
                return 1;
            }
            return -1;
        }

		/// <summary>
		/// 字符间距
		/// </summary>
		private void popComTextJust_Click(object sender, System.EventArgs e)
		{
			// Follows the same steps as the row-spacing command: a selection is required, the
			// first item is read as GText, and the dialog is seeded with its justification.
			if (_selectedItems.Count == 0)
				return;

			frmSpacing f = new frmSpacing();

			if(Language == LanguageDef.LAN_CHS)
			{
				f.Caption = "字符间距";
			}
			else if(Language == LanguageDef.LAN_EN)
			{
				f.Caption = "Character Space";
			}

			GText gtext = (GText)_selectedItems[0];
			f.Spacing = gtext.GetTextJustification();
			if (f.ShowDialog(this) == DialogResult.OK)
			{
				Application.DoEvents();
				if (f.Spacing.Valid)
				{
					try
					{
						// Only Spacing.Value is used and applied to the whole text; Scale is not
						// read. A failure shows the message and leaves the handler.
						gtext.SetTextJustificationAll(f.Spacing.Value);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
						return;
					}
				}
			}
		}
	}
}

/*
 * User control that spreads the characters of a string over a grid of fixed-size cells, filled row
 * by row, with one Cell per character up to columns times rows. Changing the text, counts, cell
 * size or font rebuilds or updates the cell list and invalidates the control. Painting draws the
 * grid lines, then each cell, then a sunken border. Mouse input sets the hover index and, on a
 * click, the selected cell, but only while the control's form is the active form. HoverText and
 * SelectedText map those indexes back to characters of the text.
 */
#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;
using System.Collections;

#endregion

namespace TextGrid
{
	/// <summary>
	/// Summary description for TextGrid.
	/// </summary>
	[ToolboxBitmap("res.TextGrid.bmp")]
	public class TextGrid : System.Windows.Forms.UserControl
	{
		#region Private Member

		private System.ComponentModel.Container components = null;

		private Size _szCellSize = new Size(32, 32);
		private int _nColumnCount = 12;
		private int _nRowCount = 5;
		private string _strText = string.Empty;
		private Font _font = new Font("宋体", 16);

		/// <summary>
		/// Cell i sits at column i % _nColumnCount and row i / _nColumnCount; in the two indexes
		/// below, -1 means none.
		/// </summary>
		private ArrayList _aCells = new ArrayList();
		private int _nSelectedIndex = -1;
		private int _nHoverIndex = -1;

		#endregion

		#region Construction

		public TextGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// TextGrid
			// 
			this.BackColor = Color.White;
			this.Name = "TextGrid";
			this.Size = new System.Drawing.Size(387, 163);
			this.Load += new System.EventHandler(this.TextGrid_Load);
			this.Paint += new PaintEventHandler(this.TextGrid_Paint);
		}
		#endregion
		#endregion

		#region Public Property

		[Category("表格属性")]
		[Description("获取或设置单元格的大小")]
		[DefaultValue(typeof(Size), "32,32")]
		public Size CellSize
		{
			get{return _szCellSize;}
			set
			{
				_szCellSize = value;
				// Updates the size and position of the existing cells in place without rebuilding
				// them, so the selection is kept.
				ResetCellSize(_szCellSize);
				this.Invalidate();
			}
		}

		[Category("表格属性")]
		[Description("获取或设置列数")]
		[DefaultValue(12)]
		public int ColumnCount
		{
			get{return _nColumnCount;}
			set
			{
				_nColumnCount = value;
				// This usually rebuilds the cells, which moves the selection back to the first
				// cell.
				ResetCellPosition();
				this.Invalidate();
			}
		}

		[Category("表格属性")]
		[Description("获取或设置行数")]
		[DefaultValue(5)]
		public int RowCount
		{
			get{return _nRowCount;}
			set
			{
				_nRowCount = value;
				ResetCellPosition();
				this.Invalidate();
			}
		}
		
		[Category("表格属性")]
		[Description("获取或设置表格内的文字")]
		[DefaultValue("")]
		public string String
		{
			get{return _strText;}
			set
			{
				_strText = value;
				// The rebuild also selects the first character when the text is not empty.
				ResetCellText(_strText);
				this.Invalidate();
			}
		}

		[Category("表格属性")]
		[Description("获取或设置单元格文字的字体")]
		[DefaultValue(typeof(Font), "宋体,16")]
		public Font CellFont
		{
			get{return _font;}
			set
			{
				_font = value;
				// All cells share this one Font object.
				ResetCellTextFont(_font);
				this.Invalidate();
			}
		}

		[Browsable(false)]
		public string HoverText
		{
			get{
				// Indexes the text rather than the cell list; since cell i holds character i, both
				// agree while the text fits the grid.
				if(_nHoverIndex >= 0 && _nHoverIndex < _strText.Length)
				{
					return _strText[_nHoverIndex].ToString();
				}
				else
				{
					return string.Empty;
				}
			}
		}
		
		[Browsable(false)]
		public string SelectedText
		{
			get{
				if(_nSelectedIndex >= 0 && _nSelectedIndex < _strText.Length)
				{
					return _strText[_nSelectedIndex].ToString();
				}
				else
				{
					return string.Empty;
				}
			}
		}

		#endregion		

		#region Handlers Of Events

		private void TextGrid_Load(object sender, System.EventArgs e)
		{
		}

		private void TextGrid_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//画网格
			DrawGridLine(e.Graphics);

			//画单元格
			foreach(Cell c in _aCells)
			{
				c.DrawCell(e.ClipRectangle, e.Graphics);
			}

			//画边框
			Rectangle rect = new Rectangle(new Point(0, 0), this.ClientSize);
			ControlPaint.DrawBorder3D(e.Graphics, rect, System.Windows.Forms.Border3DStyle.Sunken);

		}	
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// The whole control is invalidated because the border follows ClientSize.
			this.Invalidate();
		}

		#endregion

		#region Private Method

		private void DrawGridLine(Graphics g)
		{
			// Each line is drawn after a step from offset 1, so with 32-pixel cells and 12 columns
			// the vertical lines fall at x 33, 65 … 385, and none is drawn at x 1.
			Point pt = new Point(1, 1);
			Point ptTo = new Point(1, _szCellSize.Height * _nRowCount +1);

			for(int i = 0; i<_nColumnCount; i++)
			{
				pt.X += _szCellSize.Width;
				ptTo.X += _szCellSize.Width;
				g.DrawLine(Pens.RoyalBlue, pt, ptTo);
			}

			pt.Y = 1; ptTo.Y = 1; pt.X = 1; ptTo.X = _szCellSize.Width * _nColumnCount +1;
			for(int i = 0; i<_nRowCount; i++)
			{
				pt.Y += _szCellSize.Height;
				ptTo.Y += _szCellSize.Height;
				g.DrawLine(Pens.RoyalBlue, pt, ptTo);
			}
		}

		private void ResetCellText(string strText)
		{
			_aCells.Clear();
			_aCells.TrimToSize();
			// The index is cleared first so that SetSelectedItem(0) below is not skipped as
			// reselecting the current cell.
			_nSelectedIndex = -1;
			
			int nLength = strText.Length;
			// Text beyond the grid's capacity gets no cells: a 12 by 5 grid makes 60 cells from a
			// 70-character string.
			if(nLength > _nColumnCount * _nRowCount)
			{
				nLength = _nColumnCount * _nRowCount;
			}
			Rectangle rect = new Rectangle(new Point(1, 1), _szCellSize);
			
			for(int i = 0; i< nLength; i++)
			{
				// Example: i = 13 with 12 columns gives column 1, row 1, which is (33,33) for
				// 32-pixel cells.
				rect.X = 1 + _szCellSize.Width * ( i % _nColumnCount);
				rect.Y = 1 + _szCellSize.Height * ( i / _nColumnCount );

				Cell c = new Cell(strText[i],rect.Location, rect.Size, _font);
				_aCells.Add(c);
			}
			
			if(strText.Length > 0)
			{
				SetSelectedItem(0);
			}
			else
			{
				_nSelectedIndex = -1;
			}

		}

		private void ResetCellPosition()
		{
			// The rebuild is skipped only when the text length, cell count and capacity are all
			// equal; otherwise the text is laid out again and the selection returns to the first
			// cell.
			if(_nColumnCount * _nRowCount != _aCells.Count ||
				_strText.Length != _aCells.Count)
			{
				ResetCellText(_strText);
			}
			
			Cell c = null;
			Point point = new Point(0,0);
			for(int i = 0; i<_aCells.Count; i++)
			{
				c = (Cell)_aCells[i];
				
				point.X = 1 + _szCellSize.Width * ( i % _nColumnCount);
				point.Y = 1 + _szCellSize.Height * ( i / _nColumnCount );
				c.Position = point;
			}
		}

		private void ResetCellSize(Size size)
		{
			Cell c = null;
			for(int i = 0; i<_aCells.Count; i++)
			{
				c = (Cell)_aCells[i];
				c.CellSize = size;
				c.Position = new Point(1 + size.Width * ( i % _nColumnCount),
					1 + size.Height * ( i / _nColumnCount ));
			}
		}

		private void ResetCellTextFont(Font font)
		{
			foreach(Cell c in _aCells)
			{
				c.Font = font;
			}
		}

		private void DropSelection()
		{
			// Clears the flag on the selected cell and repaints that cell's area.
			if(_nSelectedIndex<0 || _nSelectedIndex >= _aCells.Count)
				return;

			Cell c = (Cell)_aCells[ _nSelectedIndex ];
			Region r = c.GetRgn();
			c.IsSelected = false;			
			this.Invalidate(r);
		}

		private void SetSelectedItem(int nIndex)
		{
			// Out-of-range indexes, including -1 from PointInCell, are ignored, and so is
			// reselecting the current cell.
			if(nIndex < 0 || nIndex >= _aCells.Count)
				return ;
			if(_nSelectedIndex == nIndex)
			{
				return ;
			}

			Cell c = (Cell)_aCells[nIndex];
			Region r = c.GetRgn();
			c.IsSelected = true;
			
			if(_nSelectedIndex >= 0 && _nSelectedIndex < _aCells.Count)
			{
				c = (Cell)_aCells[ _nSelectedIndex ];
				// The old and new areas are joined so that one invalidation repaints both.
				r.Union(c.GetRgn());
				c.IsSelected = false;
			}
			
			this.Invalidate(r);
			_nSelectedIndex = nIndex;			
		}

		private int PointInCell(Point ptTest)
		{
			Point pt = ptTest;
			// This undoes the 1-pixel grid origin; nRow gets the column index from X and nLine the
			// line index from Y, and x 0 maps to column 0 because integer division truncates -1/32
			// to 0.
			pt.Offset(-1, -1);

			int nLine = pt.Y / _szCellSize.Height;
			int nRow = pt.X / _szCellSize.Width;
			if (nRow >= _nColumnCount)
			{
			    return -1;
			}


			int nCell = nLine * _nColumnCount + nRow;
			if (nCell > _nColumnCount * _nRowCount - 1)
			{
			    nCell = -1;
			}
			
			return nCell;
		}

		#endregion

		protected override void OnMouseEnter(EventArgs e)
		{
			// Input is ignored while another form is active; returning early also skips the base
			// call, so the MouseEnter event is not raised.
			if(System.Windows.Forms.Form.ActiveForm != this.FindForm() )
			{
				return ;
			}
			
			//计算hover坐标
			this._nHoverIndex = PointInCell( this.PointToClient(Control.MousePosition));
			
			base.OnMouseEnter (e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(System.Windows.Forms.Form.ActiveForm != this.FindForm() )
			{
				return ;
			}

			// The hover index is only recorded, and nothing is repainted.
			Point pt = new Point(e.X, e.Y);
			
			//计算hover坐标
			this._nHoverIndex = PointInCell(pt);

			base.OnMouseMove (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(System.Windows.Forms.Form.ActiveForm != this.FindForm() )
			{
				return ;
			}

			Point pt = new Point(e.X, e.Y);
			// A click changes the selection through SetSelectedItem, which repaints the old and
			// new cells.
			this.SetSelectedItem( this.PointInCell( pt ));

			base.OnMouseDown (e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{	
			if(System.Windows.Forms.Form.ActiveForm != this.FindForm() )
			{
				return ;
			}

			this._nHoverIndex = -1;
			base.OnMouseLeave (e);
		}

		public bool ShouldSerializeMyProperty()
		{
			return false;
		}
	
	}
}

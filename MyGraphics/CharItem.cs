using System;

namespace MyGraphics
{
	/// <summary>
	/// One character of a row: the character, the index of its font in the text's font set, its
	/// position along the row (X; Y is the row's baseline in the Escapement0/900 layouts) and the
	/// marks set on it: serial number (hassn), rim, underline and superscript/subscript (subsup:
	/// 1 superscript, 2 subscript, 0 neither).
	/// </summary>
	[Serializable]
	public class CharItem
	{
		private char _chData;
		private int _nFontIndex;
		private int _nX = 0;
		private int _nY = 0;
		public bool hassn = false;
		public bool hasrim = false;
		public bool hasunderline = false;
		public int subsup = 0;

		public char Data
		{
			get
			{
				return _chData;
			}
			set
			{
				_chData = value;
			}
		}

		public int FontIndex
		{
			get
			{
				return _nFontIndex;
			}
			set
			{
				_nFontIndex = value;
			}
		}

		public int X
		{
			get
			{
				return _nX;
			}
			set
			{
				_nX = value;
			}
		}

		public int Y
		{
			get
			{
				return _nY;
			}
			set
			{
				_nY = value;
			}
		}

		/// <summary>
		/// True for characters outside ASCII, which are drawn upright in rotated vertical text,
		/// the rule RowItem.GetCharType uses for Chinese letters.
		/// </summary>
		public bool IsChineseCharacters
		{
			get
			{
				return _chData > 127;
			}
		}

		public CharItem(char data, int nFontIndex)
		{
			_chData = data;
			_nFontIndex = nFontIndex;
		}

		public CharItem Copy()
		{
			CharItem item = new CharItem(_chData, _nFontIndex);
			item._nX = _nX;
			item._nY = _nY;
			item.hassn = hassn;
			item.hasrim = hasrim;
			item.hasunderline = hasunderline;
			item.subsup = subsup;
			return item;
		}

		public bool MyEquals(CharItem item, CharItem item_b)
		{
			if (item.Data != item_b.Data || item.FontIndex != item_b.FontIndex || item.X != item_b.X || item.Y != item_b.Y)
			{
				return false;
			}
			if (item.hassn != item_b.hassn || item.hasrim != item_b.hasrim || item.hasunderline != item_b.hasunderline || item.subsup != item_b.subsup)
			{
				return false;
			}
			return true;
		}

		public override string ToString()
		{
			return _chData.ToString();
		}
	}
}

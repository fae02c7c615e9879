using System;

namespace MyGraphics
{
	/// <summary>
	/// A position in a text: paragraph, row in the paragraph, and SubIndex, the character left of
	/// the caret in that row (-1 is before the first character). Positions are ordered by
	/// paragraph, then row, then SubIndex. == and != compare the three numbers, and a null is equal
	/// only to null.
	/// </summary>
	[Serializable]
	public class CharIndex
	{
		private int _nParagraphIndex = 0;
		private int _nRowIndex = 0;
		private int _nSubIndex = 0;

		public int ParagraphIndex
		{
			get
			{
				return _nParagraphIndex;
			}
			set
			{
				_nParagraphIndex = value;
			}
		}

		public int RowIndex
		{
			get
			{
				return _nRowIndex;
			}
			set
			{
				_nRowIndex = value;
			}
		}

		public int SubIndex
		{
			get
			{
				return _nSubIndex;
			}
			set
			{
				_nSubIndex = value;
			}
		}

		public CharIndex()
		{
		}

		public CharIndex(int nParagraphIndex, int nRowIndex, int nSubIndex)
		{
			_nParagraphIndex = nParagraphIndex;
			_nRowIndex = nRowIndex;
			_nSubIndex = nSubIndex;
		}

		public CharIndex Copy()
		{
			return new CharIndex(_nParagraphIndex, _nRowIndex, _nSubIndex);
		}

		public bool Equals(CharIndex index)
		{
			if ((object)index == null)
			{
				return false;
			}
			return index._nParagraphIndex == _nParagraphIndex
				&& index._nRowIndex == _nRowIndex
				&& index._nSubIndex == _nSubIndex;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CharIndex);
		}

		public override int GetHashCode()
		{
			return (_nParagraphIndex << 20) ^ (_nRowIndex << 10) ^ _nSubIndex;
		}

		public override string ToString()
		{
			return "ParagraphIndex:" + _nParagraphIndex.ToString() + ", RowIndex:" + _nRowIndex.ToString() + ", SubIndex:" + _nSubIndex.ToString();
		}

		/// <summary>
		/// Negative when ci1 comes before ci2, 0 when they are the same position.
		/// </summary>
		private static int Compare(CharIndex ci1, CharIndex ci2)
		{
			if (ci1._nParagraphIndex != ci2._nParagraphIndex)
			{
				return ci1._nParagraphIndex.CompareTo(ci2._nParagraphIndex);
			}
			if (ci1._nRowIndex != ci2._nRowIndex)
			{
				return ci1._nRowIndex.CompareTo(ci2._nRowIndex);
			}
			return ci1._nSubIndex.CompareTo(ci2._nSubIndex);
		}

		public static bool operator ==(CharIndex ci1, CharIndex ci2)
		{
			if ((object)ci1 == null)
			{
				return (object)ci2 == null;
			}
			return ci1.Equals(ci2);
		}

		public static bool operator !=(CharIndex ci1, CharIndex ci2)
		{
			return !(ci1 == ci2);
		}

		public static bool operator <(CharIndex ci1, CharIndex ci2)
		{
			return Compare(ci1, ci2) < 0;
		}

		public static bool operator >(CharIndex ci1, CharIndex ci2)
		{
			return Compare(ci1, ci2) > 0;
		}

		public static bool operator <=(CharIndex ci1, CharIndex ci2)
		{
			return Compare(ci1, ci2) <= 0;
		}

		public static bool operator >=(CharIndex ci1, CharIndex ci2)
		{
			return Compare(ci1, ci2) >= 0;
		}
	}
}

using System;
using System.Windows.Forms;

namespace ElnoRa
{
	/// <summary>
	/// A drop-down that lays its items out in a table of ColumnCount columns and keeps one of them
	/// picked: the picked button is checked, the others are not. Clicking an item picks it.
	/// </summary>
	public class ItemPicker : ToolStripDropDown
	{
		private int _nColumnCount = 1;
		private int _nSelectedIndex = -1;

		/// <summary>
		/// Columns of the table layout. It is kept when set before LayoutStyle becomes Table.
		/// </summary>
		public int ColumnCount
		{
			get { return _nColumnCount; }
			set
			{
				_nColumnCount = value;
				ApplyColumnCount();
			}
		}

		/// <summary>
		/// Index of the picked item in Items, or -1 for none.
		/// </summary>
		public int SelectedIndex
		{
			get { return _nSelectedIndex; }
			set
			{
				_nSelectedIndex = (value >= 0 && value < Items.Count) ? value : -1;
				for (int i = 0; i < Items.Count; i++)
				{
					ToolStripButton btn = Items[i] as ToolStripButton;
					if (btn != null)
						btn.Checked = (i == _nSelectedIndex);
				}
			}
		}

		private void ApplyColumnCount()
		{
			TableLayoutSettings settings = LayoutSettings as TableLayoutSettings;
			if (settings != null)
				settings.ColumnCount = _nColumnCount;
		}

		protected override void OnLayoutStyleChanged(EventArgs e)
		{
			base.OnLayoutStyleChanged(e);
			ApplyColumnCount();
		}

		protected override void OnItemAdded(ToolStripItemEventArgs e)
		{
			base.OnItemAdded(e);
			e.Item.Click += new EventHandler(Item_Click);
		}

		private void Item_Click(object sender, EventArgs e)
		{
			SelectedIndex = Items.IndexOf((ToolStripItem)sender);
		}
	}
}

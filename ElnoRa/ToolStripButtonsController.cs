using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElnoRa
{
	/// <summary>
	/// Makes a set of tool strip buttons behave as check buttons: a click toggles a button, and
	/// unless CanMultiChecked is set, checking one unchecks the others first, so at most one is
	/// checked and its CheckedChanged comes last.
	/// </summary>
	public class ToolStripButtonsController
	{
		private List<ToolStripButton> _lsButtons = new List<ToolStripButton>();
		private bool _bCanMultiChecked = false;

		public bool CanMultiChecked
		{
			get { return _bCanMultiChecked; }
			set { _bCanMultiChecked = value; }
		}

		public void Add(ToolStripButton btn)
		{
			if (btn == null || _lsButtons.Contains(btn))
				return;
			_lsButtons.Add(btn);
			btn.Click += new EventHandler(Button_Click);
		}

		public void SetChecked(ToolStripButton btn, bool bChecked)
		{
			if (bChecked && !_bCanMultiChecked)
			{
				foreach (ToolStripButton other in _lsButtons)
				{
					if (other != btn)
						other.Checked = false;
				}
			}
			btn.Checked = bChecked;
		}

		private void Button_Click(object sender, EventArgs e)
		{
			ToolStripButton btn = (ToolStripButton)sender;
			SetChecked(btn, !btn.Checked);
		}
	}
}

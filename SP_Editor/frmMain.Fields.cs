/*
 * Holds the form's drawing-tool buttons, text context-menu items and the nudLength spinner, which
 * the barcode import in mniFileImport_Click sets. It also holds editing state kept between calls:
 * the previous and origin mouse points with down and move flags, the item under the cursor with
 * hit-test results, and the current page's item and selection lists. The last fields are the last
 * key, the active job and the points gathered for a polygon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using MyGraphics;
using PageSetup;
using ElnoRa;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        private System.Windows.Forms.ToolStripButton tsbToolsLine;
        private System.Windows.Forms.ToolStripButton tsbToolsRectangle;
        private System.Windows.Forms.ToolStripButton tsbToolsEllipse;

        private System.Windows.Forms.ToolStripMenuItem popTextCut;
        private System.Windows.Forms.ToolStripMenuItem popTextCopy;
        private System.Windows.Forms.ToolStripMenuItem popTextPaste;
        private System.Windows.Forms.ToolStripButton tsbToolsFreeLine;
        private NumericUpDown nudLength;

        // collection of toolstrip for docking
		private ElnoRa.ToolStripButtonsController _ctrlToolStripButtons;

		// mouse space objects
		private System.Drawing.Point _ptPre;
		private System.Drawing.Point _ptOrg;
		private bool _bMouseDown;
		private bool _bMouseMove;

        private Ruler _ruler;

        // document variables
        private MyGraphics.GBase _curHitItem;
		
		// current page graphics objects and properties
		private ArrayList _gItems;
		private ArrayList _selectedItems;	//selected item list
	
		private Keys _keyPressed;
		private CurrentJobs _job;

        private int _nHitTest;
        private int _nHitItemIndex;
        private List<PointF> _lsPointTmp;           // for Polygon item



	}
}

/*
 * Lets the user pick one embedded clip-art shape by group and item, set its position and size, and
 * returns it as a new GBarbolas in Output. The caller sets PageMargin, Language and, to edit an
 * existing shape, Input before the form loads. Load fills the group list, and choosing a group
 * fills the item list through cmbType_SelectedIndexChanged. OK, or a double click on an item,
 * reads the path with SPDataController and hands the new shape and the number boxes to
 * frmBarbola.TakeBounds. Output stays null unless OK succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// Inserts or edits a clip-art shape (GBarbolas). The shapes are the embedded
    /// "SPDATA.&lt;group&gt;.&lt;item&gt;.dat" resources that SPDataController reads; the type list shows
    /// their groups. Position (relative to PageMargin) and size are in millimetres; stored units
    /// are a quarter of a millimetre.
    /// </summary>
    public partial class frmInsPicBarbolas : Form
    {
        private Point _ptPageMargin = Point.Empty;
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        /// <summary>
        /// Shape being edited; null means a new insertion.
        /// </summary>
        private GBarbolas _gbInput;
        private GBarbolas _gbOutput;

        public Point PageMargin
        {
            set { this._ptPageMargin = value; }
        }

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public GBarbolas Input
        {
            set { this._gbInput = value; }
        }

        /// <summary>
        /// Null until btnOK_Click succeeds, so a cancelled dialog yields null.
        /// </summary>
        public GBarbolas Output
        {
            get { return this._gbOutput; }
        }

        public frmInsPicBarbolas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The groups of the embedded shapes, in the order their resources are listed.
        /// </summary>
        private static List<string> GetGroups()
        {
            List<string> groups = new List<string>();
            foreach (string name in typeof(SPDATA.SPDataController).Assembly.GetManifestResourceNames())
            {
                // A name such as "SPDATA.Arrows.Left.dat" splits into four parts, and parts[1],
                // "Arrows", is its group. Names with fewer than four parts are skipped, and
                // Contains keeps each group once, in the order first seen.
                if (name.StartsWith("SPDATA.") && name.EndsWith(".dat"))
                {
                    string[] parts = name.Split('.');
                    if (parts.Length >= 4 && !groups.Contains(parts[1]))
                    {
                        groups.Add(parts[1]);
                    }
                }
            }
            return groups;
        }

        private void frmInsPicBarbolas_Load(object sender, EventArgs e)
        {
            bool bChs = this._ldLanguage == LanguageDef.LAN_CHS;
            this.Text = bChs ? "图标" : "Clip art";
            this.lblType.Text = bChs ? "类型：" : "Type:";
            this.lblList.Text = bChs ? "列表：" : "List:";
            frmBarbola.SetBoundsTexts(bChs, this.grpPos, this.lblX, this.lblY, this.grpSize, this.lblWidth, this.lblHeight, this.btnOK, this.btnCancel);
            this.cmbType.Items.AddRange(GetGroups().ToArray());
            // Default size for a new shape. With Input set, ShowBounds is called afterwards with
            // the same boxes.
            this.nudWidth.Value = 25;
            this.nudHeight.Value = 25;
            if (this._gbInput != null)
            {
                frmBarbola.ShowBounds(this._gbInput, this._ptPageMargin, this.nudX, this.nudY, this.nudWidth, this.nudHeight);
                // Setting SelectedIndex raises cmbType_SelectedIndexChanged, which refills
                // lstItems, so the item lookup on the next line only works after this line. A
                // group no longer present gives -1, which leaves the item list empty and nothing
                // selected.
                this.cmbType.SelectedIndex = this.cmbType.Items.IndexOf(this._gbInput.GroupName);
                this.lstItems.SelectedIndex = this.lstItems.Items.IndexOf(this._gbInput.ItemName);
            }
            else if (this.cmbType.Items.Count > 0)
            {
                this.cmbType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Lists the items of the chosen group by name (the resource name without ".dat").
        /// </summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so a deselected group leaves no stale items.
            this.lstItems.Items.Clear();
            if (this.cmbType.SelectedIndex < 0)
            {
                return;
            }
            foreach (string name in SPDATA.SPDataController.GetNames(this.cmbType.SelectedItem.ToString()))
            {
                // Drops the last four characters, the length of ".dat"; for example "Left.dat"
                // becomes "Left", the name GetItem is later called with.
                this.lstItems.Items.Add(name.Substring(0, name.Length - ".dat".Length));
            }
            if (this.lstItems.Items.Count > 0)
            {
                this.lstItems.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Both lists need a selection, since the group and item names come from them; the
            // dialog stays open after the message.
            if (this.cmbType.SelectedIndex < 0 || this.lstItems.SelectedIndex < 0)
            {
                MessageBox.Show(this, this._ldLanguage == LanguageDef.LAN_CHS ? "未选中任何项，请先选择一项！" : "Please select an item first!",
                    this._ldLanguage == LanguageDef.LAN_CHS ? "错误" : "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string strGroup = this.cmbType.SelectedItem.ToString();
            string strItem = this.lstItems.SelectedItem.ToString();
            SPDATA.MyGraphicsPath mgp = (SPDATA.MyGraphicsPath)SPDATA.SPDataController.GetItem(strGroup, strItem);
            // An empty path counts as a failed load; the user can pick another item without
            // closing the dialog.
            if (mgp.GPath.PointCount == 0)
            {
                MessageBox.Show(this, this._ldLanguage == LanguageDef.LAN_CHS ? "加载数据出错，请尝试选择其他项！" : "The data could not be loaded, please choose another item!",
                    this._ldLanguage == LanguageDef.LAN_CHS ? "错误" : "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this._gbOutput = new GBarbolas(strGroup, strItem, mgp.GPath);
            frmBarbola.TakeBounds(this._gbOutput, this._ptPageMargin, this.nudX, this.nudY, this.nudWidth, this.nudHeight);
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult = DialogResult.OK;
        }

        private void lstItems_DoubleClick(object sender, EventArgs e)
        {
            // Runs the same checks as OK, so a double click on an item that fails to load only
            // shows the error.
            btnOK_Click(sender, e);
        }
    }
}

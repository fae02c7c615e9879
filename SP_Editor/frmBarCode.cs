using System;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;

namespace SP_Editor
{
    /// <summary>
    /// Makes a bar code from a symbology, its data, a module (scale of the bars) and a height in
    /// millimetres (stored, like the page, in quarter millimetres). ValidSize is the room on the
    /// page in stored units: the height may not exceed its height (the caller lengthens the page
    /// to the bar code's width). BarCodeInput, when given, supplies the values shown.
    /// </summary>
    public partial class frmBarCode : Form
    {
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private PageSetupInfo _pgSetup;
        private SizeF _szValid = new SizeF(-1, -1);
        private BarCode _bcInput;
        private BarCode _bcOutput;

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public PageSetupInfo PageSetup
        {
            set { this._pgSetup = value; }
        }

        public SizeF ValidSize
        {
            get { return this._szValid; }
            set { this._szValid = value; }
        }

        public BarCode BarCodeInput
        {
            set { this._bcInput = value; }
        }

        public BarCode BarCodeOutput
        {
            get { return this._bcOutput; }
        }

        public frmBarCode()
        {
            InitializeComponent();
        }

        private void frmBarCode_Load(object sender, EventArgs e)
        {
            bool bChs = this._ldLanguage == LanguageDef.LAN_CHS;
            this.Text = bChs ? "条码" : "Bar code";
            this.lblType.Text = bChs ? "码制：" : "Symbology:";
            this.lblData.Text = bChs ? "数据：" : "Data:";
            this.lblModule.Text = bChs ? "缩放比例：" : "Module:";
            this.lblHeight.Text = bChs ? "高度(mm)：" : "Height(mm):";
            this.chkShowText.Text = bChs ? "显示条码数据" : "Show data";
            this.btnOK.Text = bChs ? "确定" : "OK";
            this.btnCancel.Text = bChs ? "取消" : "Cancel";

            this.cmbType.Items.AddRange(Enum.GetNames(typeof(BarCodeSet.BarCodeSymbology)));
            // Without a valid height from the caller, the page setup gives it.
            if (this._szValid.Height <= 0 && this._pgSetup != null)
            {
                this._szValid.Height = this._pgSetup.GetSubPageValidSize().Height;
            }
            if (this._szValid.Height > 0)
            {
                this.nudHeight.Maximum = Math.Max(this.nudHeight.Minimum, (decimal)(this._szValid.Height / 4));
            }
            BarCode bc = (this._bcInput != null) ? this._bcInput : new BarCode();
            this.cmbType.SelectedIndex = (this._bcInput != null) ? (int)bc.Symbology : (int)BarCodeSet.BarCodeSymbology.Code128;
            this.txtData.Text = bc.CodeData;
            this.nudModule.Value = Math.Max(this.nudModule.Minimum, Math.Min(this.nudModule.Maximum, (decimal)bc.Module));
            this.chkShowText.Checked = bc.ShowText;
            // A new bar code fills the valid height less 2.5 units, as bar codes made from data
            // rows do.
            float fHeight = (this._bcInput != null) ? bc.Height : this._szValid.Height - 2.5f;
            this.nudHeight.Value = Math.Max(this.nudHeight.Minimum, Math.Min(this.nudHeight.Maximum, (decimal)(fHeight / 4)));
        }

        private void ShowError(string strChs, string strEng)
        {
            bool bChs = this._ldLanguage == LanguageDef.LAN_CHS;
            MessageBox.Show(this, bChs ? strChs : strEng, bChs ? "错误" : "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            BarCode bc = (this._bcInput != null) ? (BarCode)this._bcInput.Copy() : new BarCode();
            bc.Symbology = (BarCodeSet.BarCodeSymbology)this.cmbType.SelectedIndex;
            if (this.txtData.Text.Length == 0 || !bc.IsValidText(this.txtData.Text.Replace("#", String.Empty)))
            {
                ShowError("条码数据不符合该码制的规则！", "The data does not fit this symbology!");
                return;
            }
            bc.CodeData = this.txtData.Text;
            bc.Module = (float)this.nudModule.Value;
            bc.ShowText = this.chkShowText.Checked;
            bc.Height = (float)this.nudHeight.Value * 4;
            if (!bc.PrepareDatas())
            {
                ShowError("无法生成条码！", "The bar code could not be made!");
                return;
            }
            this._bcOutput = bc;
            this.DialogResult = DialogResult.OK;
        }
    }
}

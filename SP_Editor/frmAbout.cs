/*
 * Shows the program's name and its assembly version, and on Load switches the captions between
 * Chinese and English.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SP_Editor
{
    /// <summary>
    /// Help > About: the program's name and the version of its assembly.
    /// </summary>
    public partial class frmAbout : Form
    {
        /// <summary>
        /// Defaults to Chinese; the Language setter only takes effect if called before the form is
        /// shown, since the Load handler is the only reader.
        /// </summary>
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public frmAbout()
        {
            InitializeComponent();
        }

        private void frmAbout_Load(object sender, EventArgs e)
        {
            // The version is read from the running assembly's metadata and formatted by
            // Version.ToString.
            string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Any language other than LAN_CHS gets the English captions.
            if (this._ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "关于";
                this.lblVersion.Text = "版本：" + strVersion;
                this.lblCopyright.Text = "标签编辑软件";
                this.btnOK.Text = "确定";
            }
            else
            {
                this.Text = "About";
                this.lblVersion.Text = "Version: " + strVersion;
                this.lblCopyright.Text = "Label editor";
                this.btnOK.Text = "OK";
            }
        }
    }
}

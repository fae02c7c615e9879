namespace SP_Editor
{
    public partial class frmMain
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.tspTop = new System.Windows.Forms.ToolStripPanel();
            this.tlsTextPro = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator34 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTextFontNameCmb = new System.Windows.Forms.ToolStripComboBox();
            this.tsbTextFontSizeCmb = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTextVertical = new System.Windows.Forms.ToolStripButton();
            this.tsbTextBold = new System.Windows.Forms.ToolStripButton();
            this.tsbTextItalic = new System.Windows.Forms.ToolStripButton();
            this.tsbTextUnderLine = new System.Windows.Forms.ToolStripButton();
            this.tsbTextRim = new System.Windows.Forms.ToolStripButton();
            this.tsbTextShadow = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbTextShadowNone = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextShadowHorizontal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextShadowVertical = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextShadowFDiagonal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextShadowBDiagonal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextShadowCross = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextShadowDiagonalCross = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextEffect = new System.Windows.Forms.ToolStripSplitButton();
            this.tsbTextEffNone = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextEffShadow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextEffOutline = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextEffSurround = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTextLeft = new System.Windows.Forms.ToolStripButton();
            this.tsbTextCenter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tlsSnSubSup = new System.Windows.Forms.ToolStrip();
            this.tbTextSub = new System.Windows.Forms.ToolStripButton();
            this.tbTextSup = new System.Windows.Forms.ToolStripButton();
            this.tsbTextSN = new System.Windows.Forms.ToolStripButton();
            this.tlsHelp = new System.Windows.Forms.ToolStrip();
            this.tsbComHelp = new System.Windows.Forms.ToolStripButton();
            this.tlsCommon = new System.Windows.Forms.ToolStrip();
            this.tsbComNew = new System.Windows.Forms.ToolStripButton();
            this.tsbComOpen = new System.Windows.Forms.ToolStripButton();
            this.tsbComSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbComCut = new System.Windows.Forms.ToolStripButton();
            this.tsbComCopy = new System.Windows.Forms.ToolStripButton();
            this.tsbComPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbComUndo = new System.Windows.Forms.ToolStripButton();
            this.tsbComRedo = new System.Windows.Forms.ToolStripButton();
            this.tsbComPreview = new System.Windows.Forms.ToolStripButton();
            this.tsbComZoom = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbComPrint = new System.Windows.Forms.ToolStripButton();
            this.tlsTools = new System.Windows.Forms.ToolStrip();
            this.tsbToolsSelect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator35 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbToolsText = new System.Windows.Forms.ToolStripButton();
            this.tsbToolsDLText = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbToolsLine = new System.Windows.Forms.ToolStripButton();
            this.tsbToolsRectangle = new System.Windows.Forms.ToolStripButton();
            this.tsbToolsEllipse = new System.Windows.Forms.ToolStripButton();
            this.tsbToolsFreeLine = new System.Windows.Forms.ToolStripButton();
            this.tsbToolsPolygon = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbInsertSymbol = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbInsertPageFrame = new System.Windows.Forms.ToolStripButton();
            this.tsbInsertBarCode = new System.Windows.Forms.ToolStripButton();
            this.tsmTableInsert = new System.Windows.Forms.ToolStripDropDownMenu();
            this.tsmTableInsTable = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmTableInsRow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTableInsColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTableDelete = new System.Windows.Forms.ToolStripDropDownMenu();
            this.tsmTableDelTable = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmTableDelRow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTableDelColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.mnsMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileImport = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileImages = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mniFileDataBase = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileDbConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileDbDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileDbOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFileExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mniFilePreview = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFilePrint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mniFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
            this.mniEditCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditCopyTo = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditCopyToOther = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditCopyToBack = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.mniEditDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mniEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.mniInsertPageFrame = new System.Windows.Forms.ToolStripMenuItem();
            this.mniInsPicBarbolas = new System.Windows.Forms.ToolStripMenuItem();
            this.mniInsertBarCode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mniInsertSymbolAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mniInsertSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.mniInsPicSigns = new System.Windows.Forms.ToolStripMenuItem();
            this.mniInsPicture = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mniHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.mniHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmComNew = new System.Windows.Forms.ToolStripMenuItem();
            this.stsMain = new System.Windows.Forms.StatusStrip();
            this.tslInformation = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.tslCAP = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslNUM = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlClient = new System.Windows.Forms.Panel();
            this.pnlView = new ElnoRa.CustomPanel();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.imlTlsTable = new System.Windows.Forms.ImageList(this.components);
            this.openExcelFile = new System.Windows.Forms.OpenFileDialog();
            this.popText = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popTextSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator37 = new System.Windows.Forms.ToolStripSeparator();
            this.popTextCut = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
            this.popTextJustification = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator36 = new System.Windows.Forms.ToolStripSeparator();
            this.popTextSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextDelete_Current = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextDelete_Range = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextDelete_Cbellow = new System.Windows.Forms.ToolStripMenuItem();
            this.popTextInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.popSetFollowingSection = new System.Windows.Forms.ToolStripMenuItem();
            this.popDeleteSN = new System.Windows.Forms.ToolStripMenuItem();
            this.popCommon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popComFont = new System.Windows.Forms.ToolStripMenuItem();
            this.popComFontAll = new System.Windows.Forms.ToolStripMenuItem();
            this.popComFontCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.popComFontBack = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTJ = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTJAll = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTJCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTJBack = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTD = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTDAll = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTDCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.popComTDBack = new System.Windows.Forms.ToolStripMenuItem();
            this.popPageFrame = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popPageFrameAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator41 = new System.Windows.Forms.ToolStripSeparator();
            this.popPageFrameClear = new System.Windows.Forms.ToolStripMenuItem();
            this.popPageFrameClearAll = new System.Windows.Forms.ToolStripMenuItem();
            this.popPageFrameClearCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.popPageFrameClearBack = new System.Windows.Forms.ToolStripMenuItem();
            this.popImage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popImageScale = new System.Windows.Forms.ToolStripMenuItem();
            this.popImgScaleAll = new System.Windows.Forms.ToolStripMenuItem();
            this.popImgScaleCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.popImgScaleBack = new System.Windows.Forms.ToolStripMenuItem();
            this.splView = new System.Windows.Forms.SplitContainer();
            this.panel5 = new System.Windows.Forms.Panel();
            this.labProgress = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splDataBase = new System.Windows.Forms.SplitContainer();
            this.lsbDbTable = new System.Windows.Forms.ListBox();
            this.dgvData = new System.Windows.Forms.DataGridView();
            this.tlsDataBase = new System.Windows.Forms.ToolStrip();
            this.ttbDbName = new System.Windows.Forms.ToolStripTextBox();
            this.tsbDbOpen = new System.Windows.Forms.ToolStripButton();
            this.tsbDbDisconnect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator47 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDbFirst = new System.Windows.Forms.ToolStripButton();
            this.tsbDbPre = new System.Windows.Forms.ToolStripButton();
            this.tsbDbNext = new System.Windows.Forms.ToolStripButton();
            this.tsbDbLast = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator48 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDbFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator51 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDbCaptionCmb = new System.Windows.Forms.ToolStripComboBox();
            this.openDataBase = new System.Windows.Forms.OpenFileDialog();
            this.popDataBase = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popDbText = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbBarcode = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbEditFont = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbEditFontAll = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbEditFontCurrent = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbEditFontBack = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popDbEditItemFont = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator50 = new System.Windows.Forms.ToolStripSeparator();
            this.popDbEditAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.popDbEditDisperse = new System.Windows.Forms.ToolStripMenuItem();
            this.splForm = new System.Windows.Forms.SplitContainer();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnPreviewNew = new System.Windows.Forms.Button();
            this.btnPreveiwDel = new System.Windows.Forms.Button();
            this.splBottom = new System.Windows.Forms.SplitContainer();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.cb_trim = new System.Windows.Forms.ComboBox();
            this.cb_underline = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cb_font = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.gbxPageSize = new System.Windows.Forms.GroupBox();
            this.tbend = new System.Windows.Forms.TextBox();
            this.tbfirst = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cb_select = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.rb_select = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.cb_autoselect = new System.Windows.Forms.ComboBox();
            this.rb_autoselect = new System.Windows.Forms.RadioButton();
            this.nudLength = new System.Windows.Forms.NumericUpDown();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lbl_End = new System.Windows.Forms.Label();
            this.NupCount_SValue = new System.Windows.Forms.NumericUpDown();
            this.lbl_Start = new System.Windows.Forms.Label();
            this.cb_numtype = new System.Windows.Forms.ComboBox();
            this.cb_letter = new System.Windows.Forms.ComboBox();
            this.rb_letter = new System.Windows.Forms.RadioButton();
            this.rb_digit = new System.Windows.Forms.RadioButton();
            this.NupCount_Value = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cb_repeat = new System.Windows.Forms.ComboBox();
            this.cb_decorate = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.repeatValue = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.cmbWidth = new System.Windows.Forms.ComboBox();
            this.cmbFormat = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.cb_count = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.chkAutoTruncation = new System.Windows.Forms.CheckBox();
            this.rb_cbellow_font = new System.Windows.Forms.RadioButton();
            this.rb_all_font = new System.Windows.Forms.RadioButton();
            this.rb_current_repeat = new System.Windows.Forms.RadioButton();
            this.rb_current_font = new System.Windows.Forms.RadioButton();
            this.rb_all_repeat = new System.Windows.Forms.RadioButton();
            this.rb_cbellow_repeat = new System.Windows.Forms.RadioButton();
            this.rb_cbellow_decorate = new System.Windows.Forms.RadioButton();
            this.rb_current_decorate = new System.Windows.Forms.RadioButton();
            this.rb_all_decorate = new System.Windows.Forms.RadioButton();
            this.nudselectLength = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.nudcbellowLength = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.chkAutoLength = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.imlDirection = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.saveFileDialog_Export = new System.Windows.Forms.SaveFileDialog();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.tsdTableAlignment = new ElnoRa.ItemPicker();
            this.tsbTableAliTopLeft = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliTopCenter = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliTopRight = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliCenterLeft = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliCenterCenter = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliCenterRight = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliBottomLeft = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliBottomCenter = new System.Windows.Forms.ToolStripButton();
            this.tsbTableAliBottomRight = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.Button();
            this.tpbtnPrint = new System.Windows.Forms.ToolTip(this.components);
            this.tspTop.SuspendLayout();
            this.tlsTextPro.SuspendLayout();
            this.tlsSnSubSup.SuspendLayout();
            this.tlsHelp.SuspendLayout();
            this.tlsCommon.SuspendLayout();
            this.tlsTools.SuspendLayout();
            this.tsmTableInsert.SuspendLayout();
            this.tsmTableDelete.SuspendLayout();
            this.mnsMain.SuspendLayout();
            this.stsMain.SuspendLayout();
            this.pnlClient.SuspendLayout();
            this.popText.SuspendLayout();
            this.popCommon.SuspendLayout();
            this.popPageFrame.SuspendLayout();
            this.popImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splView)).BeginInit();
            this.splView.Panel1.SuspendLayout();
            this.splView.Panel2.SuspendLayout();
            this.splView.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splDataBase)).BeginInit();
            this.splDataBase.Panel1.SuspendLayout();
            this.splDataBase.Panel2.SuspendLayout();
            this.splDataBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).BeginInit();
            this.tlsDataBase.SuspendLayout();
            this.popDataBase.SuspendLayout();
            this.popDbEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splForm)).BeginInit();
            this.splForm.Panel1.SuspendLayout();
            this.splForm.Panel2.SuspendLayout();
            this.splForm.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splBottom)).BeginInit();
            this.splBottom.Panel1.SuspendLayout();
            this.splBottom.Panel2.SuspendLayout();
            this.splBottom.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.gbxPageSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLength)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_SValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_Value)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.repeatValue)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudselectLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudcbellowLength)).BeginInit();
            this.tsdTableAlignment.SuspendLayout();
            this.SuspendLayout();
            // 
            // tspTop
            // 
            this.tspTop.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.tspTop.Controls.Add(this.tlsTextPro);
            this.tspTop.Controls.Add(this.tlsSnSubSup);
            this.tspTop.Controls.Add(this.tlsHelp);
            this.tspTop.Controls.Add(this.tlsCommon);
            this.tspTop.Controls.Add(this.tlsTools);
            this.tspTop.Location = new System.Drawing.Point(328, 36);
            this.tspTop.Name = "tspTop";
            this.tspTop.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.tspTop.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.tspTop.Size = new System.Drawing.Size(912, 58);
            // 
            // tlsTextPro
            // 
            this.tlsTextPro.Dock = System.Windows.Forms.DockStyle.None;
            this.tlsTextPro.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator34,
            this.tsbTextFontNameCmb,
            this.tsbTextFontSizeCmb,
            this.toolStripSeparator8,
            this.toolStripSeparator14,
            this.tsbTextVertical,
            this.tsbTextBold,
            this.tsbTextItalic,
            this.tsbTextUnderLine,
            this.tsbTextRim,
            this.tsbTextShadow,
            this.tsbTextEffect,
            this.tsbTextLeft,
            this.tsbTextCenter,
            this.toolStripSeparator6,
            this.toolStripSeparator9});
            this.tlsTextPro.Location = new System.Drawing.Point(3, 0);
            this.tlsTextPro.Name = "tlsTextPro";
            this.tlsTextPro.Size = new System.Drawing.Size(483, 25);
            this.tlsTextPro.TabIndex = 1;
            this.tlsTextPro.Text = "文字属性";
            // 
            // toolStripSeparator34
            // 
            this.toolStripSeparator34.Name = "toolStripSeparator34";
            this.toolStripSeparator34.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTextFontNameCmb
            // 
            this.tsbTextFontNameCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsbTextFontNameCmb.MaxDropDownItems = 12;
            this.tsbTextFontNameCmb.Name = "tsbTextFontNameCmb";
            this.tsbTextFontNameCmb.Size = new System.Drawing.Size(140, 25);
            this.tsbTextFontNameCmb.ToolTipText = "字体";
            this.tsbTextFontNameCmb.SelectedIndexChanged += new System.EventHandler(this.tsbTextFontNameCmb_SelectedIndexChanged);
            this.tsbTextFontNameCmb.Click += new System.EventHandler(this.tsbTextFontNameCmb_Click);
            // 
            // tsbTextFontSizeCmb
            // 
            this.tsbTextFontSizeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsbTextFontSizeCmb.Name = "tsbTextFontSizeCmb";
            this.tsbTextFontSizeCmb.Size = new System.Drawing.Size(75, 25);
            this.tsbTextFontSizeCmb.ToolTipText = "字号";
            this.tsbTextFontSizeCmb.SelectedIndexChanged += new System.EventHandler(this.tsbTextFontSizeCmb_SelectedIndexChanged);
            this.tsbTextFontSizeCmb.Leave += new System.EventHandler(this.tsbTextFontSizeCmb_Leave);
            this.tsbTextFontSizeCmb.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tsbTextFontSizeCmb_KeyPress);
            this.tsbTextFontSizeCmb.Click += new System.EventHandler(this.tsbTextFontSizeCmb_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTextVertical
            // 
            this.tsbTextVertical.CheckOnClick = true;
            this.tsbTextVertical.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextVertical.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextVertical.Image")));
            this.tsbTextVertical.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextVertical.Name = "tsbTextVertical";
            this.tsbTextVertical.Size = new System.Drawing.Size(23, 22);
            this.tsbTextVertical.Text = "竖排文本";
            this.tsbTextVertical.CheckedChanged += new System.EventHandler(this.TlsTextProButton_CheckedChanged);
            // 
            // tsbTextBold
            // 
            this.tsbTextBold.BackColor = System.Drawing.SystemColors.Control;
            this.tsbTextBold.CheckOnClick = true;
            this.tsbTextBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextBold.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextBold.Image")));
            this.tsbTextBold.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextBold.Name = "tsbTextBold";
            this.tsbTextBold.Size = new System.Drawing.Size(23, 22);
            this.tsbTextBold.Text = "加粗";
            this.tsbTextBold.CheckedChanged += new System.EventHandler(this.TlsTextProButton_CheckedChanged);
            // 
            // tsbTextItalic
            // 
            this.tsbTextItalic.CheckOnClick = true;
            this.tsbTextItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextItalic.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextItalic.Image")));
            this.tsbTextItalic.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextItalic.Name = "tsbTextItalic";
            this.tsbTextItalic.Size = new System.Drawing.Size(23, 22);
            this.tsbTextItalic.Text = "斜体";
            this.tsbTextItalic.CheckedChanged += new System.EventHandler(this.TlsTextProButton_CheckedChanged);
            // 
            // tsbTextUnderLine
            // 
            this.tsbTextUnderLine.CheckOnClick = true;
            this.tsbTextUnderLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextUnderLine.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextUnderLine.Image")));
            this.tsbTextUnderLine.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextUnderLine.Name = "tsbTextUnderLine";
            this.tsbTextUnderLine.Size = new System.Drawing.Size(23, 22);
            this.tsbTextUnderLine.Text = "下划线";
            this.tsbTextUnderLine.CheckedChanged += new System.EventHandler(this.TlsTextProButton_CheckedChanged);
            // 
            // tsbTextRim
            // 
            this.tsbTextRim.CheckOnClick = true;
            this.tsbTextRim.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextRim.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextRim.Image")));
            this.tsbTextRim.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextRim.Name = "tsbTextRim";
            this.tsbTextRim.Size = new System.Drawing.Size(23, 22);
            this.tsbTextRim.Text = "字符边框";
            this.tsbTextRim.CheckedChanged += new System.EventHandler(this.TlsTextProButton_CheckedChanged);
            // 
            // tsbTextShadow
            // 
            this.tsbTextShadow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextShadow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTextShadowNone,
            this.tsbTextShadowHorizontal,
            this.tsbTextShadowVertical,
            this.tsbTextShadowFDiagonal,
            this.tsbTextShadowBDiagonal,
            this.tsbTextShadowCross,
            this.tsbTextShadowDiagonalCross,
            this.toolStripMenuItem1});
            this.tsbTextShadow.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextShadow.Image")));
            this.tsbTextShadow.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextShadow.Name = "tsbTextShadow";
            this.tsbTextShadow.Size = new System.Drawing.Size(29, 22);
            this.tsbTextShadow.Text = "字符底纹";
            // 
            // tsbTextShadowNone
            // 
            this.tsbTextShadowNone.Checked = true;
            this.tsbTextShadowNone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbTextShadowNone.Name = "tsbTextShadowNone";
            this.tsbTextShadowNone.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowNone.Tag = "-1";
            this.tsbTextShadowNone.Text = "无";
            this.tsbTextShadowNone.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowNone.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // tsbTextShadowHorizontal
            // 
            this.tsbTextShadowHorizontal.Name = "tsbTextShadowHorizontal";
            this.tsbTextShadowHorizontal.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowHorizontal.Tag = "0";
            this.tsbTextShadowHorizontal.ToolTipText = "水平线";
            this.tsbTextShadowHorizontal.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowHorizontal.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // tsbTextShadowVertical
            // 
            this.tsbTextShadowVertical.Name = "tsbTextShadowVertical";
            this.tsbTextShadowVertical.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowVertical.Tag = "1";
            this.tsbTextShadowVertical.ToolTipText = "垂直线";
            this.tsbTextShadowVertical.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowVertical.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // tsbTextShadowFDiagonal
            // 
            this.tsbTextShadowFDiagonal.Name = "tsbTextShadowFDiagonal";
            this.tsbTextShadowFDiagonal.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowFDiagonal.Tag = "2";
            this.tsbTextShadowFDiagonal.ToolTipText = "从左上到右下的对角线";
            this.tsbTextShadowFDiagonal.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowFDiagonal.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // tsbTextShadowBDiagonal
            // 
            this.tsbTextShadowBDiagonal.Name = "tsbTextShadowBDiagonal";
            this.tsbTextShadowBDiagonal.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowBDiagonal.Tag = "3";
            this.tsbTextShadowBDiagonal.ToolTipText = "从右上到左下的对角线";
            this.tsbTextShadowBDiagonal.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowBDiagonal.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // tsbTextShadowCross
            // 
            this.tsbTextShadowCross.Name = "tsbTextShadowCross";
            this.tsbTextShadowCross.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowCross.Tag = "4";
            this.tsbTextShadowCross.ToolTipText = "交叉的水平线和垂直线";
            this.tsbTextShadowCross.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowCross.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // tsbTextShadowDiagonalCross
            // 
            this.tsbTextShadowDiagonalCross.Name = "tsbTextShadowDiagonalCross";
            this.tsbTextShadowDiagonalCross.Size = new System.Drawing.Size(192, 22);
            this.tsbTextShadowDiagonalCross.Tag = "5";
            this.tsbTextShadowDiagonalCross.ToolTipText = "交叉对角线";
            this.tsbTextShadowDiagonalCross.Click += new System.EventHandler(this.tsbTextShadow_Click);
            this.tsbTextShadowDiagonalCross.Paint += new System.Windows.Forms.PaintEventHandler(this.tsbTextShadow_Paint);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(192, 22);
            this.toolStripMenuItem1.Text = "toolStripMenuItem1";
            this.toolStripMenuItem1.Visible = false;
            // 
            // tsbTextEffect
            // 
            this.tsbTextEffect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextEffect.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTextEffNone,
            this.tsbTextEffShadow,
            this.tsbTextEffOutline,
            this.tsbTextEffSurround});
            this.tsbTextEffect.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextEffect.Image")));
            this.tsbTextEffect.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextEffect.Name = "tsbTextEffect";
            this.tsbTextEffect.Size = new System.Drawing.Size(32, 22);
            this.tsbTextEffect.Text = "文字效果";
            // 
            // tsbTextEffNone
            // 
            this.tsbTextEffNone.Checked = true;
            this.tsbTextEffNone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbTextEffNone.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextEffNone.Image")));
            this.tsbTextEffNone.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextEffNone.Name = "tsbTextEffNone";
            this.tsbTextEffNone.Size = new System.Drawing.Size(112, 22);
            this.tsbTextEffNone.Tag = "0";
            this.tsbTextEffNone.Text = "无效果";
            this.tsbTextEffNone.Click += new System.EventHandler(this.tsbTextEffect_Click);
            // 
            // tsbTextEffShadow
            // 
            this.tsbTextEffShadow.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextEffShadow.Image")));
            this.tsbTextEffShadow.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextEffShadow.Name = "tsbTextEffShadow";
            this.tsbTextEffShadow.Size = new System.Drawing.Size(112, 22);
            this.tsbTextEffShadow.Tag = "1";
            this.tsbTextEffShadow.Text = "阴影";
            this.tsbTextEffShadow.Click += new System.EventHandler(this.tsbTextEffect_Click);
            // 
            // tsbTextEffOutline
            // 
            this.tsbTextEffOutline.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextEffOutline.Image")));
            this.tsbTextEffOutline.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextEffOutline.Name = "tsbTextEffOutline";
            this.tsbTextEffOutline.Size = new System.Drawing.Size(112, 22);
            this.tsbTextEffOutline.Tag = "3";
            this.tsbTextEffOutline.Text = "轮廓线";
            this.tsbTextEffOutline.Click += new System.EventHandler(this.tsbTextEffect_Click);
            // 
            // tsbTextEffSurround
            // 
            this.tsbTextEffSurround.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextEffSurround.Image")));
            this.tsbTextEffSurround.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextEffSurround.Name = "tsbTextEffSurround";
            this.tsbTextEffSurround.Size = new System.Drawing.Size(112, 22);
            this.tsbTextEffSurround.Tag = "5";
            this.tsbTextEffSurround.Text = "包围线";
            this.tsbTextEffSurround.Click += new System.EventHandler(this.tsbTextEffect_Click);
            // 
            // tsbTextLeft
            // 
            this.tsbTextLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextLeft.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextLeft.Image")));
            this.tsbTextLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTextLeft.Name = "tsbTextLeft";
            this.tsbTextLeft.Size = new System.Drawing.Size(23, 22);
            this.tsbTextLeft.Text = "MiddleLeft";
            this.tsbTextLeft.Click += new System.EventHandler(this.tsbTextLeft_Click);
            // 
            // tsbTextCenter
            // 
            this.tsbTextCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextCenter.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextCenter.Image")));
            this.tsbTextCenter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTextCenter.Name = "tsbTextCenter";
            this.tsbTextCenter.Size = new System.Drawing.Size(23, 22);
            this.tsbTextCenter.Text = "MiddleCenter";
            this.tsbTextCenter.Click += new System.EventHandler(this.tsbTextCenter_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            // 
            // tlsSnSubSup
            // 
            this.tlsSnSubSup.Dock = System.Windows.Forms.DockStyle.None;
            this.tlsSnSubSup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbTextSub,
            this.tbTextSup,
            this.tsbTextSN});
            this.tlsSnSubSup.Location = new System.Drawing.Point(486, 0);
            this.tlsSnSubSup.Name = "tlsSnSubSup";
            this.tlsSnSubSup.Size = new System.Drawing.Size(81, 25);
            this.tlsSnSubSup.TabIndex = 3;
            // 
            // tbTextSub
            // 
            this.tbTextSub.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbTextSub.Image = ((System.Drawing.Image)(resources.GetObject("tbTextSub.Image")));
            this.tbTextSub.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbTextSub.Name = "tbTextSub";
            this.tbTextSub.Size = new System.Drawing.Size(23, 22);
            this.tbTextSub.Text = "toolStripButton2";
            this.tbTextSub.Click += new System.EventHandler(this.tbTextSub_Click);
            // 
            // tbTextSup
            // 
            this.tbTextSup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbTextSup.Image = ((System.Drawing.Image)(resources.GetObject("tbTextSup.Image")));
            this.tbTextSup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbTextSup.Name = "tbTextSup";
            this.tbTextSup.Size = new System.Drawing.Size(23, 22);
            this.tbTextSup.Text = "toolStripButton3";
            this.tbTextSup.Click += new System.EventHandler(this.tbTextSup_Click);
            // 
            // tsbTextSN
            // 
            this.tsbTextSN.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTextSN.Image = ((System.Drawing.Image)(resources.GetObject("tsbTextSN.Image")));
            this.tsbTextSN.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTextSN.Name = "tsbTextSN";
            this.tsbTextSN.Size = new System.Drawing.Size(23, 22);
            this.tsbTextSN.Text = "toolStripButton4";
            this.tsbTextSN.Click += new System.EventHandler(this.tsbTextSN_Click);
            // 
            // tlsHelp
            // 
            this.tlsHelp.Dock = System.Windows.Forms.DockStyle.None;
            this.tlsHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbComHelp});
            this.tlsHelp.Location = new System.Drawing.Point(567, 0);
            this.tlsHelp.Name = "tlsHelp";
            this.tlsHelp.Size = new System.Drawing.Size(35, 25);
            this.tlsHelp.TabIndex = 4;
            // 
            // tsbComHelp
            // 
            this.tsbComHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComHelp.Image = ((System.Drawing.Image)(resources.GetObject("tsbComHelp.Image")));
            this.tsbComHelp.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComHelp.Name = "tsbComHelp";
            this.tsbComHelp.Size = new System.Drawing.Size(23, 22);
            this.tsbComHelp.Text = "帮助";
            this.tsbComHelp.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tlsCommon
            // 
            this.tlsCommon.AllowItemReorder = true;
            this.tlsCommon.Dock = System.Windows.Forms.DockStyle.None;
            this.tlsCommon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbComNew,
            this.tsbComOpen,
            this.tsbComSave,
            this.toolStripSeparator11,
            this.tsbComCut,
            this.tsbComCopy,
            this.tsbComPaste,
            this.toolStripSeparator12,
            this.tsbComUndo,
            this.tsbComRedo,
            this.tsbComPreview,
            this.tsbComZoom,
            this.toolStripSeparator13,
            this.tsbComPrint});
            this.tlsCommon.Location = new System.Drawing.Point(602, 0);
            this.tlsCommon.Name = "tlsCommon";
            this.tlsCommon.Size = new System.Drawing.Size(268, 25);
            this.tlsCommon.TabIndex = 0;
            this.tlsCommon.Text = "常用";
            // 
            // tsbComNew
            // 
            this.tsbComNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComNew.Image = ((System.Drawing.Image)(resources.GetObject("tsbComNew.Image")));
            this.tsbComNew.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComNew.Name = "tsbComNew";
            this.tsbComNew.Size = new System.Drawing.Size(23, 22);
            this.tsbComNew.Text = "新建空白文档";
            this.tsbComNew.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComOpen
            // 
            this.tsbComOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComOpen.Image = ((System.Drawing.Image)(resources.GetObject("tsbComOpen.Image")));
            this.tsbComOpen.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComOpen.Name = "tsbComOpen";
            this.tsbComOpen.Size = new System.Drawing.Size(23, 22);
            this.tsbComOpen.Text = "打开";
            this.tsbComOpen.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComSave
            // 
            this.tsbComSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbComSave.Image")));
            this.tsbComSave.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComSave.Name = "tsbComSave";
            this.tsbComSave.Size = new System.Drawing.Size(23, 22);
            this.tsbComSave.Text = "保存";
            this.tsbComSave.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbComCut
            // 
            this.tsbComCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComCut.Image = ((System.Drawing.Image)(resources.GetObject("tsbComCut.Image")));
            this.tsbComCut.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComCut.Name = "tsbComCut";
            this.tsbComCut.Size = new System.Drawing.Size(23, 22);
            this.tsbComCut.Text = "剪切";
            this.tsbComCut.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComCopy
            // 
            this.tsbComCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComCopy.Image = ((System.Drawing.Image)(resources.GetObject("tsbComCopy.Image")));
            this.tsbComCopy.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComCopy.Name = "tsbComCopy";
            this.tsbComCopy.Size = new System.Drawing.Size(23, 22);
            this.tsbComCopy.Text = "复制";
            this.tsbComCopy.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComPaste
            // 
            this.tsbComPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComPaste.Image = ((System.Drawing.Image)(resources.GetObject("tsbComPaste.Image")));
            this.tsbComPaste.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComPaste.Name = "tsbComPaste";
            this.tsbComPaste.Size = new System.Drawing.Size(23, 22);
            this.tsbComPaste.Text = "粘贴";
            this.tsbComPaste.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbComUndo
            // 
            this.tsbComUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComUndo.Image = ((System.Drawing.Image)(resources.GetObject("tsbComUndo.Image")));
            this.tsbComUndo.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComUndo.Name = "tsbComUndo";
            this.tsbComUndo.Size = new System.Drawing.Size(23, 26);
            this.tsbComUndo.Text = "撤销";
            this.tsbComUndo.Visible = false;
            this.tsbComUndo.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComRedo
            // 
            this.tsbComRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComRedo.Image = ((System.Drawing.Image)(resources.GetObject("tsbComRedo.Image")));
            this.tsbComRedo.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComRedo.Name = "tsbComRedo";
            this.tsbComRedo.Size = new System.Drawing.Size(23, 22);
            this.tsbComRedo.Text = "重做";
            this.tsbComRedo.Visible = false;
            this.tsbComRedo.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComPreview
            // 
            this.tsbComPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComPreview.Image = ((System.Drawing.Image)(resources.GetObject("tsbComPreview.Image")));
            this.tsbComPreview.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComPreview.Name = "tsbComPreview";
            this.tsbComPreview.Size = new System.Drawing.Size(23, 22);
            this.tsbComPreview.Text = "打印预览";
            this.tsbComPreview.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tsbComZoom
            // 
            this.tsbComZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsbComZoom.Items.AddRange(new object[] {
            "500%",
            "200%",
            "150%",
            "100%",
            "75%",
            "50%",
            "25%",
            "10%"});
            this.tsbComZoom.Name = "tsbComZoom";
            this.tsbComZoom.Size = new System.Drawing.Size(75, 25);
            this.tsbComZoom.ToolTipText = "显示比例";
            this.tsbComZoom.SelectedIndexChanged += new System.EventHandler(this.tsbComZoom_SelectedIndexChanged);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbComPrint
            // 
            this.tsbComPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbComPrint.Image = ((System.Drawing.Image)(resources.GetObject("tsbComPrint.Image")));
            this.tsbComPrint.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbComPrint.Name = "tsbComPrint";
            this.tsbComPrint.Size = new System.Drawing.Size(23, 22);
            this.tsbComPrint.Text = "打印";
            this.tsbComPrint.Visible = false;
            this.tsbComPrint.Click += new System.EventHandler(this.TlsCommonButton_Click);
            // 
            // tlsTools
            // 
            this.tlsTools.Dock = System.Windows.Forms.DockStyle.None;
            this.tlsTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbToolsSelect,
            this.toolStripSeparator35,
            this.tsbToolsText,
            this.tsbToolsDLText,
            this.toolStripButton1,
            this.tsbToolsLine,
            this.tsbToolsRectangle,
            this.tsbToolsEllipse,
            this.tsbToolsFreeLine,
            this.tsbToolsPolygon,
            this.toolStripSeparator26,
            this.tsbInsertSymbol,
            this.toolStripSeparator7,
            this.tsbInsertPageFrame,
            this.tsbInsertBarCode});
            this.tlsTools.Location = new System.Drawing.Point(3, 25);
            this.tlsTools.Name = "tlsTools";
            this.tlsTools.Size = new System.Drawing.Size(214, 25);
            this.tlsTools.TabIndex = 0;
            this.tlsTools.Text = "工具";
            // 
            // tsbToolsSelect
            // 
            this.tsbToolsSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsSelect.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsSelect.Image")));
            this.tsbToolsSelect.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsSelect.Name = "tsbToolsSelect";
            this.tsbToolsSelect.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsSelect.Text = "选择";
            this.tsbToolsSelect.Click += new System.EventHandler(this.tsbToolsSelect_Click);
            // 
            // toolStripSeparator35
            // 
            this.toolStripSeparator35.Name = "toolStripSeparator35";
            this.toolStripSeparator35.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbToolsText
            // 
            this.tsbToolsText.Checked = true;
            this.tsbToolsText.CheckOnClick = true;
            this.tsbToolsText.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbToolsText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsText.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsText.Image")));
            this.tsbToolsText.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsText.Name = "tsbToolsText";
            this.tsbToolsText.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsText.Text = "单行文字";
            this.tsbToolsText.CheckedChanged += new System.EventHandler(this.tsbToolsText_CheckedChanged);
            // 
            // tsbToolsDLText
            // 
            this.tsbToolsDLText.CheckOnClick = true;
            this.tsbToolsDLText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsDLText.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsDLText.Image")));
            this.tsbToolsDLText.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsDLText.Name = "tsbToolsDLText";
            this.tsbToolsDLText.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsDLText.Text = "双行文字";
            this.tsbToolsDLText.Click += new System.EventHandler(this.tsbToolsDLText_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbToolsLine
            // 
            this.tsbToolsLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsLine.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsLine.Image")));
            this.tsbToolsLine.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsLine.Name = "tsbToolsLine";
            this.tsbToolsLine.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsLine.Text = "直线";
            this.tsbToolsLine.CheckedChanged += new System.EventHandler(this.TlsToolsButton_CheckedChanged);
            // 
            // tsbToolsRectangle
            // 
            this.tsbToolsRectangle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsRectangle.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsRectangle.Image")));
            this.tsbToolsRectangle.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsRectangle.Name = "tsbToolsRectangle";
            this.tsbToolsRectangle.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsRectangle.Text = "矩形";
            this.tsbToolsRectangle.CheckedChanged += new System.EventHandler(this.TlsToolsButton_CheckedChanged);
            // 
            // tsbToolsEllipse
            // 
            this.tsbToolsEllipse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsEllipse.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsEllipse.Image")));
            this.tsbToolsEllipse.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsEllipse.Name = "tsbToolsEllipse";
            this.tsbToolsEllipse.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsEllipse.Text = "椭圆";
            this.tsbToolsEllipse.Visible = false;
            this.tsbToolsEllipse.CheckedChanged += new System.EventHandler(this.TlsToolsButton_CheckedChanged);
            // 
            // tsbToolsFreeLine
            // 
            this.tsbToolsFreeLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsFreeLine.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsFreeLine.Image")));
            this.tsbToolsFreeLine.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsFreeLine.Name = "tsbToolsFreeLine";
            this.tsbToolsFreeLine.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsFreeLine.Text = "自由曲线";
            this.tsbToolsFreeLine.Visible = false;
            this.tsbToolsFreeLine.CheckedChanged += new System.EventHandler(this.TlsToolsButton_CheckedChanged);
            // 
            // tsbToolsPolygon
            // 
            this.tsbToolsPolygon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToolsPolygon.Image = ((System.Drawing.Image)(resources.GetObject("tsbToolsPolygon.Image")));
            this.tsbToolsPolygon.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbToolsPolygon.Name = "tsbToolsPolygon";
            this.tsbToolsPolygon.Size = new System.Drawing.Size(23, 22);
            this.tsbToolsPolygon.Text = "自由多边形";
            this.tsbToolsPolygon.Visible = false;
            this.tsbToolsPolygon.CheckedChanged += new System.EventHandler(this.TlsToolsButton_CheckedChanged);
            // 
            // toolStripSeparator26
            // 
            this.toolStripSeparator26.Name = "toolStripSeparator26";
            this.toolStripSeparator26.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbInsertSymbol
            // 
            this.tsbInsertSymbol.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbInsertSymbol.Image = ((System.Drawing.Image)(resources.GetObject("tsbInsertSymbol.Image")));
            this.tsbInsertSymbol.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbInsertSymbol.Name = "tsbInsertSymbol";
            this.tsbInsertSymbol.Size = new System.Drawing.Size(23, 22);
            this.tsbInsertSymbol.Text = "特殊符号";
            this.tsbInsertSymbol.Click += new System.EventHandler(this.TlsInsertButtons_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator7.Visible = false;
            // 
            // tsbInsertPageFrame
            // 
            this.tsbInsertPageFrame.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbInsertPageFrame.Image = ((System.Drawing.Image)(resources.GetObject("tsbInsertPageFrame.Image")));
            this.tsbInsertPageFrame.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbInsertPageFrame.Name = "tsbInsertPageFrame";
            this.tsbInsertPageFrame.Size = new System.Drawing.Size(23, 22);
            this.tsbInsertPageFrame.Text = "装饰框";
            this.tsbInsertPageFrame.Click += new System.EventHandler(this.TlsInsertButtons_Click);
            // 
            // tsbInsertBarCode
            // 
            this.tsbInsertBarCode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbInsertBarCode.Image = ((System.Drawing.Image)(resources.GetObject("tsbInsertBarCode.Image")));
            this.tsbInsertBarCode.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbInsertBarCode.Name = "tsbInsertBarCode";
            this.tsbInsertBarCode.Size = new System.Drawing.Size(23, 22);
            this.tsbInsertBarCode.Text = "条形码";
            this.tsbInsertBarCode.Click += new System.EventHandler(this.tsbInsertBarCode_Click);
            // 
            // tsmTableInsert
            // 
            this.tsmTableInsert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmTableInsTable,
            this.toolStripSeparator16,
            this.tsmTableInsRow,
            this.tsmTableInsColumn});
            this.tsmTableInsert.Name = "tsmTableInsert";
            this.tsmTableInsert.Size = new System.Drawing.Size(149, 76);
            this.tsmTableInsert.Text = "表格工具栏的插入按钮的下拉菜单";
            // 
            // tsmTableInsTable
            // 
            this.tsmTableInsTable.Image = ((System.Drawing.Image)(resources.GetObject("tsmTableInsTable.Image")));
            this.tsmTableInsTable.ImageTransparentColor = System.Drawing.Color.White;
            this.tsmTableInsTable.Name = "tsmTableInsTable";
            this.tsmTableInsTable.Size = new System.Drawing.Size(148, 22);
            this.tsmTableInsTable.Tag = "1";
            this.tsmTableInsTable.Text = "插入表格(&T)...";
            this.tsmTableInsTable.ToolTipText = "插入表格";
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(145, 6);
            // 
            // tsmTableInsRow
            // 
            this.tsmTableInsRow.Image = ((System.Drawing.Image)(resources.GetObject("tsmTableInsRow.Image")));
            this.tsmTableInsRow.ImageTransparentColor = System.Drawing.Color.White;
            this.tsmTableInsRow.Name = "tsmTableInsRow";
            this.tsmTableInsRow.Size = new System.Drawing.Size(148, 22);
            this.tsmTableInsRow.Tag = "2";
            this.tsmTableInsRow.Text = "插入行(&R)";
            this.tsmTableInsRow.ToolTipText = "插入行";
            // 
            // tsmTableInsColumn
            // 
            this.tsmTableInsColumn.Image = ((System.Drawing.Image)(resources.GetObject("tsmTableInsColumn.Image")));
            this.tsmTableInsColumn.ImageTransparentColor = System.Drawing.Color.White;
            this.tsmTableInsColumn.Name = "tsmTableInsColumn";
            this.tsmTableInsColumn.Size = new System.Drawing.Size(148, 22);
            this.tsmTableInsColumn.Tag = "3";
            this.tsmTableInsColumn.Text = "插入列(&C)";
            this.tsmTableInsColumn.ToolTipText = "插入列";
            // 
            // tsmTableDelete
            // 
            this.tsmTableDelete.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmTableDelTable,
            this.toolStripSeparator17,
            this.tsmTableDelRow,
            this.tsmTableDelColumn});
            this.tsmTableDelete.Name = "tsmTableDelete";
            this.tsmTableDelete.Size = new System.Drawing.Size(142, 76);
            // 
            // tsmTableDelTable
            // 
            this.tsmTableDelTable.Image = ((System.Drawing.Image)(resources.GetObject("tsmTableDelTable.Image")));
            this.tsmTableDelTable.ImageTransparentColor = System.Drawing.Color.White;
            this.tsmTableDelTable.Name = "tsmTableDelTable";
            this.tsmTableDelTable.Size = new System.Drawing.Size(141, 22);
            this.tsmTableDelTable.Tag = "5";
            this.tsmTableDelTable.Text = "删除表格(&D)";
            this.tsmTableDelTable.ToolTipText = "删除表格";
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(138, 6);
            // 
            // tsmTableDelRow
            // 
            this.tsmTableDelRow.Image = ((System.Drawing.Image)(resources.GetObject("tsmTableDelRow.Image")));
            this.tsmTableDelRow.ImageTransparentColor = System.Drawing.Color.White;
            this.tsmTableDelRow.Name = "tsmTableDelRow";
            this.tsmTableDelRow.Size = new System.Drawing.Size(141, 22);
            this.tsmTableDelRow.Tag = "6";
            this.tsmTableDelRow.Text = "删除行(&R)";
            this.tsmTableDelRow.ToolTipText = "删除行";
            // 
            // tsmTableDelColumn
            // 
            this.tsmTableDelColumn.Image = ((System.Drawing.Image)(resources.GetObject("tsmTableDelColumn.Image")));
            this.tsmTableDelColumn.ImageTransparentColor = System.Drawing.Color.White;
            this.tsmTableDelColumn.Name = "tsmTableDelColumn";
            this.tsmTableDelColumn.Size = new System.Drawing.Size(141, 22);
            this.tsmTableDelColumn.Tag = "7";
            this.tsmTableDelColumn.Text = "删除列(&C)";
            this.tsmTableDelColumn.ToolTipText = "删除列";
            // 
            // mnsMain
            // 
            this.mnsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.mnsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuInsert,
            this.mnuHelp});
            this.mnsMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.mnsMain.Location = new System.Drawing.Point(0, 0);
            this.mnsMain.Name = "mnsMain";
            this.mnsMain.Size = new System.Drawing.Size(1499, 25);
            this.mnsMain.TabIndex = 1;
            this.mnsMain.Text = "主菜单";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniFileNew,
            this.mniFileOpen,
            this.mniFileImport,
            this.mniFileImages,
            this.toolStripSeparator1,
            this.mniFileDataBase,
            this.mniFileSave,
            this.mniFileSaveAs,
            this.mniFileExport,
            this.toolStripSeparator2,
            this.mniFilePreview,
            this.mniFilePrint,
            this.toolStripSeparator3,
            this.mniFileExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(58, 21);
            this.mnuFile.Text = "文件(&F)";
            // 
            // mniFileNew
            // 
            this.mniFileNew.Image = ((System.Drawing.Image)(resources.GetObject("mniFileNew.Image")));
            this.mniFileNew.ImageTransparentColor = System.Drawing.Color.White;
            this.mniFileNew.Name = "mniFileNew";
            this.mniFileNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.mniFileNew.Size = new System.Drawing.Size(174, 22);
            this.mniFileNew.Text = "新建(&N)";
            this.mniFileNew.Click += new System.EventHandler(this.mniFileNew_Click);
            // 
            // mniFileOpen
            // 
            this.mniFileOpen.Image = ((System.Drawing.Image)(resources.GetObject("mniFileOpen.Image")));
            this.mniFileOpen.ImageTransparentColor = System.Drawing.Color.White;
            this.mniFileOpen.Name = "mniFileOpen";
            this.mniFileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mniFileOpen.Size = new System.Drawing.Size(174, 22);
            this.mniFileOpen.Text = "打开(&O)...";
            this.mniFileOpen.Click += new System.EventHandler(this.mniFileOpen_Click);
            // 
            // mniFileImport
            // 
            this.mniFileImport.Name = "mniFileImport";
            this.mniFileImport.Size = new System.Drawing.Size(174, 22);
            this.mniFileImport.Text = "导入Excel文件(&I)...";
            this.mniFileImport.Click += new System.EventHandler(this.mniFileImport_Click);
            // 
            // mniFileImages
            // 
            this.mniFileImages.Name = "mniFileImages";
            this.mniFileImages.Size = new System.Drawing.Size(174, 22);
            this.mniFileImages.Text = "导入图片文件";
            this.mniFileImages.Visible = false;
            this.mniFileImages.Click += new System.EventHandler(this.mniFileImages_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(171, 6);
            // 
            // mniFileDataBase
            // 
            this.mniFileDataBase.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniFileDbConnect,
            this.mniFileDbDisconnect,
            this.mniFileDbOpen});
            this.mniFileDataBase.Enabled = false;
            this.mniFileDataBase.Name = "mniFileDataBase";
            this.mniFileDataBase.Size = new System.Drawing.Size(174, 22);
            this.mniFileDataBase.Text = "数据库(&D)";
            this.mniFileDataBase.Visible = false;
            // 
            // mniFileDbConnect
            // 
            this.mniFileDbConnect.Name = "mniFileDbConnect";
            this.mniFileDbConnect.Size = new System.Drawing.Size(127, 22);
            this.mniFileDbConnect.Text = "连接(&C)...";
            this.mniFileDbConnect.Click += new System.EventHandler(this.mniFileDbConnect_Click);
            // 
            // mniFileDbDisconnect
            // 
            this.mniFileDbDisconnect.Enabled = false;
            this.mniFileDbDisconnect.Name = "mniFileDbDisconnect";
            this.mniFileDbDisconnect.Size = new System.Drawing.Size(127, 22);
            this.mniFileDbDisconnect.Text = "断开(&D)";
            this.mniFileDbDisconnect.Click += new System.EventHandler(this.mniFileDbDisconnect_Click);
            // 
            // mniFileDbOpen
            // 
            this.mniFileDbOpen.Enabled = false;
            this.mniFileDbOpen.Name = "mniFileDbOpen";
            this.mniFileDbOpen.Size = new System.Drawing.Size(127, 22);
            this.mniFileDbOpen.Text = "改变(&O)...";
            this.mniFileDbOpen.Click += new System.EventHandler(this.mniFileDbOpen_Click);
            // 
            // mniFileSave
            // 
            this.mniFileSave.Image = ((System.Drawing.Image)(resources.GetObject("mniFileSave.Image")));
            this.mniFileSave.ImageTransparentColor = System.Drawing.Color.White;
            this.mniFileSave.Name = "mniFileSave";
            this.mniFileSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.mniFileSave.Size = new System.Drawing.Size(174, 22);
            this.mniFileSave.Text = "保存(&S)";
            this.mniFileSave.Click += new System.EventHandler(this.mniFileSave_Click);
            // 
            // mniFileSaveAs
            // 
            this.mniFileSaveAs.Name = "mniFileSaveAs";
            this.mniFileSaveAs.Size = new System.Drawing.Size(174, 22);
            this.mniFileSaveAs.Text = "另存为(&A)...";
            this.mniFileSaveAs.Click += new System.EventHandler(this.mniFileSaveAs_Click);
            // 
            // mniFileExport
            // 
            this.mniFileExport.Name = "mniFileExport";
            this.mniFileExport.Size = new System.Drawing.Size(174, 22);
            this.mniFileExport.Text = "导出本机文件";
            this.mniFileExport.Click += new System.EventHandler(this.mniFileExport_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(171, 6);
            // 
            // mniFilePreview
            // 
            this.mniFilePreview.Image = ((System.Drawing.Image)(resources.GetObject("mniFilePreview.Image")));
            this.mniFilePreview.ImageTransparentColor = System.Drawing.Color.White;
            this.mniFilePreview.Name = "mniFilePreview";
            this.mniFilePreview.Size = new System.Drawing.Size(174, 22);
            this.mniFilePreview.Text = "打印预览(&V)...";
            this.mniFilePreview.Click += new System.EventHandler(this.mniFilePreview_Click);
            // 
            // mniFilePrint
            // 
            this.mniFilePrint.Image = ((System.Drawing.Image)(resources.GetObject("mniFilePrint.Image")));
            this.mniFilePrint.ImageTransparentColor = System.Drawing.Color.White;
            this.mniFilePrint.Name = "mniFilePrint";
            this.mniFilePrint.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.mniFilePrint.Size = new System.Drawing.Size(174, 22);
            this.mniFilePrint.Text = "打印(&P)...";
            this.mniFilePrint.Click += new System.EventHandler(this.mniFilePrint_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(171, 6);
            // 
            // mniFileExit
            // 
            this.mniFileExit.Name = "mniFileExit";
            this.mniFileExit.Size = new System.Drawing.Size(174, 22);
            this.mniFileExit.Text = "退出(&X)";
            this.mniFileExit.Click += new System.EventHandler(this.mniFileExit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniEditUndo,
            this.mniEditRedo,
            this.toolStripSeparator33,
            this.mniEditCut,
            this.mniEditCopy,
            this.mniEditCopyTo,
            this.mniEditPaste,
            this.mniEditDelete,
            this.toolStripSeparator4,
            this.mniEditSelectAll});
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Size = new System.Drawing.Size(59, 21);
            this.mnuEdit.Text = "编辑(&E)";
            this.mnuEdit.DropDownOpened += new System.EventHandler(this.mnuEdit_DropDownOpened);
            // 
            // mniEditUndo
            // 
            this.mniEditUndo.Image = ((System.Drawing.Image)(resources.GetObject("mniEditUndo.Image")));
            this.mniEditUndo.ImageTransparentColor = System.Drawing.Color.White;
            this.mniEditUndo.Name = "mniEditUndo";
            this.mniEditUndo.Size = new System.Drawing.Size(161, 22);
            this.mniEditUndo.Text = "撤销(&U)";
            this.mniEditUndo.Visible = false;
            this.mniEditUndo.Click += new System.EventHandler(this.mniEditUndo_Click);
            // 
            // mniEditRedo
            // 
            this.mniEditRedo.Image = ((System.Drawing.Image)(resources.GetObject("mniEditRedo.Image")));
            this.mniEditRedo.ImageTransparentColor = System.Drawing.Color.White;
            this.mniEditRedo.Name = "mniEditRedo";
            this.mniEditRedo.Size = new System.Drawing.Size(161, 22);
            this.mniEditRedo.Text = "重做(&R)";
            this.mniEditRedo.Visible = false;
            this.mniEditRedo.Click += new System.EventHandler(this.mniEditRedo_Click);
            // 
            // toolStripSeparator33
            // 
            this.toolStripSeparator33.Name = "toolStripSeparator33";
            this.toolStripSeparator33.Size = new System.Drawing.Size(158, 6);
            // 
            // mniEditCut
            // 
            this.mniEditCut.Image = ((System.Drawing.Image)(resources.GetObject("mniEditCut.Image")));
            this.mniEditCut.ImageTransparentColor = System.Drawing.Color.White;
            this.mniEditCut.Name = "mniEditCut";
            this.mniEditCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.mniEditCut.Size = new System.Drawing.Size(161, 22);
            this.mniEditCut.Text = "剪切(&X)";
            this.mniEditCut.Click += new System.EventHandler(this.mniEditCut_Click);
            // 
            // mniEditCopy
            // 
            this.mniEditCopy.Image = ((System.Drawing.Image)(resources.GetObject("mniEditCopy.Image")));
            this.mniEditCopy.ImageTransparentColor = System.Drawing.Color.White;
            this.mniEditCopy.Name = "mniEditCopy";
            this.mniEditCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.mniEditCopy.Size = new System.Drawing.Size(161, 22);
            this.mniEditCopy.Text = "复制(&C)";
            this.mniEditCopy.Click += new System.EventHandler(this.mniEditCopy_Click);
            // 
            // mniEditCopyTo
            // 
            this.mniEditCopyTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniEditCopyToOther,
            this.mniEditCopyToBack});
            this.mniEditCopyTo.Name = "mniEditCopyTo";
            this.mniEditCopyTo.Size = new System.Drawing.Size(161, 22);
            this.mniEditCopyTo.Text = "复制到(&C)";
            // 
            // mniEditCopyToOther
            // 
            this.mniEditCopyToOther.Name = "mniEditCopyToOther";
            this.mniEditCopyToOther.Size = new System.Drawing.Size(130, 22);
            this.mniEditCopyToOther.Text = "其他页(&O)";
            this.mniEditCopyToOther.Click += new System.EventHandler(this.mniEditCopyToOther_Click);
            // 
            // mniEditCopyToBack
            // 
            this.mniEditCopyToBack.Name = "mniEditCopyToBack";
            this.mniEditCopyToBack.Size = new System.Drawing.Size(130, 22);
            this.mniEditCopyToBack.Text = "后继页(&B)";
            this.mniEditCopyToBack.Click += new System.EventHandler(this.mniEditCopyToBack_Click);
            // 
            // mniEditPaste
            // 
            this.mniEditPaste.Image = ((System.Drawing.Image)(resources.GetObject("mniEditPaste.Image")));
            this.mniEditPaste.ImageTransparentColor = System.Drawing.Color.White;
            this.mniEditPaste.Name = "mniEditPaste";
            this.mniEditPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.mniEditPaste.Size = new System.Drawing.Size(161, 22);
            this.mniEditPaste.Text = "粘贴(&V)";
            this.mniEditPaste.Click += new System.EventHandler(this.mniEditPaste_Click);
            // 
            // mniEditDelete
            // 
            this.mniEditDelete.Image = ((System.Drawing.Image)(resources.GetObject("mniEditDelete.Image")));
            this.mniEditDelete.ImageTransparentColor = System.Drawing.Color.White;
            this.mniEditDelete.Name = "mniEditDelete";
            this.mniEditDelete.Size = new System.Drawing.Size(161, 22);
            this.mniEditDelete.Text = "删除(&D)";
            this.mniEditDelete.Click += new System.EventHandler(this.mniEditDelete_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(158, 6);
            // 
            // mniEditSelectAll
            // 
            this.mniEditSelectAll.Name = "mniEditSelectAll";
            this.mniEditSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.mniEditSelectAll.Size = new System.Drawing.Size(161, 22);
            this.mniEditSelectAll.Text = "全选(&L)";
            this.mniEditSelectAll.Visible = false;
            this.mniEditSelectAll.Click += new System.EventHandler(this.mniEditSelectAll_Click);
            // 
            // mnuInsert
            // 
            this.mnuInsert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniInsertPageFrame,
            this.mniInsPicBarbolas,
            this.mniInsertBarCode,
            this.toolStripSeparator5,
            this.mniInsertSymbolAll,
            this.mniInsertSymbol,
            this.mniInsPicSigns,
            this.mniInsPicture});
            this.mnuInsert.Name = "mnuInsert";
            this.mnuInsert.Size = new System.Drawing.Size(56, 21);
            this.mnuInsert.Text = "插入(&I)";
            // 
            // mniInsertPageFrame
            // 
            this.mniInsertPageFrame.Image = ((System.Drawing.Image)(resources.GetObject("mniInsertPageFrame.Image")));
            this.mniInsertPageFrame.ImageTransparentColor = System.Drawing.Color.White;
            this.mniInsertPageFrame.Name = "mniInsertPageFrame";
            this.mniInsertPageFrame.Size = new System.Drawing.Size(148, 22);
            this.mniInsertPageFrame.Text = "装饰框(&F)...";
            this.mniInsertPageFrame.Click += new System.EventHandler(this.mniInsertPageFrame_Click);
            // 
            // mniInsPicBarbolas
            // 
            this.mniInsPicBarbolas.Image = ((System.Drawing.Image)(resources.GetObject("mniInsPicBarbolas.Image")));
            this.mniInsPicBarbolas.ImageTransparentColor = System.Drawing.Color.White;
            this.mniInsPicBarbolas.Name = "mniInsPicBarbolas";
            this.mniInsPicBarbolas.Size = new System.Drawing.Size(148, 22);
            this.mniInsPicBarbolas.Text = "剪贴图(&B)...";
            this.mniInsPicBarbolas.Click += new System.EventHandler(this.mniInsPicBarbolas_Click);
            // 
            // mniInsertBarCode
            // 
            this.mniInsertBarCode.Image = ((System.Drawing.Image)(resources.GetObject("mniInsertBarCode.Image")));
            this.mniInsertBarCode.ImageTransparentColor = System.Drawing.Color.White;
            this.mniInsertBarCode.Name = "mniInsertBarCode";
            this.mniInsertBarCode.Size = new System.Drawing.Size(148, 22);
            this.mniInsertBarCode.Text = "条形码(&B)...";
            this.mniInsertBarCode.Click += new System.EventHandler(this.mniInsertBarCode_Click_1);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(145, 6);
            // 
            // mniInsertSymbolAll
            // 
            this.mniInsertSymbolAll.Name = "mniInsertSymbolAll";
            this.mniInsertSymbolAll.Size = new System.Drawing.Size(148, 22);
            this.mniInsertSymbolAll.Text = "符号(&M)...";
            this.mniInsertSymbolAll.Click += new System.EventHandler(this.mniInsertSymbolAll_Click);
            // 
            // mniInsertSymbol
            // 
            this.mniInsertSymbol.Image = ((System.Drawing.Image)(resources.GetObject("mniInsertSymbol.Image")));
            this.mniInsertSymbol.ImageTransparentColor = System.Drawing.Color.White;
            this.mniInsertSymbol.Name = "mniInsertSymbol";
            this.mniInsertSymbol.Size = new System.Drawing.Size(148, 22);
            this.mniInsertSymbol.Text = "特殊符号(&Y)...";
            this.mniInsertSymbol.Click += new System.EventHandler(this.mniInsertSymbol_Click);
            // 
            // mniInsPicSigns
            // 
            this.mniInsPicSigns.Name = "mniInsPicSigns";
            this.mniInsPicSigns.Size = new System.Drawing.Size(148, 22);
            this.mniInsPicSigns.Text = "标识集";
            this.mniInsPicSigns.Click += new System.EventHandler(this.mniInsPicSigns_Click);
            // 
            // mniInsPicture
            // 
            this.mniInsPicture.Name = "mniInsPicture";
            this.mniInsPicture.Size = new System.Drawing.Size(148, 22);
            this.mniInsPicture.Text = "来自文件";
            this.mniInsPicture.Visible = false;
            this.mniInsPicture.Click += new System.EventHandler(this.mniInsPicture_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniHelpHelp,
            this.toolStripSeparator10,
            this.mniHelpAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(61, 21);
            this.mnuHelp.Text = "帮助(&H)";
            // 
            // mniHelpHelp
            // 
            this.mniHelpHelp.Image = ((System.Drawing.Image)(resources.GetObject("mniHelpHelp.Image")));
            this.mniHelpHelp.ImageTransparentColor = System.Drawing.Color.White;
            this.mniHelpHelp.Name = "mniHelpHelp";
            this.mniHelpHelp.Size = new System.Drawing.Size(141, 22);
            this.mniHelpHelp.Text = "使用帮助(&H)";
            this.mniHelpHelp.Click += new System.EventHandler(this.mniHelpHelp_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(138, 6);
            // 
            // mniHelpAbout
            // 
            this.mniHelpAbout.Name = "mniHelpAbout";
            this.mniHelpAbout.Size = new System.Drawing.Size(141, 22);
            this.mniHelpAbout.Text = "关于(&A)";
            this.mniHelpAbout.Click += new System.EventHandler(this.mniHelpAbout_Click);
            // 
            // tsmComNew
            // 
            this.tsmComNew.Checked = true;
            this.tsmComNew.CheckOnClick = true;
            this.tsmComNew.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmComNew.Name = "tsmComNew";
            this.tsmComNew.Size = new System.Drawing.Size(142, 22);
            this.tsmComNew.Text = "新建空白文档";
            // 
            // stsMain
            // 
            this.stsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslInformation,
            this.tslProgressBar,
            this.tslCAP,
            this.tslNUM});
            this.stsMain.Location = new System.Drawing.Point(0, 582);
            this.stsMain.Name = "stsMain";
            this.stsMain.Size = new System.Drawing.Size(1499, 22);
            this.stsMain.TabIndex = 5;
            this.stsMain.Text = "statusStrip1";
            // 
            // tslInformation
            // 
            this.tslInformation.Name = "tslInformation";
            this.tslInformation.Size = new System.Drawing.Size(1424, 17);
            this.tslInformation.Spring = true;
            this.tslInformation.Text = "就绪";
            this.tslInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tslProgressBar
            // 
            this.tslProgressBar.Name = "tslProgressBar";
            this.tslProgressBar.Size = new System.Drawing.Size(120, 16);
            this.tslProgressBar.Visible = false;
            // 
            // tslCAP
            // 
            this.tslCAP.AutoSize = false;
            this.tslCAP.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tslCAP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tslCAP.Name = "tslCAP";
            this.tslCAP.Size = new System.Drawing.Size(30, 17);
            this.tslCAP.Text = "CAP";
            // 
            // tslNUM
            // 
            this.tslNUM.AutoSize = false;
            this.tslNUM.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tslNUM.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tslNUM.Name = "tslNUM";
            this.tslNUM.Size = new System.Drawing.Size(30, 17);
            this.tslNUM.Text = "NUM";
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.pnlView);
            this.pnlClient.Location = new System.Drawing.Point(35, 17);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Padding = new System.Windows.Forms.Padding(36, 36, 0, 0);
            this.pnlClient.Size = new System.Drawing.Size(260, 181);
            this.pnlClient.TabIndex = 0;
            // 
            // pnlView
            // 
            this.pnlView.AutoScroll = true;
            this.pnlView.AutoScrollMinSize = new System.Drawing.Size(900, 900);
            this.pnlView.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.pnlView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlView.ImeMode = System.Windows.Forms.ImeMode.On;
            this.pnlView.Location = new System.Drawing.Point(89, 26);
            this.pnlView.Name = "pnlView";
            this.pnlView.Size = new System.Drawing.Size(168, 152);
            this.pnlView.TabIndex = 0;
            this.pnlView.OnHScroll += new ElnoRa.CustomPanel.ScrollHandler(this.pnlView_OnHScroll);
            this.pnlView.OnVScroll += new ElnoRa.CustomPanel.ScrollHandler(this.pnlView_OnVScroll);
            this.pnlView.OnChar += new ElnoRa.CustomPanel.KeyHandle(this.pnlView_OnChar);
            this.pnlView.OnCmdKeyDown += new ElnoRa.CustomPanel.KeyHandle(this.pnlView_OnCmdKeyDown);
            this.pnlView.OnCmdKeyUp += new ElnoRa.CustomPanel.KeyHandle(this.pnlView_OnCmdKeyUp);
            this.pnlView.ImeStartComposition += new ElnoRa.CustomPanel.ImeHandler(this.pnlView_ImeStartComposition);
            this.pnlView.ImeEndComposition += new ElnoRa.CustomPanel.ImeHandler(this.pnlView_ImeEndComposition);
            this.pnlView.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlView_Paint);
            this.pnlView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseDoubleClick);
            this.pnlView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseDown);
            this.pnlView.MouseLeave += new System.EventHandler(this.pnlView_MouseLeave);
            this.pnlView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseMove);
            this.pnlView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseUp);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "tps";
            this.saveFileDialog.Filter = "TP-E Editor File(*.tps)|*.tps";
            this.saveFileDialog.InitialDirectory = "我的文档";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.Title = "保存";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = " ";
            this.openFileDialog.Filter = "TP-E Editor File(*.tps)|*.tps|All files(*.*)|*.*";
            this.openFileDialog.RestoreDirectory = true;
            // 
            // imlTlsTable
            // 
            this.imlTlsTable.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTlsTable.ImageStream")));
            this.imlTlsTable.TransparentColor = System.Drawing.Color.White;
            this.imlTlsTable.Images.SetKeyName(0, "");
            this.imlTlsTable.Images.SetKeyName(1, "");
            this.imlTlsTable.Images.SetKeyName(2, "");
            this.imlTlsTable.Images.SetKeyName(3, "");
            this.imlTlsTable.Images.SetKeyName(4, "");
            this.imlTlsTable.Images.SetKeyName(5, "");
            this.imlTlsTable.Images.SetKeyName(6, "");
            this.imlTlsTable.Images.SetKeyName(7, "");
            this.imlTlsTable.Images.SetKeyName(8, "");
            this.imlTlsTable.Images.SetKeyName(9, "");
            this.imlTlsTable.Images.SetKeyName(10, "");
            this.imlTlsTable.Images.SetKeyName(11, "");
            this.imlTlsTable.Images.SetKeyName(12, "");
            this.imlTlsTable.Images.SetKeyName(13, "");
            this.imlTlsTable.Images.SetKeyName(14, "");
            this.imlTlsTable.Images.SetKeyName(15, "");
            this.imlTlsTable.Images.SetKeyName(16, "");
            this.imlTlsTable.Images.SetKeyName(17, "");
            this.imlTlsTable.Images.SetKeyName(18, "");
            this.imlTlsTable.Images.SetKeyName(19, "");
            this.imlTlsTable.Images.SetKeyName(20, "");
            this.imlTlsTable.Images.SetKeyName(21, "");
            this.imlTlsTable.Images.SetKeyName(22, "");
            this.imlTlsTable.Images.SetKeyName(23, "");
            this.imlTlsTable.Images.SetKeyName(24, "");
            this.imlTlsTable.Images.SetKeyName(25, "");
            this.imlTlsTable.Images.SetKeyName(26, "");
            this.imlTlsTable.Images.SetKeyName(27, "");
            this.imlTlsTable.Images.SetKeyName(28, "");
            this.imlTlsTable.Images.SetKeyName(29, "rowheight.bmp");
            // 
            // openExcelFile
            // 
            this.openExcelFile.Filter = "所有 Excel 文件 （*.xls;*.xlsx）|*.xls;*.xlsx";
            this.openExcelFile.Title = "打开Excel文件";
            // 
            // popText
            // 
            this.popText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popTextSelect,
            this.toolStripSeparator37,
            this.popTextCut,
            this.popTextCopy,
            this.popTextPaste,
            this.toolStripSeparator30,
            this.popTextJustification,
            this.toolStripSeparator36,
            this.popTextSymbol,
            this.popTextDelete,
            this.popTextInsert,
            this.popSetFollowingSection,
            this.popDeleteSN});
            this.popText.Name = "popText";
            this.popText.Size = new System.Drawing.Size(147, 242);
            // 
            // popTextSelect
            // 
            this.popTextSelect.Image = ((System.Drawing.Image)(resources.GetObject("popTextSelect.Image")));
            this.popTextSelect.ImageTransparentColor = System.Drawing.Color.White;
            this.popTextSelect.Name = "popTextSelect";
            this.popTextSelect.Size = new System.Drawing.Size(146, 22);
            this.popTextSelect.Text = "选择(&S)";
            this.popTextSelect.Visible = false;
            this.popTextSelect.Click += new System.EventHandler(this.popTextSelect_Click);
            // 
            // toolStripSeparator37
            // 
            this.toolStripSeparator37.Name = "toolStripSeparator37";
            this.toolStripSeparator37.Size = new System.Drawing.Size(143, 6);
            this.toolStripSeparator37.Visible = false;
            // 
            // popTextCut
            // 
            this.popTextCut.Image = ((System.Drawing.Image)(resources.GetObject("popTextCut.Image")));
            this.popTextCut.ImageTransparentColor = System.Drawing.Color.White;
            this.popTextCut.Name = "popTextCut";
            this.popTextCut.Size = new System.Drawing.Size(146, 22);
            this.popTextCut.Text = "剪切(&X)";
            this.popTextCut.Click += new System.EventHandler(this.popTextCut_Click);
            // 
            // popTextCopy
            // 
            this.popTextCopy.Image = ((System.Drawing.Image)(resources.GetObject("popTextCopy.Image")));
            this.popTextCopy.ImageTransparentColor = System.Drawing.Color.White;
            this.popTextCopy.Name = "popTextCopy";
            this.popTextCopy.Size = new System.Drawing.Size(146, 22);
            this.popTextCopy.Text = "复制(&C)";
            this.popTextCopy.Click += new System.EventHandler(this.popTextCopy_Click);
            // 
            // popTextPaste
            // 
            this.popTextPaste.Image = ((System.Drawing.Image)(resources.GetObject("popTextPaste.Image")));
            this.popTextPaste.ImageTransparentColor = System.Drawing.Color.White;
            this.popTextPaste.Name = "popTextPaste";
            this.popTextPaste.Size = new System.Drawing.Size(146, 22);
            this.popTextPaste.Text = "粘贴(&P)";
            this.popTextPaste.Click += new System.EventHandler(this.popTextPaste_Click);
            // 
            // toolStripSeparator30
            // 
            this.toolStripSeparator30.Name = "toolStripSeparator30";
            this.toolStripSeparator30.Size = new System.Drawing.Size(143, 6);
            // 
            // popTextJustification
            // 
            this.popTextJustification.ImageTransparentColor = System.Drawing.Color.White;
            this.popTextJustification.Name = "popTextJustification";
            this.popTextJustification.Size = new System.Drawing.Size(146, 22);
            this.popTextJustification.Text = "字符间距(&J)...";
            this.popTextJustification.Click += new System.EventHandler(this.popTextJustification_Click);
            // 
            // toolStripSeparator36
            // 
            this.toolStripSeparator36.Name = "toolStripSeparator36";
            this.toolStripSeparator36.Size = new System.Drawing.Size(143, 6);
            // 
            // popTextSymbol
            // 
            this.popTextSymbol.Image = ((System.Drawing.Image)(resources.GetObject("popTextSymbol.Image")));
            this.popTextSymbol.ImageTransparentColor = System.Drawing.Color.White;
            this.popTextSymbol.Name = "popTextSymbol";
            this.popTextSymbol.Size = new System.Drawing.Size(146, 22);
            this.popTextSymbol.Text = "插入符号(&I)...";
            this.popTextSymbol.Visible = false;
            this.popTextSymbol.Click += new System.EventHandler(this.popTextSymbol_Click);
            // 
            // popTextDelete
            // 
            this.popTextDelete.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popTextDelete_Current,
            this.popTextDelete_Range,
            this.popTextDelete_Cbellow});
            this.popTextDelete.Name = "popTextDelete";
            this.popTextDelete.Size = new System.Drawing.Size(146, 22);
            this.popTextDelete.Text = "删段";
            this.popTextDelete.Click += new System.EventHandler(this.popTextDelete_Click);
            // 
            // popTextDelete_Current
            // 
            this.popTextDelete_Current.Name = "popTextDelete_Current";
            this.popTextDelete_Current.Size = new System.Drawing.Size(148, 22);
            this.popTextDelete_Current.Text = "当前段";
            this.popTextDelete_Current.Click += new System.EventHandler(this.popTextDelete_Current_Click);
            // 
            // popTextDelete_Range
            // 
            this.popTextDelete_Range.Name = "popTextDelete_Range";
            this.popTextDelete_Range.Size = new System.Drawing.Size(148, 22);
            this.popTextDelete_Range.Text = "选择段";
            this.popTextDelete_Range.Click += new System.EventHandler(this.popTextDelete_Range_Click);
            // 
            // popTextDelete_Cbellow
            // 
            this.popTextDelete_Cbellow.Name = "popTextDelete_Cbellow";
            this.popTextDelete_Cbellow.Size = new System.Drawing.Size(148, 22);
            this.popTextDelete_Cbellow.Text = "当前段及以下";
            this.popTextDelete_Cbellow.Click += new System.EventHandler(this.popTextDelete_Cbellow_Click);
            // 
            // popTextInsert
            // 
            this.popTextInsert.Name = "popTextInsert";
            this.popTextInsert.Size = new System.Drawing.Size(146, 22);
            this.popTextInsert.Text = "插入段";
            this.popTextInsert.Click += new System.EventHandler(this.popTextInsert_Click);
            // 
            // popSetFollowingSection
            // 
            this.popSetFollowingSection.Name = "popSetFollowingSection";
            this.popSetFollowingSection.Size = new System.Drawing.Size(146, 22);
            this.popSetFollowingSection.Text = "应用到后续";
            this.popSetFollowingSection.Click += new System.EventHandler(this.popSetFollowingSection_Click);
            // 
            // popDeleteSN
            // 
            this.popDeleteSN.Name = "popDeleteSN";
            this.popDeleteSN.Size = new System.Drawing.Size(146, 22);
            this.popDeleteSN.Text = "删除序号";
            this.popDeleteSN.Click += new System.EventHandler(this.popDeleteSN_Click);
            // 
            // popCommon
            // 
            this.popCommon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popComFont,
            this.popComTJ,
            this.popComTD});
            this.popCommon.Name = "popCommon";
            this.popCommon.Size = new System.Drawing.Size(181, 92);
            this.popCommon.Opening += new System.ComponentModel.CancelEventHandler(this.popCommon_Opening);
            // 
            // popComFont
            // 
            this.popComFont.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popComFontAll,
            this.popComFontCurrent,
            this.popComFontBack});
            this.popComFont.Image = ((System.Drawing.Image)(resources.GetObject("popComFont.Image")));
            this.popComFont.ImageTransparentColor = System.Drawing.Color.White;
            this.popComFont.Name = "popComFont";
            this.popComFont.Size = new System.Drawing.Size(180, 22);
            this.popComFont.Text = "套用当前字体(&F)";
            this.popComFont.Visible = false;
            // 
            // popComFontAll
            // 
            this.popComFontAll.Name = "popComFontAll";
            this.popComFontAll.Size = new System.Drawing.Size(128, 22);
            this.popComFontAll.Text = "全部页(&A)";
            this.popComFontAll.Click += new System.EventHandler(this.popComFontItem_Click);
            // 
            // popComFontCurrent
            // 
            this.popComFontCurrent.Name = "popComFontCurrent";
            this.popComFontCurrent.Size = new System.Drawing.Size(128, 22);
            this.popComFontCurrent.Text = "当前页(&C)";
            this.popComFontCurrent.Click += new System.EventHandler(this.popComFontItem_Click);
            // 
            // popComFontBack
            // 
            this.popComFontBack.Name = "popComFontBack";
            this.popComFontBack.Size = new System.Drawing.Size(128, 22);
            this.popComFontBack.Text = "后续页(&B)";
            this.popComFontBack.Click += new System.EventHandler(this.popComFontItem_Click);
            // 
            // popComTJ
            // 
            this.popComTJ.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popComTJAll,
            this.popComTJCurrent,
            this.popComTJBack});
            this.popComTJ.Name = "popComTJ";
            this.popComTJ.Size = new System.Drawing.Size(180, 22);
            this.popComTJ.Text = "套用字符间距(&K)";
            this.popComTJ.Visible = false;
            // 
            // popComTJAll
            // 
            this.popComTJAll.Name = "popComTJAll";
            this.popComTJAll.Size = new System.Drawing.Size(128, 22);
            this.popComTJAll.Text = "全部页(&A)";
            this.popComTJAll.Click += new System.EventHandler(this.popComTJ_Click);
            // 
            // popComTJCurrent
            // 
            this.popComTJCurrent.Name = "popComTJCurrent";
            this.popComTJCurrent.Size = new System.Drawing.Size(128, 22);
            this.popComTJCurrent.Text = "当前页(&C)";
            this.popComTJCurrent.Click += new System.EventHandler(this.popComTJ_Click);
            // 
            // popComTJBack
            // 
            this.popComTJBack.Name = "popComTJBack";
            this.popComTJBack.Size = new System.Drawing.Size(128, 22);
            this.popComTJBack.Text = "后续页(&B)";
            this.popComTJBack.Click += new System.EventHandler(this.popComTJ_Click);
            // 
            // popComTD
            // 
            this.popComTD.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popComTDAll,
            this.popComTDCurrent,
            this.popComTDBack});
            this.popComTD.Name = "popComTD";
            this.popComTD.Size = new System.Drawing.Size(180, 22);
            this.popComTD.Text = "套用文本方向(&D)";
            this.popComTD.Visible = false;
            // 
            // popComTDAll
            // 
            this.popComTDAll.Name = "popComTDAll";
            this.popComTDAll.Size = new System.Drawing.Size(128, 22);
            this.popComTDAll.Text = "全部页(&A)";
            this.popComTDAll.Click += new System.EventHandler(this.popComTD_Click);
            // 
            // popComTDCurrent
            // 
            this.popComTDCurrent.Name = "popComTDCurrent";
            this.popComTDCurrent.Size = new System.Drawing.Size(128, 22);
            this.popComTDCurrent.Text = "当前页(&C)";
            this.popComTDCurrent.Click += new System.EventHandler(this.popComTD_Click);
            // 
            // popComTDBack
            // 
            this.popComTDBack.Name = "popComTDBack";
            this.popComTDBack.Size = new System.Drawing.Size(128, 22);
            this.popComTDBack.Text = "后续页(&B)";
            this.popComTDBack.Click += new System.EventHandler(this.popComTD_Click);
            // 
            // popPageFrame
            // 
            this.popPageFrame.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popPageFrameAuto,
            this.toolStripSeparator41,
            this.popPageFrameClear});
            this.popPageFrame.Name = "popPageFrame";
            this.popPageFrame.Size = new System.Drawing.Size(141, 54);
            // 
            // popPageFrameAuto
            // 
            this.popPageFrameAuto.Name = "popPageFrameAuto";
            this.popPageFrameAuto.Size = new System.Drawing.Size(140, 22);
            this.popPageFrameAuto.Text = "自动调整(&A)";
            this.popPageFrameAuto.Click += new System.EventHandler(this.popPageFrameAuto_Click);
            // 
            // toolStripSeparator41
            // 
            this.toolStripSeparator41.Name = "toolStripSeparator41";
            this.toolStripSeparator41.Size = new System.Drawing.Size(137, 6);
            // 
            // popPageFrameClear
            // 
            this.popPageFrameClear.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popPageFrameClearAll,
            this.popPageFrameClearCurrent,
            this.popPageFrameClearBack});
            this.popPageFrameClear.Name = "popPageFrameClear";
            this.popPageFrameClear.Size = new System.Drawing.Size(140, 22);
            this.popPageFrameClear.Text = "清除(&C)";
            // 
            // popPageFrameClearAll
            // 
            this.popPageFrameClearAll.Name = "popPageFrameClearAll";
            this.popPageFrameClearAll.Size = new System.Drawing.Size(128, 22);
            this.popPageFrameClearAll.Text = "全部页(&A)";
            this.popPageFrameClearAll.Click += new System.EventHandler(this.popPageFrameClearAll_Click);
            // 
            // popPageFrameClearCurrent
            // 
            this.popPageFrameClearCurrent.Name = "popPageFrameClearCurrent";
            this.popPageFrameClearCurrent.Size = new System.Drawing.Size(128, 22);
            this.popPageFrameClearCurrent.Text = "当前页(&C)";
            this.popPageFrameClearCurrent.Click += new System.EventHandler(this.popPageFrameClearCurrent_Click);
            // 
            // popPageFrameClearBack
            // 
            this.popPageFrameClearBack.Name = "popPageFrameClearBack";
            this.popPageFrameClearBack.Size = new System.Drawing.Size(128, 22);
            this.popPageFrameClearBack.Text = "后续页(&B)";
            this.popPageFrameClearBack.Click += new System.EventHandler(this.popPageFrameClearBack_Click);
            // 
            // popImage
            // 
            this.popImage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popImageScale});
            this.popImage.Name = "contextMenuStrip1";
            this.popImage.Size = new System.Drawing.Size(164, 26);
            // 
            // popImageScale
            // 
            this.popImageScale.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popImgScaleAll,
            this.popImgScaleCurrent,
            this.popImgScaleBack});
            this.popImageScale.Name = "popImageScale";
            this.popImageScale.Size = new System.Drawing.Size(163, 22);
            this.popImageScale.Text = "套用缩放比例(&S)";
            // 
            // popImgScaleAll
            // 
            this.popImgScaleAll.Name = "popImgScaleAll";
            this.popImgScaleAll.Size = new System.Drawing.Size(128, 22);
            this.popImgScaleAll.Text = "全部页(&A)";
            this.popImgScaleAll.Click += new System.EventHandler(this.popImgScaleAll_Click);
            // 
            // popImgScaleCurrent
            // 
            this.popImgScaleCurrent.Name = "popImgScaleCurrent";
            this.popImgScaleCurrent.Size = new System.Drawing.Size(128, 22);
            this.popImgScaleCurrent.Text = "当前页(&C)";
            this.popImgScaleCurrent.Click += new System.EventHandler(this.popImgScaleCurrent_Click);
            // 
            // popImgScaleBack
            // 
            this.popImgScaleBack.Name = "popImgScaleBack";
            this.popImgScaleBack.Size = new System.Drawing.Size(128, 22);
            this.popImgScaleBack.Text = "后续页(&B)";
            this.popImgScaleBack.Click += new System.EventHandler(this.popImgScaleBack_Click);
            // 
            // splView
            // 
            this.splView.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splView.Location = new System.Drawing.Point(38, 15);
            this.splView.Name = "splView";
            this.splView.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splView.Panel1
            // 
            this.splView.Panel1.Controls.Add(this.panel5);
            this.splView.Panel1.Controls.Add(this.pnlClient);
            this.splView.Panel1MinSize = 0;
            // 
            // splView.Panel2
            // 
            this.splView.Panel2.Controls.Add(this.panel1);
            this.splView.Panel2MinSize = 100;
            this.splView.Size = new System.Drawing.Size(635, 291);
            this.splView.SplitterDistance = 179;
            this.splView.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.SystemColors.Control;
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel5.Controls.Add(this.labProgress);
            this.panel5.Controls.Add(this.label17);
            this.panel5.Controls.Add(this.progressBar1);
            this.panel5.Location = new System.Drawing.Point(415, 236);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(356, 108);
            this.panel5.TabIndex = 19;
            this.panel5.Visible = false;
            // 
            // labProgress
            // 
            this.labProgress.AutoSize = true;
            this.labProgress.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.labProgress.Location = new System.Drawing.Point(148, 78);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(19, 19);
            this.labProgress.TabIndex = 2;
            this.labProgress.Text = "/";
            this.labProgress.Visible = false;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label17.Location = new System.Drawing.Point(70, 17);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(229, 19);
            this.label17.TabIndex = 1;
            this.label17.Text = "正在执行设置，请稍候...";
            this.label17.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(49, 46);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(253, 23);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.splDataBase);
            this.panel1.Controls.Add(this.tlsDataBase);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(635, 108);
            this.panel1.TabIndex = 0;
            // 
            // splDataBase
            // 
            this.splDataBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splDataBase.Location = new System.Drawing.Point(122, 28);
            this.splDataBase.Name = "splDataBase";
            // 
            // splDataBase.Panel1
            // 
            this.splDataBase.Panel1.Controls.Add(this.lsbDbTable);
            // 
            // splDataBase.Panel2
            // 
            this.splDataBase.Panel2.Controls.Add(this.dgvData);
            this.splDataBase.Size = new System.Drawing.Size(211, 100);
            this.splDataBase.SplitterDistance = 70;
            this.splDataBase.TabIndex = 0;
            // 
            // lsbDbTable
            // 
            this.lsbDbTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsbDbTable.FormattingEnabled = true;
            this.lsbDbTable.ItemHeight = 12;
            this.lsbDbTable.Location = new System.Drawing.Point(0, 0);
            this.lsbDbTable.Name = "lsbDbTable";
            this.lsbDbTable.Size = new System.Drawing.Size(66, 96);
            this.lsbDbTable.TabIndex = 0;
            this.lsbDbTable.SelectedIndexChanged += new System.EventHandler(this.lsbDbTable_SelectedIndexChanged);
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvData.Location = new System.Drawing.Point(0, 0);
            this.dgvData.MultiSelect = false;
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            this.dgvData.RowTemplate.Height = 23;
            this.dgvData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvData.Size = new System.Drawing.Size(133, 96);
            this.dgvData.TabIndex = 0;
            this.dgvData.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvData_CellMouseDown);
            // 
            // tlsDataBase
            // 
            this.tlsDataBase.AutoSize = false;
            this.tlsDataBase.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ttbDbName,
            this.tsbDbOpen,
            this.tsbDbDisconnect,
            this.toolStripSeparator47,
            this.tsbDbFirst,
            this.tsbDbPre,
            this.tsbDbNext,
            this.tsbDbLast,
            this.toolStripSeparator48,
            this.tsbDbFilter,
            this.toolStripSeparator51,
            this.tsbDbCaptionCmb});
            this.tlsDataBase.Location = new System.Drawing.Point(0, 0);
            this.tlsDataBase.Name = "tlsDataBase";
            this.tlsDataBase.Size = new System.Drawing.Size(631, 25);
            this.tlsDataBase.TabIndex = 1;
            this.tlsDataBase.Text = "数据库";
            // 
            // ttbDbName
            // 
            this.ttbDbName.Enabled = false;
            this.ttbDbName.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.ttbDbName.Name = "ttbDbName";
            this.ttbDbName.Size = new System.Drawing.Size(160, 25);
            this.ttbDbName.ToolTipText = "数据库";
            // 
            // tsbDbOpen
            // 
            this.tsbDbOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbOpen.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbOpen.Image")));
            this.tsbDbOpen.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbOpen.Name = "tsbDbOpen";
            this.tsbDbOpen.Size = new System.Drawing.Size(23, 22);
            this.tsbDbOpen.Text = "打开数据库";
            this.tsbDbOpen.Click += new System.EventHandler(this.tsbDbOpen_Click);
            // 
            // tsbDbDisconnect
            // 
            this.tsbDbDisconnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbDisconnect.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbDisconnect.Image")));
            this.tsbDbDisconnect.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbDisconnect.Name = "tsbDbDisconnect";
            this.tsbDbDisconnect.Size = new System.Drawing.Size(23, 22);
            this.tsbDbDisconnect.Text = "断开连接";
            this.tsbDbDisconnect.Click += new System.EventHandler(this.tsbDbDisconnect_Click);
            // 
            // toolStripSeparator47
            // 
            this.toolStripSeparator47.Name = "toolStripSeparator47";
            this.toolStripSeparator47.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDbFirst
            // 
            this.tsbDbFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbFirst.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbFirst.Image")));
            this.tsbDbFirst.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbFirst.Name = "tsbDbFirst";
            this.tsbDbFirst.Size = new System.Drawing.Size(23, 22);
            this.tsbDbFirst.Text = "第一个记录";
            this.tsbDbFirst.Click += new System.EventHandler(this.tsbDbFirst_Click);
            // 
            // tsbDbPre
            // 
            this.tsbDbPre.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbPre.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbPre.Image")));
            this.tsbDbPre.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbPre.Name = "tsbDbPre";
            this.tsbDbPre.Size = new System.Drawing.Size(23, 22);
            this.tsbDbPre.Text = "上一个记录";
            this.tsbDbPre.Click += new System.EventHandler(this.tsbDbPre_Click);
            // 
            // tsbDbNext
            // 
            this.tsbDbNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbNext.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbNext.Image")));
            this.tsbDbNext.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbNext.Name = "tsbDbNext";
            this.tsbDbNext.Size = new System.Drawing.Size(23, 22);
            this.tsbDbNext.Text = "下一个记录";
            this.tsbDbNext.Click += new System.EventHandler(this.tsbDbNext_Click);
            // 
            // tsbDbLast
            // 
            this.tsbDbLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbLast.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbLast.Image")));
            this.tsbDbLast.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbLast.Name = "tsbDbLast";
            this.tsbDbLast.Size = new System.Drawing.Size(23, 22);
            this.tsbDbLast.Text = "最后一个记录";
            this.tsbDbLast.Click += new System.EventHandler(this.tsbDbLast_Click);
            // 
            // toolStripSeparator48
            // 
            this.toolStripSeparator48.Name = "toolStripSeparator48";
            this.toolStripSeparator48.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDbFilter
            // 
            this.tsbDbFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDbFilter.Image = ((System.Drawing.Image)(resources.GetObject("tsbDbFilter.Image")));
            this.tsbDbFilter.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDbFilter.Name = "tsbDbFilter";
            this.tsbDbFilter.Size = new System.Drawing.Size(23, 22);
            this.tsbDbFilter.Text = "过滤";
            this.tsbDbFilter.Click += new System.EventHandler(this.tsbDbFilter_Click);
            // 
            // toolStripSeparator51
            // 
            this.toolStripSeparator51.Name = "toolStripSeparator51";
            this.toolStripSeparator51.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDbCaptionCmb
            // 
            this.tsbDbCaptionCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsbDbCaptionCmb.Items.AddRange(new object[] {
            "无标题",
            "有标题"});
            this.tsbDbCaptionCmb.Name = "tsbDbCaptionCmb";
            this.tsbDbCaptionCmb.Size = new System.Drawing.Size(80, 25);
            this.tsbDbCaptionCmb.ToolTipText = "是否显示标题";
            this.tsbDbCaptionCmb.SelectedIndexChanged += new System.EventHandler(this.tsbDbCaptionCmb_SelectedIndexChanged);
            // 
            // openDataBase
            // 
            this.openDataBase.Filter = "数据库文件(*.mdb;*.xls;*.csv;*.txt)|*.mdb;*.xls;*.csv;*.txt|数据库文件(*.mdb)|*.mdb|" +
    "Excel文件(*.xls)|*.xls|CSV文件(*.csv)|*.csv|文本文件(*.txt)|*.txt";
            // 
            // popDataBase
            // 
            this.popDataBase.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popDbText,
            this.popDbBarcode});
            this.popDataBase.Name = "popDataBase";
            this.popDataBase.Size = new System.Drawing.Size(153, 48);
            // 
            // popDbText
            // 
            this.popDbText.Name = "popDbText";
            this.popDbText.Size = new System.Drawing.Size(152, 22);
            this.popDbText.Text = "粘贴为文本(&T)";
            this.popDbText.Click += new System.EventHandler(this.popDbText_Click);
            // 
            // popDbBarcode
            // 
            this.popDbBarcode.Name = "popDbBarcode";
            this.popDbBarcode.Size = new System.Drawing.Size(152, 22);
            this.popDbBarcode.Text = "粘贴为条码(&B)";
            this.popDbBarcode.Visible = false;
            this.popDbBarcode.Click += new System.EventHandler(this.popDbBarcode_Click);
            // 
            // popDbEditFont
            // 
            this.popDbEditFont.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popDbEditFontAll,
            this.popDbEditFontCurrent,
            this.popDbEditFontBack});
            this.popDbEditFont.Image = ((System.Drawing.Image)(resources.GetObject("popDbEditFont.Image")));
            this.popDbEditFont.ImageTransparentColor = System.Drawing.Color.White;
            this.popDbEditFont.Name = "popDbEditFont";
            this.popDbEditFont.Size = new System.Drawing.Size(162, 22);
            this.popDbEditFont.Text = "套用当前字体(&F)";
            // 
            // popDbEditFontAll
            // 
            this.popDbEditFontAll.Name = "popDbEditFontAll";
            this.popDbEditFontAll.Size = new System.Drawing.Size(128, 22);
            this.popDbEditFontAll.Text = "全部页(&A)";
            this.popDbEditFontAll.Click += new System.EventHandler(this.popDbEditFontAll_Click);
            // 
            // popDbEditFontCurrent
            // 
            this.popDbEditFontCurrent.Name = "popDbEditFontCurrent";
            this.popDbEditFontCurrent.Size = new System.Drawing.Size(128, 22);
            this.popDbEditFontCurrent.Text = "当前页(&C)";
            this.popDbEditFontCurrent.Click += new System.EventHandler(this.popDbEditFontCurrent_Click);
            // 
            // popDbEditFontBack
            // 
            this.popDbEditFontBack.Name = "popDbEditFontBack";
            this.popDbEditFontBack.Size = new System.Drawing.Size(128, 22);
            this.popDbEditFontBack.Text = "后续页(&B)";
            this.popDbEditFontBack.Click += new System.EventHandler(this.popDbEditFontBack_Click);
            // 
            // popDbEdit
            // 
            this.popDbEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popDbEditFont,
            this.popDbEditItemFont,
            this.toolStripSeparator50,
            this.popDbEditAuto,
            this.popDbEditDisperse});
            this.popDbEdit.Name = "popDataBase";
            this.popDbEdit.Size = new System.Drawing.Size(163, 98);
            // 
            // popDbEditItemFont
            // 
            this.popDbEditItemFont.Name = "popDbEditItemFont";
            this.popDbEditItemFont.Size = new System.Drawing.Size(162, 22);
            this.popDbEditItemFont.Text = "应用字体(&T)";
            this.popDbEditItemFont.Click += new System.EventHandler(this.popDbEditItemFont_Click);
            // 
            // toolStripSeparator50
            // 
            this.toolStripSeparator50.Name = "toolStripSeparator50";
            this.toolStripSeparator50.Size = new System.Drawing.Size(159, 6);
            // 
            // popDbEditAuto
            // 
            this.popDbEditAuto.Name = "popDbEditAuto";
            this.popDbEditAuto.Size = new System.Drawing.Size(162, 22);
            this.popDbEditAuto.Text = "自动调整(&A)";
            this.popDbEditAuto.Click += new System.EventHandler(this.popDbEditAuto_Click);
            // 
            // popDbEditDisperse
            // 
            this.popDbEditDisperse.Name = "popDbEditDisperse";
            this.popDbEditDisperse.Size = new System.Drawing.Size(162, 22);
            this.popDbEditDisperse.Text = "分散对齐(&D)";
            this.popDbEditDisperse.Click += new System.EventHandler(this.popDbEditDisperse_Click);
            // 
            // splForm
            // 
            this.splForm.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splForm.Location = new System.Drawing.Point(23, 12);
            this.splForm.Name = "splForm";
            // 
            // splForm.Panel1
            // 
            this.splForm.Panel1.Controls.Add(this.splView);
            // 
            // splForm.Panel2
            // 
            this.splForm.Panel2.Controls.Add(this.pnlPreview);
            this.splForm.Panel2.Controls.Add(this.panel2);
            this.splForm.Panel2MinSize = 50;
            this.splForm.Size = new System.Drawing.Size(791, 309);
            this.splForm.SplitterDistance = 644;
            this.splForm.TabIndex = 15;
            // 
            // pnlPreview
            // 
            this.pnlPreview.BackColor = System.Drawing.Color.White;
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPreview.Location = new System.Drawing.Point(0, 0);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(143, 280);
            this.pnlPreview.TabIndex = 7;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tableLayoutPanel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 280);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(143, 29);
            this.panel2.TabIndex = 8;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnPreviewNew, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnPreveiwDel, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(143, 29);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnPreviewNew
            // 
            this.btnPreviewNew.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPreviewNew.Location = new System.Drawing.Point(3, 3);
            this.btnPreviewNew.Name = "btnPreviewNew";
            this.btnPreviewNew.Size = new System.Drawing.Size(65, 23);
            this.btnPreviewNew.TabIndex = 1;
            this.btnPreviewNew.Text = "新建页";
            this.btnPreviewNew.UseVisualStyleBackColor = true;
            // 
            // btnPreveiwDel
            // 
            this.btnPreveiwDel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPreveiwDel.Location = new System.Drawing.Point(74, 3);
            this.btnPreveiwDel.Name = "btnPreveiwDel";
            this.btnPreveiwDel.Size = new System.Drawing.Size(66, 23);
            this.btnPreveiwDel.TabIndex = 0;
            this.btnPreveiwDel.Text = "删除";
            this.btnPreveiwDel.UseVisualStyleBackColor = true;
            // 
            // splBottom
            // 
            this.splBottom.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splBottom.IsSplitterFixed = true;
            this.splBottom.Location = new System.Drawing.Point(149, 97);
            this.splBottom.Name = "splBottom";
            this.splBottom.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splBottom.Panel1
            // 
            this.splBottom.Panel1.Controls.Add(this.splForm);
            // 
            // splBottom.Panel2
            // 
            this.splBottom.Panel2.Controls.Add(this.panel3);
            this.splBottom.Size = new System.Drawing.Size(1342, 460);
            this.splBottom.SplitterDistance = 330;
            this.splBottom.TabIndex = 18;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Control;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1342, 126);
            this.panel3.TabIndex = 0;
            // 
            // panel4
            // 
            this.panel4.AutoScroll = true;
            this.panel4.BackColor = System.Drawing.SystemColors.Control;
            this.panel4.Controls.Add(this.groupBox4);
            this.panel4.Controls.Add(this.gbxPageSize);
            this.panel4.Controls.Add(this.groupBox3);
            this.panel4.Controls.Add(this.groupBox2);
            this.panel4.Controls.Add(this.groupBox1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1338, 122);
            this.panel4.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label16);
            this.groupBox4.Controls.Add(this.cb_trim);
            this.groupBox4.Controls.Add(this.cb_underline);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.cb_font);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(782, 4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(192, 103);
            this.groupBox4.TabIndex = 38;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "修饰设置";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(6, 75);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(67, 20);
            this.label16.TabIndex = 31;
            this.label16.Text = "字体：";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cb_trim
            // 
            this.cb_trim.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_trim.FormattingEnabled = true;
            this.cb_trim.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "当前段及以下"});
            this.cb_trim.Location = new System.Drawing.Point(79, 49);
            this.cb_trim.Name = "cb_trim";
            this.cb_trim.Size = new System.Drawing.Size(98, 20);
            this.cb_trim.TabIndex = 30;
            this.cb_trim.SelectedIndexChanged += new System.EventHandler(this.cb_trim_SelectedIndexChanged);
            // 
            // cb_underline
            // 
            this.cb_underline.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_underline.FormattingEnabled = true;
            this.cb_underline.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "当前段及以下"});
            this.cb_underline.Location = new System.Drawing.Point(79, 19);
            this.cb_underline.Name = "cb_underline";
            this.cb_underline.Size = new System.Drawing.Size(98, 20);
            this.cb_underline.TabIndex = 29;
            this.cb_underline.SelectedIndexChanged += new System.EventHandler(this.cb_underline_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.SystemColors.Control;
            this.label7.Location = new System.Drawing.Point(6, 19);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 20);
            this.label7.TabIndex = 25;
            this.label7.Text = "下划线：";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cb_font
            // 
            this.cb_font.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_font.FormattingEnabled = true;
            this.cb_font.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "当前段及以下"});
            this.cb_font.Location = new System.Drawing.Point(79, 76);
            this.cb_font.Name = "cb_font";
            this.cb_font.Size = new System.Drawing.Size(98, 20);
            this.cb_font.TabIndex = 28;
            this.cb_font.SelectedIndexChanged += new System.EventHandler(this.cb_font_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(6, 49);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(67, 20);
            this.label8.TabIndex = 26;
            this.label8.Text = "边框：";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gbxPageSize
            // 
            this.gbxPageSize.BackColor = System.Drawing.SystemColors.Control;
            this.gbxPageSize.Controls.Add(this.tbend);
            this.gbxPageSize.Controls.Add(this.tbfirst);
            this.gbxPageSize.Controls.Add(this.label1);
            this.gbxPageSize.Controls.Add(this.cb_select);
            this.gbxPageSize.Controls.Add(this.label5);
            this.gbxPageSize.Controls.Add(this.rb_select);
            this.gbxPageSize.Controls.Add(this.label4);
            this.gbxPageSize.Controls.Add(this.cb_autoselect);
            this.gbxPageSize.Controls.Add(this.rb_autoselect);
            this.gbxPageSize.Controls.Add(this.nudLength);
            this.gbxPageSize.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.gbxPageSize.Location = new System.Drawing.Point(195, 3);
            this.gbxPageSize.Name = "gbxPageSize";
            this.gbxPageSize.Size = new System.Drawing.Size(386, 103);
            this.gbxPageSize.TabIndex = 2;
            this.gbxPageSize.TabStop = false;
            this.gbxPageSize.Text = "段长设置";
            // 
            // tbend
            // 
            this.tbend.Enabled = false;
            this.tbend.Location = new System.Drawing.Point(266, 70);
            this.tbend.Name = "tbend";
            this.tbend.Size = new System.Drawing.Size(52, 21);
            this.tbend.TabIndex = 17;
            this.tbend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // tbfirst
            // 
            this.tbfirst.Enabled = false;
            this.tbfirst.Location = new System.Drawing.Point(134, 69);
            this.tbfirst.Name = "tbfirst";
            this.tbfirst.Size = new System.Drawing.Size(56, 21);
            this.tbfirst.TabIndex = 16;
            this.tbfirst.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(277, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "(毫米)";
            // 
            // cb_select
            // 
            this.cb_select.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_select.FormattingEnabled = true;
            this.cb_select.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "选择段",
            "当前段及以下"});
            this.cb_select.Location = new System.Drawing.Point(91, 44);
            this.cb_select.Name = "cb_select";
            this.cb_select.Size = new System.Drawing.Size(99, 20);
            this.cb_select.TabIndex = 23;
            this.cb_select.SelectedIndexChanged += new System.EventHandler(this.cb_select_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Enabled = false;
            this.label5.Location = new System.Drawing.Point(214, 70);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 20);
            this.label5.TabIndex = 19;
            this.label5.Text = "结束段";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rb_select
            // 
            this.rb_select.AutoSize = true;
            this.rb_select.Checked = true;
            this.rb_select.Location = new System.Drawing.Point(6, 46);
            this.rb_select.Name = "rb_select";
            this.rb_select.Size = new System.Drawing.Size(59, 16);
            this.rb_select.TabIndex = 22;
            this.rb_select.TabStop = true;
            this.rb_select.Text = "手动：";
            this.rb_select.UseVisualStyleBackColor = true;
            this.rb_select.CheckedChanged += new System.EventHandler(this.rb_select_CheckedChanged);
            // 
            // label4
            // 
            this.label4.Enabled = false;
            this.label4.Location = new System.Drawing.Point(89, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 20);
            this.label4.TabIndex = 18;
            this.label4.Text = "开始段";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cb_autoselect
            // 
            this.cb_autoselect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_autoselect.Enabled = false;
            this.cb_autoselect.FormattingEnabled = true;
            this.cb_autoselect.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "当前段及以下"});
            this.cb_autoselect.Location = new System.Drawing.Point(91, 17);
            this.cb_autoselect.Name = "cb_autoselect";
            this.cb_autoselect.Size = new System.Drawing.Size(99, 20);
            this.cb_autoselect.TabIndex = 21;
            this.cb_autoselect.SelectedIndexChanged += new System.EventHandler(this.cb_autoselect_SelectedIndexChanged);
            // 
            // rb_autoselect
            // 
            this.rb_autoselect.AutoSize = true;
            this.rb_autoselect.Location = new System.Drawing.Point(8, 19);
            this.rb_autoselect.Name = "rb_autoselect";
            this.rb_autoselect.Size = new System.Drawing.Size(59, 16);
            this.rb_autoselect.TabIndex = 20;
            this.rb_autoselect.Text = "自动：";
            this.rb_autoselect.UseVisualStyleBackColor = true;
            this.rb_autoselect.CheckedChanged += new System.EventHandler(this.rb_autoselect_CheckedChanged);
            // 
            // nudLength
            // 
            this.nudLength.DecimalPlaces = 1;
            this.nudLength.Location = new System.Drawing.Point(196, 43);
            this.nudLength.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.nudLength.Name = "nudLength";
            this.nudLength.Size = new System.Drawing.Size(72, 21);
            this.nudLength.TabIndex = 1;
            this.nudLength.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudLength.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox3.Controls.Add(this.lbl_End);
            this.groupBox3.Controls.Add(this.NupCount_SValue);
            this.groupBox3.Controls.Add(this.lbl_Start);
            this.groupBox3.Controls.Add(this.cb_numtype);
            this.groupBox3.Controls.Add(this.cb_letter);
            this.groupBox3.Controls.Add(this.rb_letter);
            this.groupBox3.Controls.Add(this.rb_digit);
            this.groupBox3.Controls.Add(this.NupCount_Value);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBox3.Location = new System.Drawing.Point(965, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(361, 115);
            this.groupBox3.TabIndex = 12;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "序号";
            this.groupBox3.Visible = false;
            // 
            // lbl_End
            // 
            this.lbl_End.Location = new System.Drawing.Point(226, 86);
            this.lbl_End.Name = "lbl_End";
            this.lbl_End.Size = new System.Drawing.Size(30, 20);
            this.lbl_End.TabIndex = 40;
            this.lbl_End.Text = "结束";
            this.lbl_End.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NupCount_SValue
            // 
            this.NupCount_SValue.Location = new System.Drawing.Point(148, 88);
            this.NupCount_SValue.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.NupCount_SValue.Name = "NupCount_SValue";
            this.NupCount_SValue.Size = new System.Drawing.Size(63, 21);
            this.NupCount_SValue.TabIndex = 39;
            // 
            // lbl_Start
            // 
            this.lbl_Start.Location = new System.Drawing.Point(106, 86);
            this.lbl_Start.Name = "lbl_Start";
            this.lbl_Start.Size = new System.Drawing.Size(30, 20);
            this.lbl_Start.TabIndex = 38;
            this.lbl_Start.Text = "开始";
            this.lbl_Start.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cb_numtype
            // 
            this.cb_numtype.FormattingEnabled = true;
            this.cb_numtype.Items.AddRange(new object[] {
            "0-999",
            "000-999"});
            this.cb_numtype.Location = new System.Drawing.Point(148, 60);
            this.cb_numtype.Name = "cb_numtype";
            this.cb_numtype.Size = new System.Drawing.Size(63, 20);
            this.cb_numtype.TabIndex = 37;
            this.cb_numtype.SelectedIndexChanged += new System.EventHandler(this.cb_numtype_SelectedIndexChanged);
            // 
            // cb_letter
            // 
            this.cb_letter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_letter.Enabled = false;
            this.cb_letter.FormattingEnabled = true;
            this.cb_letter.Items.AddRange(new object[] {
            "a/A",
            "b/B",
            "c/C",
            "d/D",
            "e/E",
            "f/F",
            "g/G",
            "h/H",
            "i/I",
            "j/J",
            "k/K",
            "l/L",
            "m/M",
            "n/N",
            "o/O",
            "p/P",
            "q/Q",
            "r/R",
            "s/S",
            "t/T",
            "u/U",
            "v/V",
            "w/W",
            "x/X",
            "y/Y",
            "z/Z"});
            this.cb_letter.Location = new System.Drawing.Point(148, 16);
            this.cb_letter.Name = "cb_letter";
            this.cb_letter.Size = new System.Drawing.Size(63, 20);
            this.cb_letter.TabIndex = 35;
            this.cb_letter.SelectedIndexChanged += new System.EventHandler(this.cb_letter_SelectedIndexChanged);
            // 
            // rb_letter
            // 
            this.rb_letter.AutoSize = true;
            this.rb_letter.Location = new System.Drawing.Point(89, 20);
            this.rb_letter.Name = "rb_letter";
            this.rb_letter.Size = new System.Drawing.Size(47, 16);
            this.rb_letter.TabIndex = 36;
            this.rb_letter.Text = "字母";
            this.rb_letter.UseVisualStyleBackColor = true;
            this.rb_letter.CheckedChanged += new System.EventHandler(this.rb_letter_CheckedChanged);
            // 
            // rb_digit
            // 
            this.rb_digit.AutoSize = true;
            this.rb_digit.Checked = true;
            this.rb_digit.Location = new System.Drawing.Point(89, 61);
            this.rb_digit.Name = "rb_digit";
            this.rb_digit.Size = new System.Drawing.Size(47, 16);
            this.rb_digit.TabIndex = 25;
            this.rb_digit.TabStop = true;
            this.rb_digit.Text = "数字";
            this.rb_digit.UseVisualStyleBackColor = true;
            this.rb_digit.CheckedChanged += new System.EventHandler(this.rb_digit_CheckedChanged);
            // 
            // NupCount_Value
            // 
            this.NupCount_Value.Location = new System.Drawing.Point(262, 88);
            this.NupCount_Value.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.NupCount_Value.Name = "NupCount_Value";
            this.NupCount_Value.Size = new System.Drawing.Size(63, 21);
            this.NupCount_Value.TabIndex = 35;
            this.NupCount_Value.ValueChanged += new System.EventHandler(this.NupCount_Value_ValueChanged);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(6, 36);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(135, 20);
            this.label11.TabIndex = 32;
            this.label11.Text = "结束序号";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox2.Controls.Add(this.cb_repeat);
            this.groupBox2.Controls.Add(this.cb_decorate);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.repeatValue);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBox2.Location = new System.Drawing.Point(587, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(188, 103);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "重复设置";
            // 
            // cb_repeat
            // 
            this.cb_repeat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_repeat.FormattingEnabled = true;
            this.cb_repeat.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "当前段及以下"});
            this.cb_repeat.Location = new System.Drawing.Point(62, 15);
            this.cb_repeat.Name = "cb_repeat";
            this.cb_repeat.Size = new System.Drawing.Size(99, 20);
            this.cb_repeat.TabIndex = 30;
            this.cb_repeat.SelectedIndexChanged += new System.EventHandler(this.cb_repeat_SelectedIndexChanged);
            // 
            // cb_decorate
            // 
            this.cb_decorate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_decorate.FormattingEnabled = true;
            this.cb_decorate.Items.AddRange(new object[] {
            "全部",
            "当前段",
            "当前段及以下"});
            this.cb_decorate.Location = new System.Drawing.Point(107, 77);
            this.cb_decorate.Name = "cb_decorate";
            this.cb_decorate.Size = new System.Drawing.Size(70, 20);
            this.cb_decorate.TabIndex = 29;
            this.cb_decorate.Visible = false;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(6, 16);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(50, 20);
            this.label9.TabIndex = 27;
            this.label9.Text = "重复：";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // repeatValue
            // 
            this.repeatValue.Location = new System.Drawing.Point(113, 43);
            this.repeatValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.repeatValue.Name = "repeatValue";
            this.repeatValue.Size = new System.Drawing.Size(48, 21);
            this.repeatValue.TabIndex = 20;
            this.repeatValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.repeatValue.ValueChanged += new System.EventHandler(this.repeatValue_ValueChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(60, 41);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(54, 20);
            this.label6.TabIndex = 21;
            this.label6.Text = "重复值：";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.cmbWidth);
            this.groupBox1.Controls.Add(this.cmbFormat);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(186, 103);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "选项";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(9, 46);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(49, 20);
            this.label15.TabIndex = 11;
            this.label15.Text = " 宽度：";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbWidth
            // 
            this.cmbWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWidth.FormattingEnabled = true;
            this.cmbWidth.Items.AddRange(new object[] {
            " 6 mm",
            " 9 mm",
            "12 mm"});
            this.cmbWidth.Location = new System.Drawing.Point(64, 46);
            this.cmbWidth.Name = "cmbWidth";
            this.cmbWidth.Size = new System.Drawing.Size(104, 20);
            this.cmbWidth.TabIndex = 10;
            this.cmbWidth.SelectedIndexChanged += new System.EventHandler(this.cmbWidth_SelectedIndexChanged);
            this.cmbWidth.Click += new System.EventHandler(this.cmbWidth_Click);
            // 
            // cmbFormat
            // 
            this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormat.FormattingEnabled = true;
            this.cmbFormat.Items.AddRange(new object[] {
            "贴纸",
            "套管",
            "热缩管",
            "标记条"});
            this.cmbFormat.Location = new System.Drawing.Point(64, 19);
            this.cmbFormat.Name = "cmbFormat";
            this.cmbFormat.Size = new System.Drawing.Size(104, 20);
            this.cmbFormat.TabIndex = 0;
            this.cmbFormat.SelectedIndexChanged += new System.EventHandler(this.cmbFormat_SelectedIndexChanged);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(10, 19);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(51, 20);
            this.label13.TabIndex = 3;
            this.label13.Text = " 材料：";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(779, 567);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 14;
            this.button2.Text = "Center";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(894, 567);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 13;
            this.button1.Text = "Left";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            // 
            // cb_count
            // 
            this.cb_count.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_count.FormattingEnabled = true;
            this.cb_count.Items.AddRange(new object[] {
            "数字",
            "字母"});
            this.cb_count.Location = new System.Drawing.Point(639, 567);
            this.cb_count.Name = "cb_count";
            this.cb_count.Size = new System.Drawing.Size(96, 20);
            this.cb_count.TabIndex = 34;
            this.cb_count.Visible = false;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(523, 567);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(49, 20);
            this.label10.TabIndex = 33;
            this.label10.Text = "序号：";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label10.Visible = false;
            // 
            // chkAutoTruncation
            // 
            this.chkAutoTruncation.AutoSize = true;
            this.chkAutoTruncation.Location = new System.Drawing.Point(367, 571);
            this.chkAutoTruncation.Name = "chkAutoTruncation";
            this.chkAutoTruncation.Size = new System.Drawing.Size(72, 16);
            this.chkAutoTruncation.TabIndex = 4;
            this.chkAutoTruncation.Text = "自动截断";
            this.chkAutoTruncation.UseVisualStyleBackColor = true;
            this.chkAutoTruncation.Visible = false;
            this.chkAutoTruncation.CheckedChanged += new System.EventHandler(this.chkAutoTruncation_CheckedChanged);
            // 
            // rb_cbellow_font
            // 
            this.rb_cbellow_font.AutoSize = true;
            this.rb_cbellow_font.Location = new System.Drawing.Point(1356, 555);
            this.rb_cbellow_font.Name = "rb_cbellow_font";
            this.rb_cbellow_font.Size = new System.Drawing.Size(119, 16);
            this.rb_cbellow_font.TabIndex = 5;
            this.rb_cbellow_font.Text = "当前段及以下字号";
            this.rb_cbellow_font.UseVisualStyleBackColor = true;
            this.rb_cbellow_font.Visible = false;
            // 
            // rb_all_font
            // 
            this.rb_all_font.AutoSize = true;
            this.rb_all_font.Checked = true;
            this.rb_all_font.Location = new System.Drawing.Point(1201, 557);
            this.rb_all_font.Name = "rb_all_font";
            this.rb_all_font.Size = new System.Drawing.Size(71, 16);
            this.rb_all_font.TabIndex = 3;
            this.rb_all_font.TabStop = true;
            this.rb_all_font.Text = "全部字号";
            this.rb_all_font.UseVisualStyleBackColor = true;
            this.rb_all_font.Visible = false;
            // 
            // rb_current_repeat
            // 
            this.rb_current_repeat.AutoSize = true;
            this.rb_current_repeat.Location = new System.Drawing.Point(998, 555);
            this.rb_current_repeat.Name = "rb_current_repeat";
            this.rb_current_repeat.Size = new System.Drawing.Size(83, 16);
            this.rb_current_repeat.TabIndex = 2;
            this.rb_current_repeat.TabStop = true;
            this.rb_current_repeat.Text = "当前段重复";
            this.rb_current_repeat.UseVisualStyleBackColor = true;
            this.rb_current_repeat.Visible = false;
            // 
            // rb_current_font
            // 
            this.rb_current_font.AutoSize = true;
            this.rb_current_font.Location = new System.Drawing.Point(1273, 556);
            this.rb_current_font.Name = "rb_current_font";
            this.rb_current_font.Size = new System.Drawing.Size(83, 16);
            this.rb_current_font.TabIndex = 4;
            this.rb_current_font.Text = "当前段字号";
            this.rb_current_font.UseVisualStyleBackColor = true;
            this.rb_current_font.Visible = false;
            // 
            // rb_all_repeat
            // 
            this.rb_all_repeat.AutoSize = true;
            this.rb_all_repeat.Checked = true;
            this.rb_all_repeat.Location = new System.Drawing.Point(921, 555);
            this.rb_all_repeat.Name = "rb_all_repeat";
            this.rb_all_repeat.Size = new System.Drawing.Size(71, 16);
            this.rb_all_repeat.TabIndex = 0;
            this.rb_all_repeat.TabStop = true;
            this.rb_all_repeat.Text = "全部重复";
            this.rb_all_repeat.UseVisualStyleBackColor = true;
            this.rb_all_repeat.Visible = false;
            // 
            // rb_cbellow_repeat
            // 
            this.rb_cbellow_repeat.AutoSize = true;
            this.rb_cbellow_repeat.Location = new System.Drawing.Point(1081, 555);
            this.rb_cbellow_repeat.Name = "rb_cbellow_repeat";
            this.rb_cbellow_repeat.Size = new System.Drawing.Size(119, 16);
            this.rb_cbellow_repeat.TabIndex = 1;
            this.rb_cbellow_repeat.Text = "当前段及以下重复";
            this.rb_cbellow_repeat.UseVisualStyleBackColor = true;
            this.rb_cbellow_repeat.Visible = false;
            // 
            // rb_cbellow_decorate
            // 
            this.rb_cbellow_decorate.AutoSize = true;
            this.rb_cbellow_decorate.Location = new System.Drawing.Point(820, 555);
            this.rb_cbellow_decorate.Name = "rb_cbellow_decorate";
            this.rb_cbellow_decorate.Size = new System.Drawing.Size(95, 16);
            this.rb_cbellow_decorate.TabIndex = 2;
            this.rb_cbellow_decorate.Text = "当前段及以下";
            this.rb_cbellow_decorate.UseVisualStyleBackColor = true;
            this.rb_cbellow_decorate.Visible = false;
            // 
            // rb_current_decorate
            // 
            this.rb_current_decorate.AutoSize = true;
            this.rb_current_decorate.Location = new System.Drawing.Point(760, 555);
            this.rb_current_decorate.Name = "rb_current_decorate";
            this.rb_current_decorate.Size = new System.Drawing.Size(59, 16);
            this.rb_current_decorate.TabIndex = 1;
            this.rb_current_decorate.Text = "当前段";
            this.rb_current_decorate.UseVisualStyleBackColor = true;
            this.rb_current_decorate.Visible = false;
            // 
            // rb_all_decorate
            // 
            this.rb_all_decorate.AutoSize = true;
            this.rb_all_decorate.Checked = true;
            this.rb_all_decorate.Location = new System.Drawing.Point(712, 555);
            this.rb_all_decorate.Name = "rb_all_decorate";
            this.rb_all_decorate.Size = new System.Drawing.Size(47, 16);
            this.rb_all_decorate.TabIndex = 0;
            this.rb_all_decorate.TabStop = true;
            this.rb_all_decorate.Text = "全部";
            this.rb_all_decorate.UseVisualStyleBackColor = true;
            this.rb_all_decorate.Visible = false;
            // 
            // nudselectLength
            // 
            this.nudselectLength.DecimalPlaces = 1;
            this.nudselectLength.Location = new System.Drawing.Point(305, 551);
            this.nudselectLength.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.nudselectLength.Name = "nudselectLength";
            this.nudselectLength.Size = new System.Drawing.Size(56, 21);
            this.nudselectLength.TabIndex = 12;
            this.nudselectLength.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudselectLength.Visible = false;
            this.nudselectLength.ValueChanged += new System.EventHandler(this.nudselectLength_ValueChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(236, 552);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 20);
            this.label2.TabIndex = 13;
            this.label2.Text = " 选择长度：";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Visible = false;
            // 
            // nudcbellowLength
            // 
            this.nudcbellowLength.DecimalPlaces = 1;
            this.nudcbellowLength.Location = new System.Drawing.Point(185, 550);
            this.nudcbellowLength.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.nudcbellowLength.Name = "nudcbellowLength";
            this.nudcbellowLength.Size = new System.Drawing.Size(56, 21);
            this.nudcbellowLength.TabIndex = 14;
            this.nudcbellowLength.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudcbellowLength.Visible = false;
            this.nudcbellowLength.ValueChanged += new System.EventHandler(this.nudcbellowLength_ValueChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(85, 550);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(115, 20);
            this.label3.TabIndex = 15;
            this.label3.Text = "当前及以下长度：";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Visible = false;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(589, 555);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(120, 16);
            this.checkBox2.TabIndex = 11;
            this.checkBox2.Text = "当前段及以下自动";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.Visible = false;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(508, 555);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(84, 16);
            this.checkBox1.TabIndex = 10;
            this.checkBox1.Text = "当前段自动";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // chkAutoLength
            // 
            this.chkAutoLength.AutoSize = true;
            this.chkAutoLength.Location = new System.Drawing.Point(440, 555);
            this.chkAutoLength.Name = "chkAutoLength";
            this.chkAutoLength.Size = new System.Drawing.Size(72, 16);
            this.chkAutoLength.TabIndex = 3;
            this.chkAutoLength.Text = "全部自动";
            this.chkAutoLength.UseVisualStyleBackColor = true;
            this.chkAutoLength.Visible = false;
            this.chkAutoLength.CheckedChanged += new System.EventHandler(this.chkAutoLength_CheckedChanged);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(6, 550);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(85, 20);
            this.label14.TabIndex = 5;
            this.label14.Text = "当前段长度：";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label14.Visible = false;
            // 
            // imlDirection
            // 
            this.imlDirection.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlDirection.ImageStream")));
            this.imlDirection.TransparentColor = System.Drawing.Color.White;
            this.imlDirection.Images.SetKeyName(0, "deriction1.bmp");
            this.imlDirection.Images.SetKeyName(1, "deriction2.bmp");
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // saveFileDialog_Export
            // 
            this.saveFileDialog_Export.DefaultExt = "tpf";
            this.saveFileDialog_Export.Filter = "TP Editor File(*.tpf)|*.tpf";
            this.saveFileDialog_Export.InitialDirectory = "我的文档";
            this.saveFileDialog_Export.RestoreDirectory = true;
            this.saveFileDialog_Export.Title = "导出本机";
            // 
            // tsdTableAlignment
            // 
            this.tsdTableAlignment.ColumnCount = 3;
            this.tsdTableAlignment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTableAliTopLeft,
            this.tsbTableAliTopCenter,
            this.tsbTableAliTopRight,
            this.tsbTableAliCenterLeft,
            this.tsbTableAliCenterCenter,
            this.tsbTableAliCenterRight,
            this.tsbTableAliBottomLeft,
            this.tsbTableAliBottomCenter,
            this.tsbTableAliBottomRight});
            this.tsdTableAlignment.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
            this.tsdTableAlignment.Name = "tsdTableAlignment";
            this.tsdTableAlignment.SelectedIndex = 0;
            this.tsdTableAlignment.Size = new System.Drawing.Size(86, 88);
            // 
            // tsbTableAliTopLeft
            // 
            this.tsbTableAliTopLeft.Checked = true;
            this.tsbTableAliTopLeft.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbTableAliTopLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliTopLeft.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliTopLeft.Image")));
            this.tsbTableAliTopLeft.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliTopLeft.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliTopLeft.Name = "tsbTableAliTopLeft";
            this.tsbTableAliTopLeft.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliTopLeft.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliTopLeft.Tag = "11";
            this.tsbTableAliTopLeft.Text = "左上对齐";
            this.tsbTableAliTopLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliTopCenter
            // 
            this.tsbTableAliTopCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliTopCenter.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliTopCenter.Image")));
            this.tsbTableAliTopCenter.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliTopCenter.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliTopCenter.Name = "tsbTableAliTopCenter";
            this.tsbTableAliTopCenter.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliTopCenter.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliTopCenter.Tag = "12";
            this.tsbTableAliTopCenter.Text = "中上对齐";
            this.tsbTableAliTopCenter.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliTopRight
            // 
            this.tsbTableAliTopRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliTopRight.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliTopRight.Image")));
            this.tsbTableAliTopRight.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliTopRight.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliTopRight.Name = "tsbTableAliTopRight";
            this.tsbTableAliTopRight.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliTopRight.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliTopRight.Tag = "13";
            this.tsbTableAliTopRight.Text = "右上对齐";
            this.tsbTableAliTopRight.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliCenterLeft
            // 
            this.tsbTableAliCenterLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliCenterLeft.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliCenterLeft.Image")));
            this.tsbTableAliCenterLeft.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliCenterLeft.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliCenterLeft.Name = "tsbTableAliCenterLeft";
            this.tsbTableAliCenterLeft.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliCenterLeft.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliCenterLeft.Tag = "14";
            this.tsbTableAliCenterLeft.Text = "左中对齐";
            this.tsbTableAliCenterLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliCenterCenter
            // 
            this.tsbTableAliCenterCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliCenterCenter.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliCenterCenter.Image")));
            this.tsbTableAliCenterCenter.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliCenterCenter.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliCenterCenter.Name = "tsbTableAliCenterCenter";
            this.tsbTableAliCenterCenter.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliCenterCenter.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliCenterCenter.Tag = "15";
            this.tsbTableAliCenterCenter.Text = "中中对齐";
            this.tsbTableAliCenterCenter.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliCenterRight
            // 
            this.tsbTableAliCenterRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliCenterRight.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliCenterRight.Image")));
            this.tsbTableAliCenterRight.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliCenterRight.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliCenterRight.Name = "tsbTableAliCenterRight";
            this.tsbTableAliCenterRight.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliCenterRight.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliCenterRight.Tag = "16";
            this.tsbTableAliCenterRight.Text = "右中对齐";
            this.tsbTableAliCenterRight.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliBottomLeft
            // 
            this.tsbTableAliBottomLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliBottomLeft.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliBottomLeft.Image")));
            this.tsbTableAliBottomLeft.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliBottomLeft.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliBottomLeft.Name = "tsbTableAliBottomLeft";
            this.tsbTableAliBottomLeft.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliBottomLeft.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliBottomLeft.Tag = "17";
            this.tsbTableAliBottomLeft.Text = "左下对齐";
            this.tsbTableAliBottomLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliBottomCenter
            // 
            this.tsbTableAliBottomCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliBottomCenter.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliBottomCenter.Image")));
            this.tsbTableAliBottomCenter.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliBottomCenter.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliBottomCenter.Name = "tsbTableAliBottomCenter";
            this.tsbTableAliBottomCenter.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliBottomCenter.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliBottomCenter.Tag = "18";
            this.tsbTableAliBottomCenter.Text = "中下对齐";
            this.tsbTableAliBottomCenter.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // tsbTableAliBottomRight
            // 
            this.tsbTableAliBottomRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTableAliBottomRight.Image = ((System.Drawing.Image)(resources.GetObject("tsbTableAliBottomRight.Image")));
            this.tsbTableAliBottomRight.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbTableAliBottomRight.Margin = new System.Windows.Forms.Padding(2);
            this.tsbTableAliBottomRight.Name = "tsbTableAliBottomRight";
            this.tsbTableAliBottomRight.Padding = new System.Windows.Forms.Padding(2);
            this.tsbTableAliBottomRight.Size = new System.Drawing.Size(24, 24);
            this.tsbTableAliBottomRight.Tag = "19";
            this.tsbTableAliBottomRight.Text = "右下对齐";
            this.tsbTableAliBottomRight.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // btnPrint
            // 
            this.btnPrint.BackColor = System.Drawing.Color.Transparent;
            this.btnPrint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrint.BackgroundImage")));
            this.btnPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.ForeColor = System.Drawing.Color.Transparent;
            this.btnPrint.Location = new System.Drawing.Point(1264, 36);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(44, 42);
            this.btnPrint.TabIndex = 38;
            this.btnPrint.UseVisualStyleBackColor = false;
            this.btnPrint.Click += new System.EventHandler(this.mniFilePrint_Click);
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1499, 604);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.chkAutoTruncation);
            this.Controls.Add(this.rb_cbellow_font);
            this.Controls.Add(this.rb_all_font);
            this.Controls.Add(this.rb_cbellow_decorate);
            this.Controls.Add(this.rb_current_font);
            this.Controls.Add(this.rb_current_decorate);
            this.Controls.Add(this.cb_count);
            this.Controls.Add(this.rb_current_repeat);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.rb_cbellow_repeat);
            this.Controls.Add(this.nudselectLength);
            this.Controls.Add(this.rb_all_decorate);
            this.Controls.Add(this.nudcbellowLength);
            this.Controls.Add(this.chkAutoLength);
            this.Controls.Add(this.splBottom);
            this.Controls.Add(this.rb_all_repeat);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.stsMain);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.tspTop);
            this.Controls.Add(this.mnsMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.mnsMain;
            this.MinimumSize = new System.Drawing.Size(480, 360);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TP-E Editor";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            this.Deactivate += new System.EventHandler(this.frmMain_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.SizeChanged += new System.EventHandler(this.frmMain_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyUp);
            this.tspTop.ResumeLayout(false);
            this.tspTop.PerformLayout();
            this.tlsTextPro.ResumeLayout(false);
            this.tlsTextPro.PerformLayout();
            this.tlsSnSubSup.ResumeLayout(false);
            this.tlsSnSubSup.PerformLayout();
            this.tlsHelp.ResumeLayout(false);
            this.tlsHelp.PerformLayout();
            this.tlsCommon.ResumeLayout(false);
            this.tlsCommon.PerformLayout();
            this.tlsTools.ResumeLayout(false);
            this.tlsTools.PerformLayout();
            this.tsmTableInsert.ResumeLayout(false);
            this.tsmTableDelete.ResumeLayout(false);
            this.mnsMain.ResumeLayout(false);
            this.mnsMain.PerformLayout();
            this.stsMain.ResumeLayout(false);
            this.stsMain.PerformLayout();
            this.pnlClient.ResumeLayout(false);
            this.popText.ResumeLayout(false);
            this.popCommon.ResumeLayout(false);
            this.popPageFrame.ResumeLayout(false);
            this.popImage.ResumeLayout(false);
            this.splView.Panel1.ResumeLayout(false);
            this.splView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splView)).EndInit();
            this.splView.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.splDataBase.Panel1.ResumeLayout(false);
            this.splDataBase.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splDataBase)).EndInit();
            this.splDataBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).EndInit();
            this.tlsDataBase.ResumeLayout(false);
            this.tlsDataBase.PerformLayout();
            this.popDataBase.ResumeLayout(false);
            this.popDbEdit.ResumeLayout(false);
            this.splForm.Panel1.ResumeLayout(false);
            this.splForm.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splForm)).EndInit();
            this.splForm.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splBottom.Panel1.ResumeLayout(false);
            this.splBottom.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splBottom)).EndInit();
            this.splBottom.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.gbxPageSize.ResumeLayout(false);
            this.gbxPageSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLength)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_SValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_Value)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.repeatValue)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudselectLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudcbellowLength)).EndInit();
            this.tsdTableAlignment.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

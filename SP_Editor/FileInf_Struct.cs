namespace SP_Editor
{
    /// <summary>
    /// One page record of the .tpf device file that File > Export writes. mniFileExport_Click
    /// writes it as 8 bytes: stadr low and high, hao, width, desreg low and high, repet, bytelen.
    /// </summary>
    public struct FileInf_Struct
    {
        /// <summary>Start address of the page: its offset within the exported range.</summary>
        public ushort stadr;
        /// <summary>Page number within the exported range.</summary>
        public byte hao;
        /// <summary>Physical width (length) of the page.</summary>
        public byte width;
        /// <summary>
        /// Page descriptor: font size index from bit 4 up; 0x08 two rows, 0x04 vertical,
        /// 0x02 underline, 0x01 border. Only the low 16 bits are written.
        /// </summary>
        public int desreg;
        /// <summary>Times the page is printed.</summary>
        public byte repet;
        /// <summary>Number of content bytes of the page.</summary>
        public byte bytelen;
    }

    /// <summary>
    /// The common header of the .tpf device file. mniFileExport_Click writes it as 10 bytes after
    /// the 32-byte title: Mat, Cut, Palie, Ziju, pitchnum, indexsn, buchanint, buchandec, then
    /// totallen low and high.
    /// </summary>
    public struct FileCom_Struct
    {
        /// <summary>Material and width code of the tape.</summary>
        public byte Mat;
        /// <summary>Cut mode chosen in the export dialog.</summary>
        public byte Cut;
        /// <summary>Alignment: 0 right, 1 left.</summary>
        public byte Palie;
        /// <summary>Character spacing index.</summary>
        public byte Ziju;
        /// <summary>Number of page records.</summary>
        public byte pitchnum;
        /// <summary>Serial number index.</summary>
        public byte indexsn;
        /// <summary>Compensation, integer and decimal part.</summary>
        public byte buchanint;
        public byte buchandec;
        /// <summary>Length of the content bytes, terminator included; the low 16 bits are written.</summary>
        public int totallen;
    }
}

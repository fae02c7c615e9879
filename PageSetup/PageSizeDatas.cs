/*
 * Two serializable data holders in millimetres, used by PageSetupInfo: a named page size with
 * Length and Width, and the four page margins.
 */
using System;

namespace PageSetup
{
    [Serializable]
    public class PageSizeDatas
    {
        private string _strName = string.Empty;
        private float _fLength = 0;
        private float _fWidth = 0;

        public string Name
        {
            get { return _strName; }
            set { _strName = value; }
        }
        /// <summary>
        /// 单位：毫米 mm
        /// </summary>
        public float Length
        {
            get { return _fLength; }
            set { _fLength = value; }
        }

        /// <summary>
        /// 单位：毫米 mm
        /// </summary>
        public float Width
        {
            get { return _fWidth; }
            set { _fWidth = value; }
        }

        public PageSizeDatas()
        { }

        public PageSizeDatas(string name, float fLength, float fWidth)
        {
            _strName = name;
            _fLength = fLength;
            _fWidth = fWidth;
        }

        /// <summary>
        /// Copies the three fields into a new object, so the copy can be edited on its own.
        /// </summary>
        public PageSizeDatas Clone()
        {
            PageSizeDatas psd = new PageSizeDatas();
            psd._strName = _strName;
            psd._fLength = _fLength;
            psd._fWidth = _fWidth;
            return psd;
        }

        /// <summary>
        /// Formats the name, then the length, then the width, for example 一般格式(80mm × 12mm) for the
        /// PageSetupInfo defaults; the numbers use the current culture's number format.
        /// </summary>
        public string GetFullName()
        {
            return this.Name + "(" + _fLength.ToString() + "mm × " + _fWidth.ToString() + "mm)";
        }

    }

    /// <summary>
    /// 页面四边余量
    /// </summary>
    [Serializable]
    public class PageMarginDatas
    {
        /// <summary>
        /// 单位：毫米 mm
        /// </summary>
        public float fTop;
        /// <summary>
        /// 单位：毫米 mm
        /// </summary>
        public float fLeft;
        /// <summary>
        /// 单位：毫米 mm
        /// </summary>
        public float fBottom;
        /// <summary>
        /// 单位：毫米 mm
        /// </summary>
        public float fRight;

        public PageMarginDatas()
        { }

        /// <summary>
        /// Parameters come in the order left, right, top, bottom, which differs from the order the
        /// fields are declared in, so positional calls must follow this order.
        /// </summary>
        public PageMarginDatas(float fleft, float fright, float ftop, float fbottom)
        {
            fLeft = fleft;
            fTop = ftop;
            fRight = fright;
            fBottom = fbottom;
        }
    }
}

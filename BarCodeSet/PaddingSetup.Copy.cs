/*
 * Holds four float margins (top, bottom, left, right) and raises any value below 1 to 1, whether
 * it comes through the four-argument constructor or a property setter. The parameterless
 * constructor and Reset both give 1 for top and bottom and 15 for left and right. The Serializable
 * attribute lets the object be serialized along with its four fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace BarCodeSet
{
    [Serializable]
    public class PaddingSetup
    {
        private float _fTop = 1F;
        private float _fBottom = 1F;
        private float _fLeft = 15F;
        private float _fRight = 15F;

        public PaddingSetup()
        {
        }

        /// <summary>
        /// Parameters come in the order top, left, bottom, right, which differs from the property
        /// order; for example, (0, 20, 0.5, 20) gives top 1, left 20, bottom 1 and right 20.
        /// </summary>
        public PaddingSetup(float top, float left, float bottom, float right)
        {
            if (top < 1F)
                top = 1F;
            _fTop = top;

            if (left < 1F)
                left = 1F;
            _fLeft = left;

            if (bottom < 1F)
                bottom = 1F;
            _fBottom = bottom;

            if (right < 1F)
                right = 1F;
            _fRight = right;
        }

        public float Top
        {
            get 
            { 
                return _fTop; 
            }
            set
            {
                // The value is stored first and then clamped, so setting 0.5 leaves Top at 1.
                _fTop = value;
                if (_fTop < 1F)
                    _fTop = 1F;
            }
        }

        public float Bottom
        {
            get
            {
                return _fBottom;
            }
            set
            {
                _fBottom = value;
                if (_fBottom < 1F)
                    _fBottom = 1F;
            }
        }

        public float Left
        {
            get
            {
                return _fLeft;
            }
            set
            {
                _fLeft = value;
                if (_fLeft < 1F)
                    _fLeft = 1F;
            }
        }

        public float Right
        {
            get
            {
                return _fRight;
            }
            set
            {
                _fRight = value;
                if (_fRight < 1F)
                    _fRight = 1F;
            }
        }

        /// <summary>
        /// Restores the same defaults as the field initializers and discards any values set since.
        /// </summary>
        public void Reset()
        {
            _fTop = 1F;
            _fLeft = 15F;
            _fBottom = 1F;
            _fRight = 15F;
        }
    }
}

/*
 * Holds four float margins: top and bottom default to 1, left and right to 15. The four-argument
 * constructor and every setter raise any value below 1 to 1, so no side reads back smaller than 1.
 * Reset returns all four to the defaults.
 */
using System;

namespace BarCodeSet
{
    [Serializable]
    public class PaddingSetup
    {

        #region Members

        private float _fTop = 1.0f;
        private float _fBottom = 1.0f;
        private float _fLeft = 15.0f;
        private float _fRight = 15.0f;

        #endregion

        #region Construction

        public PaddingSetup()
        {
        }

        /// <summary>
        /// Arguments come in the order top, left, bottom, right, which differs from the property
        /// order. For example, (0, 20, -5, 2) stores top 1, left 20, bottom 1, right 2.
        /// </summary>
        public PaddingSetup(float top, float left, float bottom, float right)
        {
            if (top < 1.0f)
                top = 1.0f;
            _fTop = top;

            if (left < 1.0f)
                left = 1.0f;
            _fLeft = left;

            if (bottom < 1.0f)
                bottom = 1.0f;
            _fBottom = bottom;

            if (right < 1.0f)
                right = 1.0f;
            _fRight = right;
        }

        #endregion

        #region Properties

        public float Top
        {
            get { return _fTop; }
            set 
            {
                // The value is stored first and then clamped, so 0.25 reads back as 1.
                _fTop = value;
                if (_fTop < 1.0f)
                    _fTop = 1.0f;
            }
        }

        public float Bottom
        {
            get { return _fBottom; }
            set
            {
                _fBottom = value;
                if (_fBottom < 1.0f)
                    _fBottom = 1.0f;
            }
        }

        public float Left
        {
            get { return _fLeft; }
            set
            {
                _fLeft = value;
                if (_fLeft < 1.0f)
                    _fLeft = 1.0f;
            }
        }

        public float Right
        {
            get { return _fRight; }
            set
            {
                _fRight = value;
                if (_fRight < 1.0f)
                    _fRight = 1.0f;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// These match the field initializers, so a reset instance equals one built by the
        /// parameterless constructor.
        /// </summary>
        public void Reset()
        {
            _fTop = 1.0f;
            _fLeft = 15.0f;
            _fBottom = 1.0f;
            _fRight = 15.0f;
        }

        #endregion
    }
}

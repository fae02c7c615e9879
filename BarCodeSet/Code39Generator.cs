using System;

namespace BarCodeSet
{
    /// <summary>
    /// Code 39 bar code format generator
    /// </summary>
    public class Code39Generator : BarCodeGeneratorBase
    {
        #region Constants

        /// <summary>
        /// The valid characters of the symbology, in check-sum order.
        /// </summary>
        private static string _strCharIndexes = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

        /// <summary>
        /// The character-pattern map.
        /// </summary>
        private static System.Collections.Hashtable _htCharPattern = new System.Collections.Hashtable();
        #endregion

        #region Class Construction

        /// <summary>
        /// Initializes the character-pattern map of the Code39Generator class.
        /// </summary>
        static Code39Generator()
        {
            // Keys are boxed chars, so lookups must use char keys, not one-character strings. Each
            // pattern has ten symbols, and GetPatternWidth sizes each one. '*' is the start/stop
            // delimiter, which is why it is absent from _strCharIndexes.
            _htCharPattern['1'] = "wnnwnnnnwn";
            _htCharPattern['2'] = "nnwwnnnnwn";
            _htCharPattern['3'] = "wnwwnnnnnn";
            _htCharPattern['4'] = "nnnwwnnnwn";
            _htCharPattern['5'] = "wnnwwnnnnn";
            _htCharPattern['6'] = "nnwwwnnnnn";
            _htCharPattern['7'] = "nnnwnnwnwn";
            _htCharPattern['8'] = "wnnwnnwnnn";
            _htCharPattern['9'] = "nnwwnnwnnn";
            _htCharPattern['0'] = "nnnwwnwnnn";
            _htCharPattern['A'] = "wnnnnwnnwn";
            _htCharPattern['B'] = "nnwnnwnnwn";
            _htCharPattern['C'] = "wnwnnwnnnn";
            _htCharPattern['D'] = "nnnnwwnnwn";
            _htCharPattern['E'] = "wnnnwwnnnn";
            _htCharPattern['F'] = "nnwnwwnnnn";
            _htCharPattern['G'] = "nnnnnwwnwn";
            _htCharPattern['H'] = "wnnnnwwnnn";
            _htCharPattern['I'] = "nnwnnwwnnn";
            _htCharPattern['J'] = "nnnnwwwnnn";
            _htCharPattern['K'] = "wnnnnnnwwn";
            _htCharPattern['L'] = "nnwnnnnwwn";
            _htCharPattern['M'] = "wnwnnnnwnn";
            _htCharPattern['N'] = "nnnnwnnwwn";
            _htCharPattern['O'] = "wnnnwnnwnn";
            _htCharPattern['P'] = "nnwnwnnwnn";
            _htCharPattern['Q'] = "nnnnnnwwwn";
            _htCharPattern['R'] = "wnnnnnwwnn";
            _htCharPattern['S'] = "nnwnnnwwnn";
            _htCharPattern['T'] = "nnnnwnwwnn";
            _htCharPattern['U'] = "wwnnnnnnwn";
            _htCharPattern['V'] = "nwwnnnnnwn";
            _htCharPattern['W'] = "wwwnnnnnnn";
            _htCharPattern['X'] = "nwnnwnnnwn";
            _htCharPattern['Y'] = "wwnnwnnnnn";
            _htCharPattern['Z'] = "nwwnwnnnnn";
            _htCharPattern['-'] = "nwnnnnwnwn";
            _htCharPattern['.'] = "wwnnnnwnnn";
            _htCharPattern[' '] = "nwwnnnwnnn";
            _htCharPattern['*'] = "nwnnwnwnnn";
            _htCharPattern['$'] = "nwnwnwnnnn";
            _htCharPattern['/'] = "nwnwnnnwnn";
            _htCharPattern['+'] = "nwnnnwnwnn";
            _htCharPattern['%'] = "nnnwnwnwnn";
        }
        #endregion

        #region Member Variable
        /// <summary>
        /// The display symbology name. 
        /// </summary>
        public override string Name
        {
            get { return "Code 39"; }
        }

        /// <summary>
        /// The code of the equivalent symbology
        /// </summary>
        public override BarCodeSymbology SymbologyCode
        {
            get { return BarCodeSymbology.Code39; }
        }
        #endregion

        #region Class Public Properties



        public override float WideNarrowRatio
        {
            get 
            {   
                return _fWideNarrowRatio; 
            }
            set 
            {
                // Keeps the wide-to-narrow ratio within 2.2 to 3.0; values outside that range are
                // clamped, not rejected.
                if (value < 2.2f )
                    value = 2.2f;
                if (value > 3)
                    value = 3;
                _fWideNarrowRatio = value;
            }
        }
        #endregion

        #region Class Internal Methods

        ///<summary>
        ///Calculate the check sum character.
        ///</summary>
        ///<param name="text">The text.</param>
        ///<returns>The check character.</returns>
        private static char CalcCheckDigit(string text)
        {
            // The check value is the sum of each character's position in _strCharIndexes, modulo
            // 43. For example, "A1" gives 10 + 1 = 11, which maps to 'B'. Characters not in the
            // set, such as '*', add nothing. An empty text yields '0'.
            int iSum = 0;

            int len = text.Length;
            for (int i = 0; i < len; i++)
            {
                if (_strCharIndexes.IndexOf(text[i]) >= 0)
                {
                    iSum += _strCharIndexes.IndexOf(text[i]);
                }
            }

            iSum %= _strCharIndexes.Length;

            return _strCharIndexes[iSum];
        }
        #endregion

        #region Member Methods Overrided

        /// <summary>
        /// To get the character pattern table.
        /// </summary>
        /// <returns>The character pattern table.</returns>
        protected override System.Collections.Hashtable GetPatternTable()
        {
            return _htCharPattern;
        }

        /// <summary>
        /// To get the pattern width the specified pattern symbol.
        /// </summary>
        /// <param name="pattern">The pattern symbol.</param>
        /// <returns>The width of the pattern.</returns>
        protected override float GetPatternWidth(char pattern)
        {
            // Only 'n' is narrow; any other symbol is drawn at the wide ratio.
            if (pattern == 'n')
                return 1.0f;
            return _fWideNarrowRatio;
        }

        /// <summary>
        /// To prepare the pattern string of a encoded text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>A string contains the pattern string of a encoded text.</returns>
        protected override char[] PrepareCodeData(string text)
        {
            // The check character is appended before the '*' delimiters are added, so it sits
            // inside the start and stop characters.
            if (this.CalcCheckSum)
                text += CalcCheckDigit(text).ToString();
            return ("*" + text + "*").ToCharArray();
        }

        protected override string GetValidCharSet()
        {
            return _strCharIndexes;
        }
        #endregion

        #region Member Methods

        /// <summary>
        /// Mirrors PrepareCodeData, so the printed text shows the same delimiters and check
        /// character that are encoded.
        /// </summary>
        public override string MakeDisplayText(string text)
        {
            if (this.CalcCheckSum)
                text += CalcCheckDigit(text).ToString();
            return "*" + text + "*";
        }
        #endregion
    }
}

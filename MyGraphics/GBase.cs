/*
 * Base class for serializable drawable shapes. Most members are virtual defaults that concrete
 * shapes override: drawing does nothing, hit tests miss, bounds, region and path are empty, and
 * Copy returns null. It holds state shared by all shapes: a rotation angle kept within ±360, a
 * selection flag and zoom factor that are not serialized, a property-changed flag, and a
 * first-move flag that callers reset or forbid. Its two working helpers are CreateCustomCap, which
 * builds scaled line-end caps from nested outlines, and PointInRgn, which tests a point against a
 * region with a one-unit tolerance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
    [Serializable]
    public class GBase
    {
        public ObjectIDs ObjectID
        {
            get
            {
                return _nID;
            }
        }
        /// <summary>
        /// The default (-1,-1) is what a shape that does not override this reports as its center.
        /// </summary>
        public virtual Point Center
        {
            get
            {
                return new Point(-1, -1);
            }
        }
        /// <summary>
        /// C# remainder keeps the sign, so 725 is stored as 5 and -450 as -90; the angle lies
        /// strictly between -360 and 360.
        /// </summary>
        public float Angle
        {
            get
            {
                return _fAngle;
            }
            set
            {
                _fAngle = value % 360;
            }
        }
        public virtual SizeF SizeInPoint
        {
            get
            {
                return SizeF.Empty;
            }
        }
        protected ObjectIDs _nID;
        /// <summary>
        /// Because these fields are excluded from serialization, a deserialized shape gets the type
        /// defaults (false and 0), not the initializers' true and 1.
        /// </summary>
        [NonSerialized]
        protected bool _bSelected = true;
        [NonSerialized]
        protected float _fZoom = 1;
        public virtual bool IsSelected
        {
            get
            {
                return _bSelected;
            }
            set
            {
                _bSelected = value;
            }
        }
        /// <summary>
        /// Only derived shapes can set the backing field _bChanged; this class only reads it.
        /// </summary>
        public bool PropertyIsChanged
        {
            get
            {
                return _bChanged;
            }
        }
        public virtual bool HasFillColor
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Each read returns a new object saying there is no line and no cap, and the setter
        /// discards its value, so edits made through this property are lost unless a shape
        /// overrides it.
        /// </summary>
        public virtual LineProperties LineProperty
        {
            get
            {
                LineProperties lp = new LineProperties();
                lp._bHasLine = false;
                lp._bHasCap = false;
                return lp;
            }
            set
            {
            }
        }
        protected float _fAngle;
        protected bool _bChanged;
        public GBase()
        {
        }

        public virtual GBase Copy()
        {
            return null;
        }
        /// <summary>
        /// Each cap shape is laid out in a 6×6 unit box and filled by stacking ever smaller closed
        /// outlines, since the path is used as a stroke path. The result is scaled by scale and
        /// shifted so the shape's middle lands on the line end. The caller receives the
        /// CustomLineCap.
        /// </summary>
        protected CustomLineCap CreateCustomCap(LineCap capType, SizeF scale)
        {
            GraphicsPath custMainCap = new GraphicsPath();
            Matrix tranMat = new Matrix();
            float minx, miny, size;
            minx = miny = -3;
            int nLayer = 0;
            float dist;
            switch (capType)
            {
                // Concentric circles: the diameter shrinks by 0.62 and the offset grows by 0.31
                // per layer, so 6, 5.38, 4.76 … gives ten circles before the size reaches zero.
                case LineCap.Round:
                    size = 6;
                    dist = (float)0.31;
                    while (size > 0)
                    {
                        custMainCap.AddEllipse(dist * nLayer, dist * nLayer, size, size);
                        custMainCap.CloseFigure();
                        size -= dist * 2;
                        nLayer++;
                    }
                    // A short diagonal at the box center marks the middle of the circle.
                    custMainCap.AddLine(2.9f, 2.9f, 3.1f, 3.1f);
                    // Translate followed by Scale, with the default prepend order, scales the
                    // points first. That is why the -3 shift is multiplied by the scale here.
                    tranMat.Translate(minx * scale.Width, miny * scale.Height);
                    break;
                case LineCap.DiamondAnchor:
                    dist = (float)0.47;
                    PointF[] SP_Diamond = new PointF[4];
                    // With steps of 0.47, layers 0 to 6 satisfy 3 - 0.47n > 0, giving seven nested
                    // diamonds.
                    while (3 - dist * nLayer > 0)
                    {
                        SP_Diamond[0] = new PointF(3, 6 - dist * nLayer);
                        SP_Diamond[1] = new PointF(0 + dist * nLayer, 3);
                        SP_Diamond[2] = new PointF(3, 0 + dist * nLayer);
                        SP_Diamond[3] = new PointF(6 - dist * nLayer, 3);
                        custMainCap.AddLines(SP_Diamond);
                        custMainCap.CloseFigure();
                        nLayer++;
                    }
                    tranMat.Translate(minx * scale.Width, miny * scale.Height);
                    break;
                case LineCap.Triangle:
                    dist = 0.33F;
                    PointF[] TriPoints = new PointF[3];
                    // Ten triangles (n = 0 to 9) shrink toward the incenter. Each side moves
                    // inward by n·0.33 along the 30° directions.
                    while (3 - dist * nLayer > 0)
                    {
                        float dx = (float)(dist * nLayer * Math.Cos(Math.PI / 6));
                        float dy = (float)(dist * nLayer * Math.Sin(Math.PI / 6));
                        TriPoints[0] = new PointF(0 + dx, 0 + dy);
                        TriPoints[1] = new PointF(6 - dx, 0 + dy);
                        TriPoints[2] = new PointF(3, 6 * (float)(Math.Cos(Math.PI / 6)) - dist * nLayer);
                        custMainCap.AddLines(TriPoints);
                        custMainCap.CloseFigure();
                        nLayer++;
                    }
                    // The triangle's height is 6·cos30° ≈ 5.196, so shifting by half of it
                    // (≈2.598) centers the triangle vertically.
                    tranMat.Translate(minx * scale.Width, -(float)(6 * Math.Cos(Math.PI / 6) / 2) * scale.Height);
                    break;
                case LineCap.ArrowAnchor:
                    dist = (float)0.2;
                    PointF[] SP_Arrow = new PointF[4];
                    // Eight layers (n = 0 to 7, since 0.2·7 = 1.4 < 1.5). The tips pull inward
                    // with different x and y weights, and the notch point at y = 2 + 0.2n moves
                    // up.
                    while (1.5 - dist * nLayer > 0)
                    {
                        float dx = (float)(dist * nLayer * Math.Cos(Math.PI / 4));
                        float dy = (float)(dist * nLayer * Math.Sin(Math.PI / 4));
                        SP_Arrow[0] = new PointF(0 + dx * 2.3f, 0 + dy * 2.8f);
                        SP_Arrow[1] = new PointF(3, 2 + dist * nLayer);
                        SP_Arrow[2] = new PointF(6 - dx * 2.3f, 0 + dy * 2.8f);
                        SP_Arrow[3] = new PointF(3, 6 * (float)(Math.Cos(Math.PI / 6)) - dist * nLayer);
                        custMainCap.AddLines(SP_Arrow);
                        custMainCap.CloseFigure();
                        nLayer++;
                    }
                    tranMat.Translate(minx * scale.Width, -(float)(3 * Math.Cos(Math.PI / 6)) * scale.Height);
                    break;
                // CloseAllFigures runs before the V of SP_Flat is added, so the V stays an open
                // figure. Only the center stroke, from the apex down to about 2.098, is closed.
                case LineCap.NoAnchor:
                    PointF[] SP_Flat = new PointF[3];
                    SP_Flat[0] = new PointF(0, 0);
                    SP_Flat[1] = new PointF(3, 6 * (float)(Math.Cos(Math.PI / 6)));
                    SP_Flat[2] = new PointF(6, 0);
                    custMainCap.StartFigure();
                    custMainCap.AddLine(3, 6 * (float)(Math.Cos(Math.PI / 6)), 3, 3 * (float)(Math.Cos(Math.PI / 6)) - 0.5f);
                    custMainCap.CloseAllFigures();
                    tranMat.Translate(minx * scale.Width, -(float)(3 * Math.Cos(Math.PI / 6)) * scale.Height);
                    custMainCap.AddLines(SP_Flat);
                    break;
                // These two types, and any cap type not listed, leave the path empty, so the cap
                // draws no outline.
                case LineCap.SquareAnchor:
                    break;
                case LineCap.RoundAnchor:
                    break;
            }
            tranMat.Scale(scale.Width, scale.Height);
            custMainCap.Transform(tranMat);
            CustomLineCap cap = new CustomLineCap(null, custMainCap);
            cap.SetStrokeCaps(LineCap.Flat, LineCap.Flat);
            cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
            return cap;
        }
        public virtual void Draw(Rectangle Rect, Graphics g)
        {
        }
        public virtual void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
        }
        [NonSerialized]
        private bool _bSizingForward;
        /// <summary>
        /// The flag stops the two overloads from calling each other forever: if neither is
        /// overridden, the second call sees the flag and returns. The finally block clears the flag
        /// even when drawing throws.
        /// </summary>
        public virtual void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest)
        {
            if (_bSizingForward)
                return;
            _bSizingForward = true;
            try { DrawSizing(g, ptTopLeft, cx, cy, nHitTest, Keys.None); }
            finally { _bSizingForward = false; }
        }
        /// <summary>
        /// This overload and the five-argument one only forward to each other, once. A shape that
        /// draws while sizing overrides at least one of them.
        /// </summary>
        public virtual void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest,Keys key)
        {
            if (_bSizingForward)
                return;
            _bSizingForward = true;
            try { DrawSizing(g, ptTopLeft, cx, cy, nHitTest); }
            finally { _bSizingForward = false; }
        }
        public virtual float GetRotatedAngle(Point ptPre, Point ptOrg)
        {
            return 0;
        }
        public virtual void DrawRotating(Graphics graphics, Point ptTopLeft, float fAngleAdd)
        {
        }
        public virtual void SetCursor(int n)
        {
        }
        /// <summary>
        /// Uses flags 0. The base PtInRgn always returns false, so a shape must override it to be
        /// hit.
        /// </summary>
        public virtual bool PtInRgn(Point point)
        {
            return PtInRgn(point, 0);
        }
        public virtual bool PtInRgn(Point point, int nFlags)
        {
            return false;
        }
        /// <summary>
        /// Region.IsEmpty needs a Graphics, so one is made from the screen DC just for this test.
        /// </summary>
        protected bool PointInRgn(Region rgn, PointF point)
        {
            IntPtr hDC = WndAPI.GetDC(IntPtr.Zero);
            Graphics g = Graphics.FromHdc(hDC);
            bool b = PointInRgn(rgn, point, g);
            g.Dispose();
            // The screen DC is released only after the test and g, because g draws on it.
            WndAPI.ReleaseDC(IntPtr.Zero, hDC);
            return b;
        }
        /// <summary>
        /// The point is grown into a 2×2 rectangle, for example (10,10) becomes (9,9,2,2), so a
        /// region passing within one unit still counts as a hit. Intersect changes rgn itself, so
        /// callers must pass a region they can give up, such as a copy.
        /// </summary>
        protected bool PointInRgn(Region rgn, PointF point, Graphics graphics)
        {
            RectangleF r = new RectangleF(point, new Size(0, 0));
            r.Inflate(1, 1);
            rgn.Intersect(r);
            if (rgn.IsEmpty(graphics))
                return false;
            return true;
        }
        public virtual void OnReload()
        {
        }
        public virtual void EndDrag(int cx, int cy)
        {
        }
        public virtual void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
        }
        public virtual void EndRotate(float fAngleAdd)
        {
        }
        public virtual int HitTest(Point point)
        {
            return -1;
        }
        private void ShowSelectedPoint(Graphics g)
        {

        }
        public virtual Region GetRgn()
        {
            return new Region();
        }
        public virtual void SetFillColor(Color c)
        {
        }
        public virtual Color GetFillColor()
        {
            return Color.Empty;
        }
        public virtual Rectangle GetBound()
        {
            return Rectangle.Empty;
        }
        /// <summary>
        /// Only stores the factor; how it affects drawing is left to derived shapes.
        /// </summary>
        public virtual void Zoom(float zoom)
        {
            _fZoom = zoom;
        }
        public virtual GraphicsPath GetGraphicsPath()
        {
            return new GraphicsPath();
        }

        /// <summary>
        /// This flag is serialized, unlike the selection and zoom fields. Callers set it with
        /// ResetFirstMove or clear it with ForbidFirstMove before a move.
        /// </summary>
        protected bool _bFirstMove = true;
        public void ResetFirstMove()
        {
            _bFirstMove = true;
        }
        public void ForbidFirstMove()
        {
            _bFirstMove = false;
        }

        /// <summary>
        /// Derived shapes override this to give their own display name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "Graphic Base Class";
            }
        }
    }
}

/*
 * Stand-in for the Windows API (gdi32, user32, imm32, kernel32) under Mono on Linux.
 *
 * This is not Windows: it is a plain replacement for the entry points that MyGraphics.WndAPI,
 * MyGraphics.TextAPI and MyGraphics.ImeController declare and the editor calls. The project
 * builds it with gcc into libwinapi.so, and App.config maps the DLL names to it (Mono dllmap).
 *
 * - An HDC is libgdiplus's graphics pointer, which is what Graphics.GetHdc() returns under Mono
 *   and what Graphics.FromHdc() accepts. GetDC makes one for a 1x1 bitmap; ReleaseDC frees it.
 * - Drawing goes through cairo on that graphics' cairo context (the second field of libgdiplus's
 *   GpGraphics). As an HDC from GetHdc does, it ignores the Graphics' own transform and applies
 *   the DC's window/viewport mapping. The raster modes that invert pixels for the black pens the
 *   editor uses (R2_NOTXORPEN, R2_NOT, R2_NOTMERGEPEN ...) invert through CAIRO_OPERATOR_DIFFERENCE
 *   with white, so drawing a rubber band twice erases it.
 * - Pens, brushes and fonts live in a handle table; each DC's state (selected objects, raster
 *   mode, text colour and alignment, current point, mapping, path) in a small table keyed by the
 *   HDC. A handle the table does not know is a GDI+ font from Font.ToHfont() (its GpFont).
 * - Fonts are cairo toy fonts of the LOGFONT's face, height, weight and slant. Text metrics come
 *   from them; full-width characters are as wide as the em height. TextOut draws each character
 *   at the widths it reports, so what is measured is what is drawn.
 * - GetKeyState, the imm32 calls and the caret calls return 0; WidenPath and SelectClipPath fail.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>

typedef struct _cairo cairo_t;
typedef struct _cairo_surface cairo_surface_t;
typedef struct _cairo_pattern cairo_pattern_t;
typedef struct { double ascent, descent, height, max_x_advance, max_y_advance; } cairo_font_extents_t;
typedef struct { double x_bearing, y_bearing, width, height, x_advance, y_advance; } cairo_text_extents_t;
typedef union { struct { int type, length; } header; struct { double x, y; } point; } cairo_path_data_t;
typedef struct { int status; cairo_path_data_t *data; int num_data; } cairo_path_t;

extern cairo_surface_t *cairo_image_surface_create(int format, int width, int height);
extern unsigned char *cairo_image_surface_get_data(cairo_surface_t *s);
extern int cairo_image_surface_get_stride(cairo_surface_t *s);
extern void cairo_surface_mark_dirty(cairo_surface_t *s);
extern void cairo_surface_destroy(cairo_surface_t *s);
extern cairo_t *cairo_create(cairo_surface_t *s);
extern void cairo_destroy(cairo_t *cr);
extern void cairo_save(cairo_t *cr);
extern void cairo_restore(cairo_t *cr);
extern void cairo_identity_matrix(cairo_t *cr);
extern void cairo_translate(cairo_t *cr, double x, double y);
extern void cairo_scale(cairo_t *cr, double x, double y);
extern void cairo_rotate(cairo_t *cr, double a);
extern void cairo_set_antialias(cairo_t *cr, int a);
extern void cairo_set_operator(cairo_t *cr, int op);
extern void cairo_set_source_rgb(cairo_t *cr, double r, double g, double b);
extern void cairo_set_source(cairo_t *cr, cairo_pattern_t *p);
extern cairo_pattern_t *cairo_pattern_create_for_surface(cairo_surface_t *s);
extern void cairo_pattern_set_extend(cairo_pattern_t *p, int e);
extern void cairo_pattern_destroy(cairo_pattern_t *p);
extern void cairo_set_line_width(cairo_t *cr, double w);
extern void cairo_set_dash(cairo_t *cr, const double *d, int n, double off);
extern void cairo_new_path(cairo_t *cr);
extern void cairo_move_to(cairo_t *cr, double x, double y);
extern void cairo_line_to(cairo_t *cr, double x, double y);
extern void cairo_curve_to(cairo_t *cr, double x1, double y1, double x2, double y2, double x3, double y3);
extern void cairo_arc(cairo_t *cr, double x, double y, double r, double a1, double a2);
extern void cairo_rectangle(cairo_t *cr, double x, double y, double w, double h);
extern void cairo_close_path(cairo_t *cr);
extern void cairo_stroke(cairo_t *cr);
extern void cairo_fill_preserve(cairo_t *cr);
extern void cairo_fill(cairo_t *cr);
extern cairo_path_t *cairo_copy_path(cairo_t *cr);
extern cairo_path_t *cairo_copy_path_flat(cairo_t *cr);
extern void cairo_append_path(cairo_t *cr, const cairo_path_t *p);
extern void cairo_path_destroy(cairo_path_t *p);
extern void cairo_select_font_face(cairo_t *cr, const char *family, int slant, int weight);
extern void cairo_set_font_size(cairo_t *cr, double size);
extern void cairo_font_extents(cairo_t *cr, cairo_font_extents_t *e);
extern void cairo_text_extents(cairo_t *cr, const char *utf8, cairo_text_extents_t *e);
extern void cairo_show_text(cairo_t *cr, const char *utf8);
extern void cairo_text_path(cairo_t *cr, const char *utf8);

extern int GdiplusStartup(unsigned long *token, const void *input, void *output);
extern int GdipCreateBitmapFromScan0(int w, int h, int stride, int format, void *scan0, void **bitmap);
extern int GdipGetImageGraphicsContext(void *image, void **graphics);
extern int GdipDeleteGraphics(void *graphics);
extern int GdipDisposeImage(void *image);
extern int GdipGetLogFontA(void *font, void *graphics, void *logfont);

#define OP_OVER 2
#define OP_DIFFERENCE 23
#define FORMAT_ARGB32 0
#define ANTIALIAS_NONE 1
#define EXTEND_REPEAT 1
#define PATH_MOVE_TO 0
#define PATH_LINE_TO 1
#define PATH_CURVE_TO 2
#define PATH_CLOSE_PATH 3

#define OBJ_PEN 1
#define OBJ_BRUSH 2
#define OBJ_FONT 3
#define PS_DASH 1
#define PS_DOT 2
#define PS_DASHDOT 3
#define PS_DASHDOTDOT 4
#define PS_NULL 5
#define BS_SOLID 0
#define BS_NULL 1
#define BS_HATCHED 2
#define R2_COPYPEN 13
#define TA_RIGHT 2
#define TA_CENTER 6
#define TA_BOTTOM 8
#define TA_BASELINE 24
#define MM_TEXT 1
#define MM_ISOTROPIC 7
#define MM_ANISOTROPIC 8
#define PT_CLOSEFIGURE 1
#define PT_LINETO 2
#define PT_BEZIERTO 4
#define PT_MOVETO 6
#define DT_CENTER 0x1
#define DT_RIGHT 0x2
#define DT_VCENTER 0x4
#define DT_BOTTOM 0x8
#define DT_CALCRECT 0x400

typedef struct { int x, y; } POINT;
typedef struct { int cx, cy; } SIZE;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int lbStyle, lbColor, lbHatch; } LOGBRUSH;
typedef struct { int abcA; unsigned int abcB; int abcC; } ABC;
/* Mono marshals CharSet.Auto as UTF-8 on Linux: the face name is 32 bytes. */
typedef struct {
	int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
	unsigned char lfItalic, lfUnderline, lfStrikeOut, lfCharSet;
	unsigned char lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
	char lfFaceName[32];
} LOGFONTA;
typedef struct {
	int tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth;
	int tmMaxCharWidth, tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
	unsigned short tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar;
	unsigned char tmItalic, tmUnderlined, tmStruckOut, tmPitchAndFamily, tmCharSet;
} TEXTMETRICW;

/* ---- handle table ---- */
typedef struct {
	int type;			/* 0 = free, OBJ_PEN, OBJ_BRUSH, OBJ_FONT */
	int style, width, hatch;
	unsigned int color;
	int height, weight, italic, underline, strike, escapement, charset;
	char face[96];
	void *gpfont;			/* the GDI+ font this entry was made from, if any */
} GdiObj;

#define MAX_OBJ 16384
#define HANDLE_BASE 0x5EED0000
#define STOCK_PEN 0
#define STOCK_BRUSH 1
#define STOCK_FONT 2
static GdiObj objs[MAX_OBJ];

static void *handle_of(int i) { return (void *)(intptr_t)(HANDLE_BASE + i); }

static int index_of(void *h)
{
	intptr_t v = (intptr_t)h - HANDLE_BASE;
	return (v >= 0 && v < MAX_OBJ && objs[v].type) ? (int)v : -1;
}

static void init_stock(void)
{
	if (objs[STOCK_PEN].type)
		return;
	objs[STOCK_PEN].type = OBJ_PEN;
	objs[STOCK_PEN].width = 1;
	objs[STOCK_BRUSH].type = OBJ_BRUSH;
	objs[STOCK_BRUSH].color = 0xFFFFFF;
	objs[STOCK_FONT].type = OBJ_FONT;
	objs[STOCK_FONT].height = -16;
	objs[STOCK_FONT].weight = 400;
}

static int new_obj(int type)
{
	static int next = STOCK_FONT + 1;
	init_stock();
	for (int k = 0; k < MAX_OBJ; k++, next = next + 1 < MAX_OBJ ? next + 1 : STOCK_FONT + 1) {
		if (!objs[next].type) {
			memset(&objs[next], 0, sizeof(GdiObj));
			objs[next].type = type;
			return next;
		}
	}
	return -1;
}

/* ---- DC state table ---- */
typedef struct {
	void *hdc;
	unsigned long used;
	int pen, brush, font;
	void *penh, *brushh, *fonth;	/* handles as the caller selected them */
	int rop, bkmode;
	unsigned int textcolor, textalign;
	double curx, cury;
	int mapmode, wox, woy, wex, wey, vox, voy, vex, vey;
	int inpath;
	cairo_t *rec;			/* records the path between BeginPath and EndPath */
	void *bitmap;			/* set for the DCs GetDC made */
} DcState;

#define MAX_DC 1024
static DcState dcs[MAX_DC];
static unsigned long dc_clock;
static cairo_surface_t *scratch_surface;
static cairo_t *scratch;		/* measures text */
static void *scratch_graphics, *scratch_bitmap;

static cairo_t *scratch_context(void)
{
	if (!scratch) {
		scratch_surface = cairo_image_surface_create(FORMAT_ARGB32, 1, 1);
		scratch = cairo_create(scratch_surface);
	}
	return scratch;
}

static void reset_dc(DcState *d, void *hdc)
{
	if (d->rec)
		cairo_destroy(d->rec);
	memset(d, 0, sizeof(DcState));
	init_stock();
	d->hdc = hdc;
	d->pen = STOCK_PEN;
	d->brush = STOCK_BRUSH;
	d->font = STOCK_FONT;
	d->penh = handle_of(STOCK_PEN);
	d->brushh = handle_of(STOCK_BRUSH);
	d->fonth = handle_of(STOCK_FONT);
	d->rop = R2_COPYPEN;
	d->bkmode = 2;
	d->mapmode = MM_TEXT;
	d->wex = d->wey = d->vex = d->vey = 1;
}

static DcState *dc(void *hdc)
{
	DcState *free_slot = NULL, *oldest = NULL;
	if (!hdc)
		return NULL;
	for (int i = 0; i < MAX_DC; i++) {
		if (dcs[i].hdc == hdc) {
			dcs[i].used = ++dc_clock;
			return &dcs[i];
		}
		if (!dcs[i].hdc && !free_slot)
			free_slot = &dcs[i];
		if (!dcs[i].bitmap && (!oldest || dcs[i].used < oldest->used))
			oldest = &dcs[i];
	}
	if (!free_slot)
		free_slot = oldest ? oldest : &dcs[0];
	reset_dc(free_slot, hdc);
	free_slot->used = ++dc_clock;
	return free_slot;
}

/* libgdiplus's GpGraphics starts with its backend (0 = cairo) and its cairo context. */
static cairo_t *cairo_of(void *hdc)
{
	if (!hdc || *(int *)hdc != 0)
		return NULL;
	return *(cairo_t **)((char *)hdc + sizeof(void *));
}

/* ---- mapping ---- */
static void map_scale(DcState *d, double *sx, double *sy)
{
	*sx = *sy = 1.0;
	if ((d->mapmode == MM_ANISOTROPIC || d->mapmode == MM_ISOTROPIC) && d->wex && d->wey) {
		*sx = (double)d->vex / d->wex;
		*sy = (double)d->vey / d->wey;
		if (d->mapmode == MM_ISOTROPIC) {
			double s = fmin(fabs(*sx), fabs(*sy));
			*sx = *sx < 0 ? -s : s;
			*sy = *sy < 0 ? -s : s;
		}
	}
}

static void apply_mapping(DcState *d, cairo_t *cr, double offset)
{
	double sx, sy;
	map_scale(d, &sx, &sy);
	cairo_identity_matrix(cr);
	cairo_translate(cr, d->vox + offset, d->voy + offset);
	cairo_scale(cr, sx, sy);
	cairo_translate(cr, -d->wox, -d->woy);
}

/*
 * Starts an operation on the DC: the path recorder while a path is open, else the graphics'
 * cairo context with its state saved, the mapping applied and the path cleared.
 */
static cairo_t *begin(DcState *d, double offset)
{
	cairo_t *cr;
	if (!d)
		return NULL;
	if (d->inpath)
		return d->rec;
	cr = cairo_of(d->hdc);
	if (!cr)
		return NULL;
	cairo_save(cr);
	cairo_new_path(cr);
	apply_mapping(d, cr, offset);
	cairo_set_antialias(cr, ANTIALIAS_NONE);
	return cr;
}

static void end(DcState *d, cairo_t *cr)
{
	if (!cr || cr == d->rec)
		return;
	cairo_new_path(cr);
	cairo_restore(cr);
}

static void set_rgb(cairo_t *cr, unsigned int c)
{
	cairo_set_source_rgb(cr, (c & 0xFF) / 255.0, ((c >> 8) & 0xFF) / 255.0, ((c >> 16) & 0xFF) / 255.0);
}

/*
 * What each raster mode (R2_BLACK = 1 ... R2_WHITE = 16) does with a black and with a white pen:
 * P paints the pen colour, I inverts, N leaves the pixel, 0 and 1 paint black and white.
 * Other colours paint under R2_COPYPEN and follow the black column otherwise.
 */
static int set_source(cairo_t *cr, int rop, unsigned int color)
{
	static const char black[] = "0IN10IN10IN1PIN1", white[] = "0000IIIINNNNP111";
	char e = 'P';
	color &= 0xFFFFFF;
	if (rop >= 1 && rop <= 16 && rop != R2_COPYPEN)
		e = (color == 0xFFFFFF ? white : black)[rop - 1];
	switch (e) {
	case 'N':
		return 0;
	case 'I':
		cairo_set_operator(cr, OP_DIFFERENCE);
		cairo_set_source_rgb(cr, 1, 1, 1);
		break;
	case '0':
		cairo_set_source_rgb(cr, 0, 0, 0);
		break;
	case '1':
		cairo_set_source_rgb(cr, 1, 1, 1);
		break;
	default:
		set_rgb(cr, color);
	}
	return 1;
}

static void stroke(DcState *d, cairo_t *cr)
{
	GdiObj *p = &objs[d->pen];
	int style = p->style & 0xF;
	if (cr == d->rec)
		return;
	if (style != PS_NULL && set_source(cr, d->rop, p->color)) {
		cairo_set_line_width(cr, p->width < 1 ? 1 : p->width);
		if (p->width <= 1 && style >= PS_DASH && style <= PS_DASHDOTDOT) {
			static const double dash[] = { 6, 2 }, dot[] = { 1, 1 };
			cairo_set_dash(cr, style == PS_DOT ? dot : dash, 2, 0);
		}
		cairo_stroke(cr);
	}
	cairo_new_path(cr);
}

static cairo_pattern_t *hatch_pattern(int hatch, unsigned int color)
{
	cairo_surface_t *s = cairo_image_surface_create(FORMAT_ARGB32, 8, 8);
	unsigned char *data = cairo_image_surface_get_data(s);
	int stride = cairo_image_surface_get_stride(s);
	uint32_t px = 0xFF000000u | ((color & 0xFF) << 16) | (color & 0xFF00) | ((color >> 16) & 0xFF);
	for (int y = 0; y < 8; y++) {
		for (int x = 0; x < 8; x++) {
			int on = 0;
			switch (hatch) {
			case 0: on = y == 7; break;			/* HS_HORIZONTAL */
			case 1: on = x == 7; break;			/* HS_VERTICAL */
			case 2: on = x == y; break;			/* HS_FDIAGONAL */
			case 3: on = x + y == 7; break;			/* HS_BDIAGONAL */
			case 4: on = x == 7 || y == 7; break;		/* HS_CROSS */
			case 5: on = x == y || x + y == 7; break;	/* HS_DIAGCROSS */
			}
			((uint32_t *)(data + y * stride))[x] = on ? px : 0;
		}
	}
	cairo_surface_mark_dirty(s);
	cairo_pattern_t *pat = cairo_pattern_create_for_surface(s);
	cairo_pattern_set_extend(pat, EXTEND_REPEAT);
	cairo_surface_destroy(s);
	return pat;
}

/* Fills the current path with the selected brush and keeps the path. */
static void fill(DcState *d, cairo_t *cr)
{
	GdiObj *b = &objs[d->brush];
	if (cr == d->rec || b->style == BS_NULL)
		return;
	cairo_save(cr);
	if (b->style == BS_HATCHED && b->hatch >= 0 && b->hatch <= 5) {
		cairo_pattern_t *pat = hatch_pattern(b->hatch, b->color);
		cairo_set_source(cr, pat);
		cairo_fill_preserve(cr);
		cairo_pattern_destroy(pat);
	} else if (set_source(cr, d->rop, b->color)) {
		cairo_fill_preserve(cr);
	}
	cairo_restore(cr);
}

/* ---- fonts and text ---- */
static GdiObj *font_of(DcState *d)
{
	return &objs[d && objs[d->font].type == OBJ_FONT ? d->font : STOCK_FONT];
}

/* Sets the font on cr and returns its em height in logical units. */
static double set_font(cairo_t *cr, GdiObj *f)
{
	const char *face = f->face[0] == '@' ? f->face + 1 : f->face;
	double em = f->height ? fabs((double)f->height) : 16.0;
	cairo_select_font_face(cr, face[0] ? face : "Sans", f->italic ? 1 : 0, f->weight >= 600 ? 1 : 0);
	if (f->height > 0) {
		cairo_font_extents_t fe;
		cairo_set_font_size(cr, 1.0);
		cairo_font_extents(cr, &fe);
		if (fe.ascent + fe.descent > 0)
			em = f->height / (fe.ascent + fe.descent);
	}
	cairo_set_font_size(cr, em);
	return em;
}

static int is_wide(unsigned int c)
{
	return (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
		|| (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
		|| (c >= 0xFFE0 && c <= 0xFFE6) || c >= 0x20000;
}

static int utf8_encode(unsigned int c, char *out)
{
	int n;
	if (c < 0x80) { out[0] = (char)c; n = 1; }
	else if (c < 0x800) { out[0] = (char)(0xC0 | (c >> 6)); out[1] = (char)(0x80 | (c & 0x3F)); n = 2; }
	else if (c < 0x10000) { out[0] = (char)(0xE0 | (c >> 12)); out[1] = (char)(0x80 | ((c >> 6) & 0x3F)); out[2] = (char)(0x80 | (c & 0x3F)); n = 3; }
	else { out[0] = (char)(0xF0 | (c >> 18)); out[1] = (char)(0x80 | ((c >> 12) & 0x3F)); out[2] = (char)(0x80 | ((c >> 6) & 0x3F)); out[3] = (char)(0x80 | (c & 0x3F)); n = 4; }
	out[n] = 0;
	return n;
}

/* Reads one character; *len gets its byte count and *units the UTF-16 units it stood for. */
static unsigned int utf8_next(const unsigned char *s, int *len, int *units)
{
	unsigned int c = s[0];
	*len = 1;
	*units = 1;
	if (c >= 0xF0 && s[1] && s[2] && s[3]) {
		c = ((c & 0x07) << 18) | ((s[1] & 0x3F) << 12) | ((s[2] & 0x3F) << 6) | (s[3] & 0x3F);
		*len = 4;
		*units = 2;
	} else if (c >= 0xE0 && s[1] && s[2]) {
		c = ((c & 0x0F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F);
		*len = 3;
	} else if (c >= 0xC0 && s[1]) {
		c = ((c & 0x1F) << 6) | (s[1] & 0x3F);
		*len = 2;
	}
	return c;
}

/* Advance of one character in logical units: full-width characters take the em height. */
static int char_width(cairo_t *cr, double em, unsigned int c)
{
	char buf[5];
	cairo_text_extents_t te;
	if (is_wide(c))
		return (int)(em + 0.5);
	utf8_encode(c, buf);
	cairo_text_extents(cr, buf, &te);
	return (int)(te.x_advance + 0.5);
}

static int text_width(cairo_t *cr, double em, const char *s, int n)
{
	int w = 0, len, units;
	const unsigned char *p = (const unsigned char *)s;
	while (*p && n != 0) {
		unsigned int c = utf8_next(p, &len, &units);
		w += char_width(cr, em, c);
		p += len;
		n = n < 0 ? n : (n > units ? n - units : 0);
	}
	return w;
}

/* Draws, or adds to the open path, n characters of s with their baseline starting at (x, y). */
static void draw_text(DcState *d, cairo_t *cr, double x, double y, const char *s, int n)
{
	GdiObj *f = font_of(d);
	double em = set_font(cr, f);
	int len, units;
	const unsigned char *p = (const unsigned char *)s;
	double x0 = x;
	char buf[5];
	while (*p && n != 0) {
		unsigned int c = utf8_next(p, &len, &units);
		utf8_encode(c, buf);
		cairo_move_to(cr, x, y);
		if (cr == d->rec)
			cairo_text_path(cr, buf);
		else
			cairo_show_text(cr, buf);
		x += char_width(cr, em, c);
		p += len;
		n = n < 0 ? n : (n > units ? n - units : 0);
	}
	if (cr != d->rec && (f->underline || f->strike)) {
		double t = em / 14 < 1 ? 1 : em / 14;
		if (f->underline)
			cairo_rectangle(cr, x0, y + t, x - x0, t);
		if (f->strike)
			cairo_rectangle(cr, x0, y - em / 3, x - x0, t);
		cairo_fill(cr);
	}
}

static int text_out(void *hdc, int x, int y, const char *s, int n, int align)
{
	DcState *d = dc(hdc);
	cairo_t *cr = begin(d, 0);
	cairo_font_extents_t fe;
	double em, bx = x, by = y;
	int w;
	if (!cr || !s)
		return 0;
	if (cr != d->rec)
		cairo_save(cr);
	em = set_font(cr, font_of(d));
	cairo_font_extents(cr, &fe);
	w = text_width(cr, em, s, n);
	if ((align & TA_CENTER) == TA_CENTER)
		bx -= w / 2.0;
	else if (align & TA_RIGHT)
		bx -= w;
	if ((align & TA_BASELINE) == TA_BASELINE)
		;
	else if (align & TA_BOTTOM)
		by -= fe.descent;
	else
		by += fe.ascent;
	if (font_of(d)->escapement) {
		cairo_translate(cr, x, y);
		cairo_rotate(cr, -font_of(d)->escapement * M_PI / 1800.0);
		cairo_translate(cr, -x, -y);
	}
	if (cr != d->rec) {
		cairo_set_antialias(cr, 0);
		set_rgb(cr, d->textcolor);
	}
	draw_text(d, cr, bx, by, s, n);
	if (cr != d->rec) {
		cairo_restore(cr);
		end(d, cr);
	} else {
		cairo_identity_matrix(cr);
	}
	return 1;
}

/* ---- gdi32: objects ---- */
void *CreatePen(int style, int width, unsigned int color)
{
	int i = new_obj(OBJ_PEN);
	if (i < 0)
		return NULL;
	objs[i].style = style;
	objs[i].width = width;
	objs[i].color = color;
	return handle_of(i);
}

void *ExtCreatePen(int style, int width, const LOGBRUSH *lb, int count, const int *styles)
{
	return lb && lb->lbStyle != BS_NULL ? CreatePen(style, width, (unsigned int)lb->lbColor) : CreatePen(PS_NULL, width, 0);
}

void *CreateBrushIndirect(const LOGBRUSH *lb)
{
	int i = lb ? new_obj(OBJ_BRUSH) : -1;
	if (i < 0)
		return NULL;
	objs[i].style = lb->lbStyle;
	objs[i].color = (unsigned int)lb->lbColor;
	objs[i].hatch = lb->lbHatch;
	return handle_of(i);
}

static void *font_from(const LOGFONTA *lf, const char *face)
{
	int i = new_obj(OBJ_FONT);
	if (i < 0)
		return NULL;
	objs[i].height = lf->lfHeight;
	objs[i].weight = lf->lfWeight;
	objs[i].italic = lf->lfItalic;
	objs[i].underline = lf->lfUnderline;
	objs[i].strike = lf->lfStrikeOut;
	objs[i].escapement = lf->lfEscapement;
	objs[i].charset = lf->lfCharSet;
	strncpy(objs[i].face, face ? face : "", sizeof(objs[i].face) - 1);
	return handle_of(i);
}

void *CreateFontIndirect(const LOGFONTA *lf)
{
	char face[33];
	if (!lf)
		return NULL;
	memcpy(face, lf->lfFaceName, 32);
	face[32] = 0;
	return font_from(lf, face);
}

void *CreateFont(int height, int width, int escapement, int orientation, int weight, unsigned int italic,
	unsigned int underline, unsigned int strike, unsigned int charset, unsigned int outprec,
	unsigned int clipprec, unsigned int quality, unsigned int pitch, const char *face)
{
	LOGFONTA lf;
	memset(&lf, 0, sizeof(lf));
	lf.lfHeight = height;
	lf.lfEscapement = escapement;
	lf.lfWeight = weight;
	lf.lfItalic = (unsigned char)italic;
	lf.lfUnderline = (unsigned char)underline;
	lf.lfStrikeOut = (unsigned char)strike;
	lf.lfCharSet = (unsigned char)charset;
	return font_from(&lf, face);
}

/* A GDI+ font from Font.ToHfont(): kept as a font entry made from its LOGFONT. */
static int font_for_gpfont(void *gpfont)
{
	LOGFONTA lf;
	char face[33];
	int i;
	for (i = STOCK_FONT + 1; i < MAX_OBJ; i++)
		if (objs[i].type == OBJ_FONT && objs[i].gpfont == gpfont)
			return i;
	if (!scratch_graphics) {
		if (GdipCreateBitmapFromScan0(1, 1, 0, 0x26200A, NULL, &scratch_bitmap) != 0)
			return -1;
		GdipGetImageGraphicsContext(scratch_bitmap, &scratch_graphics);
	}
	memset(&lf, 0, sizeof(lf));
	if (GdipGetLogFontA(gpfont, scratch_graphics, &lf) != 0)
		return -1;
	memcpy(face, lf.lfFaceName, 32);
	face[32] = 0;
	i = index_of(font_from(&lf, face));
	if (i >= 0)
		objs[i].gpfont = gpfont;
	return i;
}

void *SelectObject(void *hdc, void *h)
{
	DcState *d = dc(hdc);
	void *old;
	int i = index_of(h);
	if (!d || !h)
		return NULL;
	if (i < 0 && ((intptr_t)h < HANDLE_BASE || (intptr_t)h >= HANDLE_BASE + MAX_OBJ))
		i = font_for_gpfont(h);
	if (i < 0)
		return NULL;
	switch (objs[i].type) {
	case OBJ_PEN:
		old = d->penh; d->pen = i; d->penh = h;
		break;
	case OBJ_BRUSH:
		old = d->brushh; d->brush = i; d->brushh = h;
		break;
	default:
		old = d->fonth; d->font = i; d->fonth = h;
	}
	return old;
}

int DeleteObject(void *h)
{
	int i = index_of(h);
	if (!h)
		return 0;
	if (i < 0) {
		for (i = STOCK_FONT + 1; i < MAX_OBJ; i++)
			if (objs[i].type == OBJ_FONT && objs[i].gpfont == h)
				break;
	}
	if (i <= STOCK_FONT || i >= MAX_OBJ)
		return i >= 0 && i <= STOCK_FONT;
	memset(&objs[i], 0, sizeof(GdiObj));
	return 1;
}

/* ---- gdi32: DC attributes ---- */
int SetROP2(void *hdc, int mode)
{
	DcState *d = dc(hdc);
	int old;
	if (!d)
		return 0;
	old = d->rop;
	d->rop = mode;
	return old;
}

int SetBkMode(void *hdc, int mode)
{
	DcState *d = dc(hdc);
	int old;
	if (!d)
		return 0;
	old = d->bkmode;
	d->bkmode = mode;
	return old;
}

unsigned int SetTextColor(void *hdc, unsigned int color)
{
	DcState *d = dc(hdc);
	unsigned int old;
	if (!d)
		return 0xFFFFFFFF;
	old = d->textcolor;
	d->textcolor = color;
	return old;
}

unsigned int SetTextAlign(void *hdc, unsigned int align)
{
	DcState *d = dc(hdc);
	unsigned int old;
	if (!d)
		return 0xFFFFFFFF;
	old = d->textalign;
	d->textalign = align;
	return old;
}

int GetDeviceCaps(void *hdc, int index)
{
	switch (index) {
	case 88: case 90: return 96;	/* LOGPIXELSX, LOGPIXELSY */
	case 12: return 32;		/* BITSPIXEL */
	case 14: return 1;		/* PLANES */
	}
	return 0;
}

int SetMapMode(void *hdc, int mode)
{
	DcState *d = dc(hdc);
	int old;
	if (!d)
		return 0;
	old = d->mapmode;
	d->mapmode = mode;
	return old;
}

int SetWindowOrgEx(void *hdc, int x, int y, POINT *old)
{
	DcState *d = dc(hdc);
	if (!d)
		return 0;
	if (old) { old->x = d->wox; old->y = d->woy; }
	d->wox = x;
	d->woy = y;
	return 1;
}

int GetWindowOrgEx(void *hdc, POINT *pt)
{
	DcState *d = dc(hdc);
	if (!d || !pt)
		return 0;
	pt->x = d->wox;
	pt->y = d->woy;
	return 1;
}

int SetWindowExtEx(void *hdc, int cx, int cy, SIZE *old)
{
	DcState *d = dc(hdc);
	if (!d || !cx || !cy)
		return 0;
	if (old) { old->cx = d->wex; old->cy = d->wey; }
	if (d->mapmode == MM_ISOTROPIC || d->mapmode == MM_ANISOTROPIC) {
		d->wex = cx;
		d->wey = cy;
	}
	return 1;
}

int SetViewportExtEx(void *hdc, int cx, int cy, SIZE *old)
{
	DcState *d = dc(hdc);
	if (!d || !cx || !cy)
		return 0;
	if (old) { old->cx = d->vex; old->cy = d->vey; }
	if (d->mapmode == MM_ISOTROPIC || d->mapmode == MM_ANISOTROPIC) {
		d->vex = cx;
		d->vey = cy;
	}
	return 1;
}

static int map_points(void *hdc, POINT *pts, int n, int to_device)
{
	DcState *d = dc(hdc);
	double sx, sy;
	if (!d || !pts)
		return 0;
	map_scale(d, &sx, &sy);
	for (int i = 0; i < n; i++) {
		if (to_device) {
			pts[i].x = (int)lround((pts[i].x - d->wox) * sx + d->vox);
			pts[i].y = (int)lround((pts[i].y - d->woy) * sy + d->voy);
		} else {
			pts[i].x = (int)lround((pts[i].x - d->vox) / sx + d->wox);
			pts[i].y = (int)lround((pts[i].y - d->voy) / sy + d->woy);
		}
	}
	return 1;
}

int DPtoLP(void *hdc, POINT *pts, int n) { return map_points(hdc, pts, n, 0); }
int LPtoDP(void *hdc, POINT *pts, int n) { return map_points(hdc, pts, n, 1); }

/* ---- gdi32: drawing ---- */
int MoveToEx(void *hdc, int x, int y, int old)
{
	DcState *d = dc(hdc);
	if (!d)
		return 0;
	d->curx = x;
	d->cury = y;
	if (d->inpath)
		cairo_move_to(d->rec, x, y);
	return 1;
}

int LineTo(void *hdc, int x, int y)
{
	DcState *d = dc(hdc);
	cairo_t *cr = begin(d, 0.5);
	if (!cr)
		return 0;
	if (cr != d->rec)
		cairo_move_to(cr, d->curx, d->cury);
	cairo_line_to(cr, x, y);
	stroke(d, cr);
	end(d, cr);
	d->curx = x;
	d->cury = y;
	return 1;
}

int PolyBezierTo(void *hdc, const POINT *pts, int n)
{
	DcState *d = dc(hdc);
	cairo_t *cr = begin(d, 0.5);
	if (!cr || !pts)
		return 0;
	if (cr != d->rec)
		cairo_move_to(cr, d->curx, d->cury);
	for (int i = 0; i + 2 < n; i += 3) {
		cairo_curve_to(cr, pts[i].x, pts[i].y, pts[i + 1].x, pts[i + 1].y, pts[i + 2].x, pts[i + 2].y);
		d->curx = pts[i + 2].x;
		d->cury = pts[i + 2].y;
	}
	stroke(d, cr);
	end(d, cr);
	return 1;
}

int Rectangle(void *hdc, int l, int t, int r, int b)
{
	DcState *d = dc(hdc);
	cairo_t *cr = begin(d, 0);
	if (!cr)
		return 0;
	cairo_rectangle(cr, l, t, r - l, b - t);
	fill(d, cr);
	if (cr != d->rec) {
		cairo_new_path(cr);
		cairo_rectangle(cr, l + 0.5, t + 0.5, r - l - 1, b - t - 1);
		stroke(d, cr);
	}
	end(d, cr);
	return 1;
}

int Ellipse(void *hdc, int l, int t, int r, int b)
{
	DcState *d = dc(hdc);
	cairo_t *cr = begin(d, 0);
	if (!cr)
		return 0;
	if (r - l > 1 && b - t > 1) {
		cairo_save(cr);
		cairo_translate(cr, (l + r) / 2.0, (t + b) / 2.0);
		cairo_scale(cr, (r - l - 1) / 2.0, (b - t - 1) / 2.0);
		cairo_new_path(cr);
		cairo_arc(cr, 0, 0, 1, 0, 2 * M_PI);
		cairo_close_path(cr);
		cairo_restore(cr);
		fill(d, cr);
		stroke(d, cr);
	}
	end(d, cr);
	return 1;
}

int TextOut(void *hdc, int x, int y, const char *s, int n)
{
	DcState *d = dc(hdc);
	return d ? text_out(hdc, x, y, s, n, (int)d->textalign) : 0;
}

/* ---- gdi32: paths ---- */
int BeginPath(void *hdc)
{
	DcState *d = dc(hdc);
	if (!d)
		return 0;
	if (!d->rec) {
		cairo_surface_t *s = cairo_image_surface_create(FORMAT_ARGB32, 1, 1);
		d->rec = cairo_create(s);
		cairo_surface_destroy(s);
	}
	cairo_new_path(d->rec);
	d->inpath = 1;
	return 1;
}

int EndPath(void *hdc)
{
	DcState *d = dc(hdc);
	if (!d || !d->inpath)
		return 0;
	d->inpath = 0;
	return 1;
}

int CloseFigure(void *hdc)
{
	DcState *d = dc(hdc);
	if (!d || !d->inpath)
		return 0;
	cairo_close_path(d->rec);
	return 1;
}

int FlattenPath(void *hdc)
{
	DcState *d = dc(hdc);
	cairo_path_t *p;
	if (!d || !d->rec || d->inpath)
		return 0;
	p = cairo_copy_path_flat(d->rec);
	cairo_new_path(d->rec);
	cairo_append_path(d->rec, p);
	cairo_path_destroy(p);
	return 1;
}

int WidenPath(void *hdc) { return 0; }

int SelectClipPath(void *hdc, int mode)
{
	DcState *d = dc(hdc);
	if (d && d->rec)
		cairo_new_path(d->rec);
	return 0;
}

/* Replays the recorded path on the DC, fills and/or strokes it, and discards it. */
static int paint_path(void *hdc, int do_fill, int do_stroke)
{
	DcState *d = dc(hdc);
	cairo_path_t *p;
	cairo_t *cr;
	if (!d || !d->rec || d->inpath)
		return 0;
	p = cairo_copy_path(d->rec);
	cairo_new_path(d->rec);
	cr = begin(d, 0);
	if (cr) {
		cairo_append_path(cr, p);
		if (do_fill)
			fill(d, cr);
		if (do_stroke)
			stroke(d, cr);
		end(d, cr);
	}
	cairo_path_destroy(p);
	return cr != NULL;
}

int StrokePath(void *hdc) { return paint_path(hdc, 0, 1); }
int FillPath(void *hdc) { return paint_path(hdc, 1, 0); }
int StrokeAndFillPath(void *hdc) { return paint_path(hdc, 1, 1); }

/* Points and types of the closed path; with no buffers, only the count. */
int GetPath(void *hdc, POINT *pts, unsigned char *types, int size)
{
	DcState *d = dc(hdc);
	cairo_path_t *p;
	int n = 0, last = 0, out = pts && types;
	if (!d || !d->rec || d->inpath)
		return -1;
	p = cairo_copy_path(d->rec);
	for (int i = 0; i < p->num_data; i += p->data[i].header.length) {
		cairo_path_data_t *e = &p->data[i];
		int t = e->header.type;
		int k = t == PATH_CURVE_TO ? 3 : t == PATH_CLOSE_PATH ? 0 : 1;
		if (t == PATH_MOVE_TO && last == PT_MOVETO)
			n--;	/* a move right after a move (cairo adds one after each close) replaces it */
		for (int j = 0; j < k; j++, n++) {
			last = t == PATH_MOVE_TO ? PT_MOVETO : t == PATH_LINE_TO ? PT_LINETO : PT_BEZIERTO;
			if (out && n < size) {
				pts[n].x = (int)lround(e[1 + j].point.x);
				pts[n].y = (int)lround(e[1 + j].point.y);
				types[n] = (unsigned char)last;
			}
		}
		if (t == PATH_CLOSE_PATH && n > 0) {
			last = PT_CLOSEFIGURE;
			if (out && n <= size)
				types[n - 1] |= PT_CLOSEFIGURE;
		}
	}
	cairo_path_destroy(p);
	if (last == PT_MOVETO)
		n--;	/* the move cairo leaves after the last close */
	return out && n > size ? -1 : n;
}

/* ---- gdi32: text metrics ---- */
int GetTextMetrics(void *hdc, TEXTMETRICW *tm)
{
	DcState *d = dc(hdc);
	cairo_t *cr = scratch_context();
	GdiObj *f = font_of(d);
	cairo_font_extents_t fe;
	double em;
	if (!tm)
		return 0;
	memset(tm, 0, sizeof(*tm));
	em = set_font(cr, f);
	cairo_font_extents(cr, &fe);
	tm->tmAscent = (int)ceil(fe.ascent);
	tm->tmDescent = (int)ceil(fe.descent);
	tm->tmHeight = tm->tmAscent + tm->tmDescent;
	tm->tmInternalLeading = tm->tmHeight - (int)(em + 0.5) > 0 ? tm->tmHeight - (int)(em + 0.5) : 0;
	tm->tmAveCharWidth = char_width(cr, em, 'x');
	tm->tmMaxCharWidth = (int)(em + 0.5) > (int)ceil(fe.max_x_advance) ? (int)(em + 0.5) : (int)ceil(fe.max_x_advance);
	tm->tmWeight = f->weight ? f->weight : 400;
	tm->tmDigitizedAspectX = tm->tmDigitizedAspectY = 96;
	tm->tmFirstChar = 0x20;
	tm->tmLastChar = 0xFFFC;
	tm->tmDefaultChar = 0x1F;
	tm->tmBreakChar = 0x20;
	tm->tmItalic = (unsigned char)f->italic;
	tm->tmUnderlined = (unsigned char)f->underline;
	tm->tmStruckOut = (unsigned char)f->strike;
	tm->tmPitchAndFamily = 0x06;	/* TMPF_VECTOR | TMPF_TRUETYPE */
	tm->tmCharSet = (unsigned char)f->charset;
	return 1;
}

/* A, B and C widths of the first character (the callers pass one character and one ABC). */
int GetCharABCWidthsW(void *hdc, unsigned int first, unsigned int last, ABC *abc)
{
	cairo_t *cr = scratch_context();
	double em;
	if (!abc || last < first)
		return 0;
	em = set_font(cr, font_of(dc(hdc)));
	abc->abcA = 0;
	abc->abcB = (unsigned int)char_width(cr, em, first);
	abc->abcC = 0;
	return 1;
}

/* ---- user32 ---- */
void *GetDC(void *hwnd)
{
	void *bitmap = NULL, *graphics = NULL;
	int st = GdipCreateBitmapFromScan0(1, 1, 0, 0x26200A, NULL, &bitmap);
	if (st == 18) {		/* GdiplusNotInitialized */
		unsigned long token;
		struct { unsigned int version; void *callback; int a, b; } input = { 1, NULL, 0, 0 };
		GdiplusStartup(&token, &input, NULL);
		st = GdipCreateBitmapFromScan0(1, 1, 0, 0x26200A, NULL, &bitmap);
	}
	if (st != 0)
		return NULL;
	if (GdipGetImageGraphicsContext(bitmap, &graphics) != 0) {
		GdipDisposeImage(bitmap);
		return NULL;
	}
	dc(graphics)->bitmap = bitmap;
	return graphics;
}

int ReleaseDC(void *hwnd, void *hdc)
{
	for (int i = 0; i < MAX_DC; i++) {
		if (hdc && dcs[i].hdc == hdc && dcs[i].bitmap) {
			void *bitmap = dcs[i].bitmap;
			if (dcs[i].rec)
				cairo_destroy(dcs[i].rec);
			memset(&dcs[i], 0, sizeof(DcState));
			GdipDeleteGraphics(hdc);
			GdipDisposeImage(bitmap);
			return 1;
		}
	}
	return 0;
}

int DrawText(void *hdc, const char *s, int n, RECT *rc, unsigned int format)
{
	DcState *d = dc(hdc);
	cairo_t *cr = scratch_context();
	cairo_font_extents_t fe;
	double em;
	int w, h, x, y;
	if (!d || !s || !rc)
		return 0;
	em = set_font(cr, font_of(d));
	cairo_font_extents(cr, &fe);
	w = text_width(cr, em, s, n);
	h = (int)ceil(fe.ascent) + (int)ceil(fe.descent);
	if (format & DT_CALCRECT) {
		rc->right = rc->left + w;
		rc->bottom = rc->top + h;
		return h;
	}
	x = format & DT_CENTER ? (rc->left + rc->right - w) / 2 : format & DT_RIGHT ? rc->right - w : rc->left;
	y = format & DT_VCENTER ? (rc->top + rc->bottom - h) / 2 : format & DT_BOTTOM ? rc->bottom - h : rc->top;
	text_out(hdc, x, y, s, n, 0);
	return h;
}

short GetKeyState(int key) { return 0; }
int SendMessage(void *hwnd, int msg, int wparam, void *lparam) { return 0; }
int CreateCaret(void *hwnd, void *bitmap, int w, int h) { return 0; }
int DestroyCaret(void) { return 0; }
int GetCaretPos(POINT *pt) { return 0; }
int HideCaret(void *hwnd) { return 0; }
int SetCaretPos(int x, int y) { return 0; }
int ShowCaret(void *hwnd) { return 0; }

/* ---- kernel32 ---- */
int MulDiv(int number, int numerator, int denominator)
{
	int64_t p = (int64_t)number * numerator, r;
	if (denominator == 0)
		return -1;
	/* rounds half away from zero */
	r = ((p < 0) != (denominator < 0) ? p - denominator / 2 : p + denominator / 2) / denominator;
	return r > INT32_MAX || r < INT32_MIN ? -1 : (int)r;
}

/* ---- imm32: no input method here ---- */
unsigned int ImmAssociateContext(void *hwnd, unsigned int himc) { return 0; }
unsigned int ImmCreateContext(void) { return 0; }
unsigned int ImmGetContext(void *hwnd) { return 0; }
void *ImmGetDefaultIMEWnd(void *hwnd) { return NULL; }
int ImmSetOpenStatus(unsigned int himc, int open) { return 0; }
int ImmSetCompositionWindow(unsigned int himc, void *form) { return 0; }
int ImmSetCompositionFont(unsigned int himc, void *lf) { return 0; }
int ImmGetCompositionFont(unsigned int himc, void **lf) { return 0; }
int ImmSetCandidateWindow(unsigned int himc, void *form) { return 0; }
int ImmGetCompositionWindow(unsigned int himc, void *form) { return 0; }
int ImmSetStatusWindowPos(unsigned int himc, POINT *pt) { return 0; }
int ImmReleaseContext(void *hwnd, unsigned int himc) { return 0; }

/*
 * Managed mirrors of FreeType's C structures and enums, read and written through pointers when
 * calling the native library. Field order and sizes must match the native layout, since sequential
 * marshalling copies fields in declaration order; nested structs such as FT_GlyphRec inside
 * FT_BitmapGlyphRec are laid out inline. IntPtr fields hold native addresses, callbacks or
 * buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace Tao.FreeType
{
    public struct FT_BBox
    {
        public long xMin;
        public long yMin;
        public long xMax;
        public long yMax;
    }

    /// <summary>
    /// width counts pixels while pitch counts bytes per line; in FreeType a negative pitch means
    /// rows run bottom-up, so step by pitch rather than width when walking buffer.
    /// </summary>
    public struct FT_Bitmap
    {
        public int rows;
        public int width;
        public int pitch;
        public IntPtr buffer;
        public short num_grays;
        public sbyte pixel_mode;
        public sbyte palette_mode;
        public IntPtr palette;
    }

    /// <summary>
    /// root comes first, so a pointer to this struct can also be read as FT_GlyphRec; left and top
    /// place the bitmap relative to the pen position.
    /// </summary>
    public struct FT_BitmapGlyphRec
    {
        public FT_GlyphRec root;
        public int left;
        public int top;
        public FT_Bitmap bitmap;
    }

    public struct FT_Bitmap_Size
    {
        public short height;
        public short width;
        public long size;
        public long x_ppem;
        public long y_ppem;
    }

    public struct FT_CharMapRec
    {
        public IntPtr face;
        public FT_Encoding encoding;
        public ushort platform_id;
        public ushort encoding_id;
    }

    public struct FT_Data
    {
        public IntPtr pointer;
        public int length;
    }

    public struct FT_Generic
    {
        public IntPtr data;
        public IntPtr finalizer;
    }

    public struct FT_GlyphRec
    {
        public IntPtr lib;
        public IntPtr clazz;
        public FT_Glyph_Format format;
        public FT_Vector advance;
    }

    /// <summary>
    /// Nonzero formats are fixed tag values that must equal the native constants exactly; they are
    /// compared, not used as indexes.
    /// </summary>
    public enum FT_Glyph_Format
    {
        FT_GLYPH_FORMAT_NONE = 0,
        FT_GLYPH_FORMAT_COMPOSITE = 1668246896,
        FT_GLYPH_FORMAT_BITMAP = 1651078259,
        FT_GLYPH_FORMAT_OUTLINE = 1869968492,
        FT_GLYPH_FORMAT_PLOTTER = 1886154612,
    }

    public enum FT_Kerning_Mode
    {
        FT_KERNING_DEFAULT = 0,
        FT_KERNING_UNFITTED = 1,
        FT_KERNING_UNSCALED = 2,
    }

    public struct FT_ListNodeRec
    {
        public IntPtr prev;
        public IntPtr next;
        public IntPtr data;
    }

    public struct FT_ListRec
    {
        public IntPtr head;
        public IntPtr tail;
    }

    /// <summary>
    /// Entries are 16.16 fixed point in FreeType, so 65536 means 1.0; identity is xx = yy = 65536
    /// with xy = yx = 0.
    /// </summary>
    public struct FT_Matrix
    {
        public long xx;
        public long xy;
        public long yx;
        public long yy;
    }

    public struct FT_Open_Args
    {
        public uint flags;
        public IntPtr memory_base;
        public long memory_size;
        public IntPtr pathname;
        public IntPtr stream;
        public IntPtr driver;
        public int num_params;
        public IntPtr _params;
    }

    /// <summary>
    /// points holds n_points vectors and tags one byte per point; contours holds n_contours
    /// indices, each the last point of a contour.
    /// </summary>
    public struct FT_Outline
    {
        public short n_contours;
        public short n_points;
        public IntPtr points;
        public IntPtr tags;
        public IntPtr contours;
        public int flags;
    }

    public struct FT_Outline_Funcs
    {
        public IntPtr move_to;
        public IntPtr line_to;
        public IntPtr conic_to;
        public IntPtr cubic_to;
        public int shift;
        public long delta;
    }

    public struct FT_Parameter
    {
        public ulong tag;
        public IntPtr data;
    }

    public enum FT_Pixel_Mode
    {
        FT_PIXEL_MODE_NONE = 0,
        FT_PIXEL_MODE_MONO = 1,
        FT_PIXEL_MODE_GRAY = 2,
        FT_PIXEL_MODE_GRAY2 = 3,
        FT_PIXEL_MODE_GRAY4 = 4,
        FT_PIXEL_MODE_LCD = 5,
        FT_PIXEL_MODE_LCD_V = 6,
        /// <summary>
        /// FT_PIXEL_MODE_MAX is a count sentinel, not a real mode.
        /// </summary>
        FT_PIXEL_MODE_MAX = 7,
    }

    public struct FT_Raster_Funcs
    {
        public FT_Glyph_Format glyph_format;
        public IntPtr raster_new;
        public IntPtr raster_reset;
        public IntPtr raster_set_mode;
        public IntPtr raster_render;
        public IntPtr raster_done;
    }

    public struct FT_Raster_Params
    {
        public IntPtr target;
        public IntPtr source;
        public int flags;
        public IntPtr gray_spans;
        public IntPtr black_spans;
        public IntPtr bit_test;
        public IntPtr bit_set;
        public IntPtr user;
        public FT_BBox clip_box;
    }

    public enum FT_Render_Mode
    {
        FT_RENDER_MODE_NORMAL = 0,
        FT_RENDER_MODE_LIGHT = 1,
        FT_RENDER_MODE_MONO = 2,
        FT_RENDER_MODE_LCD = 3,
        FT_RENDER_MODE_LCD_V = 4,
        FT_RENDER_MODE_MAX = 5,
    }

    public struct FT_SizeRec
    {
        public IntPtr face;
        public FT_Generic generic;
        public FT_Size_Metrics metrics;
        public IntPtr _internal;
    }

    /// <summary>
    /// One horizontal run of len pixels starting at x, with coverage 0 to 255 as the opacity for
    /// the whole run.
    /// </summary>
    public struct FT_Span
    {
        public short x;
        public ushort len;
        public byte coverage;
    }

    /// <summary>
    /// Explicit layout puts _value and pointer at offset 0, so the struct acts like a C union:
    /// write one and read the other as the same bytes, and its size is that of IntPtr.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct FT_StreamDesc
    {
        [FieldOffset(0)]
        public long _value;
        [FieldOffset(0)]
        public IntPtr pointer;
    }

    public struct FT_StreamRec
    {
        public IntPtr _base;
        public ulong size;
        public ulong pos;
        public FT_StreamDesc descriptor;
        public FT_StreamDesc pathname;
        public IntPtr read;
        public IntPtr close;
        public IntPtr memory;
        public IntPtr cursor;
        public IntPtr limit;
    }

    public enum FT_Stroker_LineCap
    {
        FT_STROKER_LINECAP_BUTT = 0,
        FT_STROKER_LINECAP_ROUND = 1,
        FT_STROKER_LINECAP_SQUARE = 2,
    }

    public enum FT_Stroker_LineJoin
    {
        FT_STROKER_LINEJOIN_ROUND = 0,
        FT_STROKER_LINEJOIN_BEVEL = 1,
        FT_STROKER_LINEJOIN_MITER_VARIABLE = 2,
        /// <summary>
        /// MITER_VARIABLE and MITER share 2, so MITER is an alias; ToString on 2 may give either
        /// name.
        /// </summary>
        FT_STROKER_LINEJOIN_MITER = 2,
        FT_STROKER_LINEJOIN_MITER_FIXED = 3,
    }

    public struct FT_UnitVector
    {
        public short x;
        public short y;
    }

    public struct FT_Vector
    {
        public long x;
        public long y;
    }

    public struct MemoryRec_
    {
        public IntPtr user;
        public IntPtr alloc;
        public IntPtr free;
        public IntPtr realloc;
    }
}

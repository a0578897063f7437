/*
 * Stand-in for the missing part of the FreeType binding (Tao.FreeType): the FT class with the
 * native functions the FT_* text files call, its error strings, and the structs FT_FaceRec,
 * FT_Size_Metrics and FT_Encoding that FreeTypeStructs.cs lacks. The functions call Debian's
 * libfreetype6 (libfreetype.so.6). Layouts are those of 64-bit Linux: FT_Long, FT_ULong, FT_Pos
 * and FT_Fixed are 64-bit (long), FT_Int and FT_UInt 32-bit, FT_Bool one byte.
 */
using System;
using System.Runtime.InteropServices;

namespace Tao.FreeType
{
    public static class FT
    {
        private const string FT_NATIVE_LIBRARY = "libfreetype.so.6";

        /// <summary>
        /// Message for each FT_Error code (as listed in FreeType's fterrdef.h), indexed by the code.
        /// </summary>
        public static readonly string[] ErrorStrings = MakeErrorStrings();

        private static string[] MakeErrorStrings()
        {
            string[] s = new string[256];
            for (int i = 0; i < s.Length; i++)
                s[i] = "unknown error";
            s[0x00] = "no error";
            s[0x01] = "cannot open resource";
            s[0x02] = "unknown file format";
            s[0x03] = "broken file";
            s[0x04] = "invalid FreeType version";
            s[0x05] = "module version is too low";
            s[0x06] = "invalid argument";
            s[0x07] = "unimplemented feature";
            s[0x08] = "broken table";
            s[0x09] = "broken offset within table";
            s[0x0A] = "array allocation size too large";
            s[0x0B] = "missing module";
            s[0x0C] = "missing property";
            s[0x10] = "invalid glyph index";
            s[0x11] = "invalid character code";
            s[0x12] = "unsupported glyph image format";
            s[0x13] = "cannot render this glyph format";
            s[0x14] = "invalid outline";
            s[0x15] = "invalid composite glyph";
            s[0x16] = "too many hints";
            s[0x17] = "invalid pixel size";
            s[0x18] = "invalid SVG document";
            s[0x20] = "invalid object handle";
            s[0x21] = "invalid library handle";
            s[0x22] = "invalid module handle";
            s[0x23] = "invalid face handle";
            s[0x24] = "invalid size handle";
            s[0x25] = "invalid glyph slot handle";
            s[0x26] = "invalid charmap handle";
            s[0x27] = "invalid cache manager handle";
            s[0x28] = "invalid stream handle";
            s[0x30] = "too many modules";
            s[0x31] = "too many extensions";
            s[0x40] = "out of memory";
            s[0x41] = "unlisted object";
            s[0x51] = "cannot open stream";
            s[0x52] = "invalid stream seek";
            s[0x53] = "invalid stream skip";
            s[0x54] = "invalid stream read";
            s[0x55] = "invalid stream operation";
            s[0x56] = "invalid frame operation";
            s[0x57] = "nested frame access";
            s[0x58] = "invalid frame read";
            s[0x60] = "raster uninitialized";
            s[0x61] = "raster corrupted";
            s[0x62] = "raster overflow";
            s[0x63] = "negative height while rastering";
            s[0x70] = "too many registered caches";
            s[0x80] = "invalid opcode";
            s[0x81] = "too few arguments";
            s[0x82] = "stack overflow";
            s[0x83] = "code overflow";
            s[0x84] = "bad argument";
            s[0x85] = "division by zero";
            s[0x86] = "invalid reference";
            s[0x87] = "found debug opcode";
            s[0x88] = "found ENDF opcode in execution stream";
            s[0x89] = "nested DEFS";
            s[0x8A] = "invalid code range";
            s[0x8B] = "execution context too long";
            s[0x8C] = "too many function definitions";
            s[0x8D] = "too many instruction definitions";
            s[0x8E] = "SFNT font table missing";
            s[0x8F] = "horizontal header (hhea) table missing";
            s[0x90] = "locations (loca) table missing";
            s[0x91] = "name table missing";
            s[0x92] = "character map (cmap) table missing";
            s[0x93] = "horizontal metrics (hmtx) table missing";
            s[0x94] = "PostScript (post) table missing";
            s[0x95] = "invalid horizontal metrics";
            s[0x96] = "invalid character map (cmap) format";
            s[0x97] = "invalid ppem value";
            s[0x98] = "invalid vertical metrics";
            s[0x99] = "could not find context";
            s[0x9A] = "invalid PostScript (post) table format";
            s[0x9B] = "invalid PostScript (post) table";
            s[0x9C] = "found FDEF or IDEF opcode in glyf bytecode";
            s[0x9D] = "missing bitmap in strike";
            s[0x9E] = "SVG hooks have not been set";
            s[0xA0] = "opcode syntax error";
            s[0xA1] = "argument stack underflow";
            s[0xA2] = "ignore";
            s[0xA3] = "no Unicode glyph name found";
            s[0xA4] = "glyph too big for hinting";
            s[0xB0] = "`STARTFONT' field missing";
            s[0xB1] = "`FONT' field missing";
            s[0xB2] = "`SIZE' field missing";
            s[0xB3] = "`FONTBOUNDINGBOX' field missing";
            s[0xB4] = "`CHARS' field missing";
            s[0xB5] = "`STARTCHAR' field missing";
            s[0xB6] = "`ENCODING' field missing";
            s[0xB7] = "`BBX' field missing";
            s[0xB8] = "`BBX' too big";
            s[0xB9] = "Font header corrupted or missing fields";
            s[0xBA] = "Font glyphs corrupted or missing fields";
            return s;
        }

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Init_FreeType(out IntPtr alibrary);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern void FT_Library_Version(IntPtr library, out int amajor, out int aminor, out int apatch);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Done_FreeType(IntPtr library);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Stroker_New(IntPtr library, out IntPtr astroker);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern void FT_Stroker_Set(IntPtr stroker, long radius, FT_Stroker_LineCap line_cap, FT_Stroker_LineJoin line_join, long miter_limit);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern void FT_Stroker_Done(IntPtr stroker);

        /// <summary>
        /// The face reads file_base for as long as it lives, so the caller keeps the array pinned
        /// until FT_Done_Face.
        /// </summary>
        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_New_Memory_Face(IntPtr library, byte[] file_base, long file_size, long face_index, out IntPtr aface);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Set_Pixel_Sizes(IntPtr face, uint pixel_width, uint pixel_height);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Done_Face(IntPtr face);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern uint FT_Get_Char_Index(IntPtr face, ulong charcode);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Load_Glyph(IntPtr face, uint glyph_index, int load_flags);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern void FT_GlyphSlot_Embolden(IntPtr slot);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern void FT_GlyphSlot_Oblique(IntPtr slot);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Get_Glyph(IntPtr slot, out IntPtr aglyph);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Glyph_StrokeBorder(ref IntPtr pglyph, IntPtr stroker, byte inside, byte destroy);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Glyph_To_Bitmap(ref IntPtr the_glyph, FT_Render_Mode render_mode, IntPtr origin, byte destroy);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern void FT_Done_Glyph(IntPtr glyph);

        [DllImport(FT_NATIVE_LIBRARY)]
        public static extern int FT_Get_Kerning(IntPtr face, uint left_glyph, uint right_glyph, uint kern_mode, out FT_Vector akerning);
    }

    /// <summary>
    /// Charmap encodings are four-letter tags packed big-endian into an int.
    /// </summary>
    public enum FT_Encoding
    {
        /// <summary>
        /// FreeType's FT_Encoding has further tags (symbol, Apple Roman, Adobe and the East Asian
        /// encodings), but this enum has only NONE and UNICODE, so a charmap in any other encoding
        /// reads here as a bare number with no name.
        /// </summary>
        FT_ENCODING_NONE = 0,
        FT_ENCODING_UNICODE = 0x756E6963,
    }

    /// <summary>
    /// Scaled metrics of the active size: x_scale and y_scale are 16.16, the rest 26.6 pixels.
    /// </summary>
    public struct FT_Size_Metrics
    {
        public ushort x_ppem;
        public ushort y_ppem;
        public long x_scale;
        public long y_scale;
        public long ascender;
        public long descender;
        public long height;
        public long max_advance;
    }

    /// <summary>
    /// The public part of a face; glyph is the slot FT_Load_Glyph fills and size the active
    /// FT_SizeRec. The trailing fields are FreeType's private ones, kept so the size is right.
    /// </summary>
    public struct FT_FaceRec
    {
        public long num_faces;
        public long face_index;
        public long face_flags;
        public long style_flags;
        public long num_glyphs;
        public IntPtr family_name;
        public IntPtr style_name;
        public int num_fixed_sizes;
        public IntPtr available_sizes;
        public int num_charmaps;
        public IntPtr charmaps;
        public FT_Generic generic;
        public FT_BBox bbox;
        public ushort units_per_EM;
        public short ascender;
        public short descender;
        public short height;
        public short max_advance_width;
        public short max_advance_height;
        public short underline_position;
        public short underline_thickness;
        public IntPtr glyph;
        public IntPtr size;
        public IntPtr charmap;
        public IntPtr driver;
        public IntPtr memory;
        public IntPtr stream;
        public FT_ListRec sizes_list;
        public FT_Generic autohint;
        public IntPtr extensions;
        public IntPtr _internal;
    }
}

using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
	// #define FT_LOAD_DEFAULT                     0x0
	// #define FT_LOAD_NO_SCALE                    ( 1L << 0  )
	// #define FT_LOAD_NO_HINTING                  ( 1L << 1  )
	// #define FT_LOAD_RENDER                      ( 1L << 2  )
	// #define FT_LOAD_NO_BITMAP                   ( 1L << 3  )
	// #define FT_LOAD_VERTICAL_LAYOUT             ( 1L << 4  )
	// #define FT_LOAD_FORCE_AUTOHINT              ( 1L << 5  )
	// #define FT_LOAD_CROP_BITMAP                 ( 1L << 6  )
	// #define FT_LOAD_PEDANTIC                    ( 1L << 7  )
	// #define FT_LOAD_IGNORE_GLOBAL_ADVANCE_WIDTH ( 1L << 9  )
	// #define FT_LOAD_NO_RECURSE                  ( 1L << 10 )
	// #define FT_LOAD_IGNORE_TRANSFORM            ( 1L << 11 )
	// #define FT_LOAD_MONOCHROME                  ( 1L << 12 )
	// #define FT_LOAD_LINEAR_DESIGN               ( 1L << 13 )
	// #define FT_LOAD_NO_AUTOHINT                 ( 1L << 15 )
	// #define FT_LOAD_TARGET_LIGHT                ( 1L << 16 )
	public enum Load_Mode
	{
		/// <summary>
		/// The values mirror the FT_LOAD_* defines above bit for bit, so they can be combined with
		/// | and passed straight to the native loader; bit 8 and bit 14 are deliberately absent.
		/// </summary>
		FT_LOAD_DEFAULT                       = 0,
		FT_LOAD_NO_SCALE                      = 1 << 0,
		FT_LOAD_NO_HINTING                    = 1 << 1,
		FT_LOAD_RENDER                        = 1 << 2,
		FT_LOAD_NO_BITMAP                     = 1 << 3,
		FT_LOAD_VERTICAL_LAYOUT               = 1 << 4,
		FT_LOAD_FORCE_AUTOHINT                = 1 << 5,
		FT_LOAD_CROP_BITMAP                   = 1 << 6,
		FT_LOAD_PEDANTIC                      = 1 << 7,
		FT_LOAD_IGNORE_GLOBAL_ADVANCE_WIDTH   = 1 << 9,
		FT_LOAD_NO_RECURSE                    = 1 << 10,
		FT_LOAD_IGNORE_TRANSFORM              = 1 << 11,
		FT_LOAD_MONOCHROME                    = 1 << 12,
		FT_LOAD_LINEAR_DESIGN                 = 1 << 13,
		FT_LOAD_NO_AUTOHINT                   = 1 << 15,
		FT_LOAD_TARGET_LIGHT                  = 1 << 16,
	}

	// typedef struct  FT_Matrix_
	// {
	//   FT_Fixed  xx, xy;
	//   FT_Fixed  yx, yy;
	// } FT_Matrix;
	internal struct Matrix
	{
		/// <summary>
		/// FT_Fixed is a C long, which is pointer-sized on this platform, so IntPtr keeps the
		/// struct layout matching on both 32- and 64-bit builds.
		/// </summary>
		public IntPtr xx, xy;
		public IntPtr yx, yy;
	}

	// typedef struct FT_MemoryRec_*  FT_Memory;
	// struct  FT_MemoryRec_
	// {
	//   void*            user;
	//   FT_Alloc_Func    alloc;
	//   FT_Free_Func     free;
	//   FT_Realloc_Func  realloc;
	// };
	internal struct MemoryRec_
	{
		/// <summary>
		/// Field order must match FT_MemoryRec_ exactly; the three function pointers are raw
		/// addresses, not delegates.
		/// </summary>
		public IntPtr user;
		public IntPtr alloc;
		public IntPtr free;
		public IntPtr realloc;
	}

	// typedef struct  FT_Open_Args_
	// {
	//   FT_UInt         flags;
	//   const FT_Byte*  memory_base;
	//   FT_Long         memory_size;
	//   FT_String*      pathname;
	//   FT_Stream       stream;
	//   FT_Module       driver;
	//   FT_Int          num_params;
	//   FT_Parameter*   params;
	// } FT_Open_Args;
	internal struct OpenArgsRec
	{
		/// <summary>
		/// Layout follows FT_Open_Args field for field; reordering or retyping any member shifts
		/// every later offset the native side reads.
		/// </summary>
		internal UInt32 flags;
		internal IntPtr memory_base;
		/// <summary>
		/// FT_Long is pointer-sized here, hence IntPtr rather than Int32.
		/// </summary>
		internal IntPtr memory_size;
		/// <summary>
		/// The path is marshalled as an ANSI C string; names outside that code page will not
		/// survive the conversion.
		/// </summary>
		[MarshalAs (UnmanagedType.LPStr)]
		internal string pathname;
		internal IntPtr stream;
		internal IntPtr driver;
		internal Int32 num_params;
		internal IntPtr @params;
	}

	// typedef struct  FT_Outline_
	// {
	//   short         n_contours;      /* number of contours in glyph        */
	//   short         n_points;        /* number of points in the glyph      */
	//   FT_Vector*    points;          /* the outline's points               */
	//   char*         tags;            /* the points flags                   */
	//   short*        contours;        /* the contour end points             */
	//   int           flags;           /* outline masks                      */
	// } FT_Outline;
	internal struct OutlineRec
	{
		/// <summary>
		/// Counts are 16-bit as in FT_Outline, so a glyph can hold at most 32767 points or
		/// contours.
		/// </summary>
		internal short n_contours;
		internal short n_points;
		internal IntPtr points;
		internal IntPtr tags;
		internal IntPtr contours;
		internal Int32 flags;
	}

	// #define FT_PIXEL_MODE_NONE 0
	// #define FT_PIXEL_MODE_MONO 1
	// #define FT_PIXEL_MODE_GRAY 2
	// #define FT_PIXEL_MODE_GRAY2 3
	// #define FT_PIXEL_MODE_GRAY4 4
	// #define FT_PIXEL_MODE_LCD 5
	// #define FT_PIXEL_MODE_LCD_V 6
	// #define FT_PIXEL_MODE_MAX 7
	public enum Pixel_Mode : byte
	{
		/// <summary>
		/// Stored as a byte so the value can be read directly from the one-byte pixel_mode field of
		/// a native bitmap.
		/// </summary>
		PIXEL_MODE_NONE = 0,
		PIXEL_MODE_MONO = 1,
		PIXEL_MODE_GRAY = 2,
		PIXEL_MODE_GRAY2 = 3,
		PIXEL_MODE_GRAY4 = 4,
		PIXEL_MODE_LCD = 5,
		PIXEL_MODE_LCD_V = 6,
		PIXEL_MODE_MAX = 7,
	}

	#region Struct: RasterFuncsRec

	// typedef struct  FT_Raster_Funcs_
	// {
	//   FT_Glyph_Format          glyph_format;
	//   FT_Raster_New_Func       raster_new;
	//   FT_Raster_Reset_Func     raster_reset;
	//   FT_Raster_Set_Mode_Func  raster_set_mode;
	//   FT_Raster_Render_Func    raster_render;
	//   FT_Raster_Done_Func      raster_done;
	// } FT_Raster_Funcs;
	internal struct RasterFuncsRec
	{
		/// <summary>
		/// The enum's size must match the native FT_Glyph_Format so that the function pointer
		/// offsets that follow stay aligned.
		/// </summary>
		public Glyph_Format glyph_format;
		public IntPtr raster_new;
		public IntPtr raster_reset;
		public IntPtr raster_set_mode;
		public IntPtr raster_render;
		public IntPtr raster_done;
	};

	#endregion

	// typedef enum FT_Render_Mode_
	public enum Render_Mode
	{
		/// <summary>
		/// Values are implicit and sequential from 0 to follow FT_Render_Mode_; inserting a member
		/// would renumber the rest.
		/// </summary>
		RENDER_MODE_NORMAL = 0,
		RENDER_MODE_LIGHT,
		RENDER_MODE_MONO,
		RENDER_MODE_LCD,
		RENDER_MODE_LCD_V,
		RENDER_MODE_MAX
	}

	// typedef struct FT_Size_Metrics_
	// {
	//   FT_UShort  x_ppem;      /* horizontal pixels per EM               */
	//   FT_UShort  y_ppem;      /* vertical pixels per EM                 */
	// 
	//   FT_Fixed   x_scale;     /* scaling values used to convert font    */
	//   FT_Fixed   y_scale;     /* units to 26.6 fractional pixels        */
	// 
	//   FT_Pos     ascender;    /* ascender in 26.6 frac. pixels          */
	//   FT_Pos     descender;   /* descender in 26.6 frac. pixels         */
	//   FT_Pos     height;      /* text height in 26.6 frac. pixels       */
	//   FT_Pos     max_advance; /* max horizontal advance, in 26.6 pixels */
	// } FT_Size_Metrics;
	internal struct SizeMetricsRec
	{
		/// <summary>
		/// Two 16-bit fields come first, so padding before x_scale depends on the default
		/// sequential layout matching the C compiler's.
		/// </summary>
		internal UInt16 x_ppem;      /* horizontal pixels per EM               */
		internal UInt16 y_ppem;      /* vertical pixels per EM                 */

		/// <summary>
		/// FT_Fixed and FT_Pos are C longs, pointer-sized here, so IntPtr is used. Positions are
		/// 26.6 fixed point: 768 means 768 / 64 = 12 pixels.
		/// </summary>
		internal IntPtr x_scale;     /* scaling values used to convert font    */
		internal IntPtr y_scale;     /* units to 26.6 fractional pixels        */

		internal IntPtr ascender;    /* ascender in 26.6 frac. pixels          */
		internal IntPtr descender;   /* descender in 26.6 frac. pixels         */
		internal IntPtr height;      /* text height in 26.6 frac. pixels       */
		internal IntPtr max_advance; /* max horizontal advance, in 26.6 pixels */
	}

	// typedef struct  FT_SizeRec_
	// {
	//   FT_Face           face;      /* parent face object              */
	//   FT_Generic        generic;   /* generic pointer for client uses */
	//   FT_Size_Metrics   metrics;   /* size metrics                    */
	//   FT_Size_Internal  internal;
	// } FT_SizeRec;
	internal struct SizeRec
	{
		internal IntPtr face;      /* parent face object              */
		/// <summary>
		/// Embedded by value rather than as a pointer, so its size affects where metrics begins.
		/// </summary>
		internal GenericRec generic;   /* generic pointer for client uses */
		internal SizeMetricsRec metrics;   /* size metrics                    */
		internal IntPtr @internal;
	}

	// typedef struct  FT_StreamRec_
	// {
	//   unsigned char*       base;
	//   unsigned long        size;
	//   unsigned long        pos;
	//   FT_StreamDesc        descriptor;
	//   FT_StreamDesc        pathname;
	//   FT_Stream_IoFunc     read;
	//   FT_Stream_CloseFunc  close;
	//   FT_Memory            memory;
	//   unsigned char*       cursor;
	//   unsigned char*       limit;
	// } FT_StreamRec;
	internal struct StreamRec
	{
		internal IntPtr @base;
		/// <summary>
		/// unsigned long maps to UIntPtr to stay pointer-sized and unsigned.
		/// </summary>
		internal UIntPtr size;
		internal UIntPtr pos;
		/// <summary>
		/// The union is embedded inline, taking one pointer-sized slot.
		/// </summary>
		internal StreamDescRec descriptor;
		internal StreamDescRec pathname;
		internal IntPtr read;
		internal IntPtr close;
		internal IntPtr memory;
		internal IntPtr cursor;
		internal IntPtr limit;
	}

	// typedef union  FT_StreamDesc_
	// {
	//   long     value;
	//   void*    pointer;
	// } FT_StreamDesc;
	[StructLayout (LayoutKind.Explicit)]
	internal struct StreamDescRec
	{
		/// <summary>
		/// Both members share offset 0 to reproduce the C union; writing one overwrites the other.
		/// </summary>
		[FieldOffset (0)]
		internal IntPtr value;

		[FieldOffset (0)]
		internal IntPtr pointer;
	}

	#region Enum: FT_Stroker_LineJoin

	// typedef enum FT_Stroker_LineJoin_
	// {
	//   FT_STROKER_LINEJOIN_ROUND        = 0,
	//   FT_STROKER_LINEJOIN_BEVEL        = 1,
	//   FT_STROKER_LINEJOIN_MITER_VARIABLE = 2,
	//   FT_STROKER_LINEJOIN_MITER        = 2,
	//   FT_STROKER_LINEJOIN_MITER_FIXED  = 3
	// } FT_Stroker_LineJoin;
	public enum Stroker_Line_Join
	{
		/// <summary>
		/// Miter and MiterVariable share the value 2 as in the native enum, so the two names cannot
		/// be told apart after conversion.
		/// </summary>
		Round = 0,
		Bevel = 1,
		MiterVariable = 2,
		Miter = 2,
		MiterFixed = 3
	};
	#endregion

	#region Enum: FT_Stroker_LineCap

	// typedef enum  FT_Stroker_LineCap_
	// {
	//   FT_STROKER_LINECAP_BUTT = 0,
	//   FT_STROKER_LINECAP_ROUND,
	//   FT_STROKER_LINECAP_SQUARE
	// } FT_Stroker_LineCap;
	public enum Stroker_Line_Cap
	{
		Butt = 0,
		Round,
		Square
	}
	#endregion

	#region Struct: FTUnitVector

	// typedef struct FT_Vector_
	// {
	//   FT_Int16  x, y;
	// } FT_Unit_Vector;
	internal struct UnitVector
	{
		/// <summary>
		/// Field order x, y must match the native struct.
		/// </summary>
		public Int16 x,y;
	};

	#endregion
}

/* The engine's FreeType extension (the FT_EX_* functions of 006's FreeType binding): renders a set
 * of characters into one 8-bit coverage bitmap, the glyph batch, that the TrueType glyph sheet
 * copies into its texture, and describes where each glyph lies in it with its metrics.
 * Built by .ci/run into bin/libfreetype.so, the name the binding loads; the plain FreeType
 * functions are found through its dependency on Debian's libfreetype.so.6. */
#include <stdlib.h>
#include <string.h>
#include <ft2build.h>
#include FT_FREETYPE_H
#include FT_GLYPH_H
#include FT_STROKER_H

typedef struct {
	int Rows;
	int Width;
	int Pitch;
	unsigned char *Buffer;
} FT_EX_GlyphBatch;

typedef struct {
	int CharIndex;
	int GlyphOffsetX;
	int GlyphOffsetY;
	int GlyphDimensionWidth;
	int GlyphDimensionHeight;
	int GlyphSizeWidth;
	int GlyphSizeHeight;
	int OffsetInBitmapX;
	int OffsetInBitmapY;
} FT_EX_GlyphDescription;

/* Evtero.TtfFont.OutlineType */
enum { OUTLINE_NONE, OUTLINE_NORMAL, OUTLINE_OUTSIDE, OUTLINE_INSIDE };

unsigned char FT_EX_ContainsGlyphs(FT_Face face, const unsigned int *chars, int count)
{
	int i;
	for (i = 0; i < count; i++)
		if (FT_Get_Char_Index(face, chars[i]) == 0)
			return 0;
	return 1;
}

static FT_Error render_glyph(FT_Face face, FT_Stroker stroker, int outline, unsigned int ch, FT_Glyph *out)
{
	FT_Glyph glyph;
	FT_Error error = FT_Load_Char(face, ch, FT_LOAD_NO_BITMAP);
	if (!error)
		error = FT_Get_Glyph(face->glyph, &glyph);
	if (error)
		return error;
	if (stroker)
		error = outline == OUTLINE_NORMAL ? FT_Glyph_Stroke(&glyph, stroker, 1)
			: FT_Glyph_StrokeBorder(&glyph, stroker, outline == OUTLINE_INSIDE, 1);
	if (!error)
		error = FT_Glyph_To_Bitmap(&glyph, FT_RENDER_MODE_NORMAL, NULL, 1);
	if (error) {
		FT_Done_Glyph(glyph);
		return error;
	}
	*out = glyph;
	return 0;
}

/* Glyphs go left to right in rows (shelves) as high as their tallest glyph, one pixel apart, so the
 * bitmap stays within maxWidth x maxHeight; when they don't fit the batch is left empty. Offsets
 * place the bitmap's top left relative to a cell of the font's line height (times the thickness,
 * as the font reports it) whose bottom is the baseline; the dimension is the advance. */
static FT_Error get_batch(FT_Face face, FT_Stroker stroker, int outline, float thickness, const unsigned int *chars,
	FT_EX_GlyphBatch *batch, FT_EX_GlyphDescription *descs, int count, int maxWidth, int maxHeight)
{
	FT_Glyph *glyphs = calloc(count, sizeof(FT_Glyph));
	int line_height = (int)((face->size->metrics.height >> 6) * thickness);
	int x = 0, y = 0, shelf = 0, width = 0, i, r;
	FT_Error error = glyphs ? 0 : FT_Err_Out_Of_Memory;

	memset(batch, 0, sizeof *batch);
	for (i = 0; i < count && !error; i++) {
		FT_BitmapGlyph bitmap;
		FT_EX_GlyphDescription *d = &descs[i];
		error = render_glyph(face, stroker, outline, chars[i], &glyphs[i]);
		if (error)
			break;
		bitmap = (FT_BitmapGlyph)glyphs[i];
		if (x + (int)bitmap->bitmap.width + 1 > maxWidth) {
			x = 0;
			y += shelf;
			shelf = 0;
		}
		if ((int)bitmap->bitmap.width + 1 > maxWidth || y + (int)bitmap->bitmap.rows + 1 > maxHeight) {
			error = FT_Err_Raster_Overflow;
			break;
		}
		d->CharIndex = (int)chars[i];
		d->GlyphOffsetX = bitmap->left;
		d->GlyphOffsetY = line_height - bitmap->top;
		d->GlyphDimensionWidth = (int)(face->glyph->advance.x >> 6);
		d->GlyphDimensionHeight = (int)(face->glyph->advance.y >> 6);
		d->GlyphSizeWidth = (int)bitmap->bitmap.width;
		d->GlyphSizeHeight = (int)bitmap->bitmap.rows;
		d->OffsetInBitmapX = x;
		d->OffsetInBitmapY = y;
		x += d->GlyphSizeWidth + 1;
		if (x > width)
			width = x;
		if (d->GlyphSizeHeight + 1 > shelf)
			shelf = d->GlyphSizeHeight + 1;
	}

	if (!error) {
		batch->Buffer = calloc((size_t)width * (y + shelf), 1);
		if (!batch->Buffer)
			error = FT_Err_Out_Of_Memory;
	}
	if (!error) {
		batch->Width = batch->Pitch = width;
		batch->Rows = y + shelf;
		for (i = 0; i < count; i++) {
			FT_Bitmap *src = &((FT_BitmapGlyph)glyphs[i])->bitmap;
			for (r = 0; r < (int)src->rows; r++)
				memcpy(batch->Buffer + (size_t)(descs[i].OffsetInBitmapY + r) * batch->Pitch + descs[i].OffsetInBitmapX,
					src->buffer + (size_t)r * src->pitch, src->width);
		}
	}

	for (i = 0; glyphs && i < count; i++)
		if (glyphs[i])
			FT_Done_Glyph(glyphs[i]);
	free(glyphs);
	return error;
}

int FT_EX_Get_GlyphBatch(FT_Face face, const unsigned int *chars, FT_EX_GlyphBatch *batch,
	FT_EX_GlyphDescription *descs, int count, int maxWidth, int maxHeight)
{
	return get_batch(face, NULL, OUTLINE_NONE, 1.0f, chars, batch, descs, count, maxWidth, maxHeight);
}

/* The outline is stroked with a radius of thickness pixels: Normal keeps the stroke, Outside the
 * glyph grown by it, Inside the glyph shrunk by it. */
int FT_EX_Get_GlyphBatch_With_Outline(FT_Library library, FT_Face face, const unsigned int *chars,
	FT_EX_GlyphBatch *batch, FT_EX_GlyphDescription *descs, int count, int maxWidth, int maxHeight, int outline,
	float thickness)
{
	FT_Stroker stroker = NULL;
	FT_Error error;

	if (outline == OUTLINE_NONE)
		return FT_EX_Get_GlyphBatch(face, chars, batch, descs, count, maxWidth, maxHeight);
	memset(batch, 0, sizeof *batch);
	error = FT_Stroker_New(library, &stroker);
	if (error)
		return error;
	FT_Stroker_Set(stroker, (FT_Fixed)(thickness * 64), FT_STROKER_LINECAP_ROUND, FT_STROKER_LINEJOIN_ROUND, 0);
	error = get_batch(face, stroker, outline, thickness, chars, batch, descs, count, maxWidth, maxHeight);
	FT_Stroker_Done(stroker);
	return error;
}

void FT_EX_Done_GlyphBatch(FT_EX_GlyphBatch *batch)
{
	free(batch->Buffer);
	memset(batch, 0, sizeof *batch);
}

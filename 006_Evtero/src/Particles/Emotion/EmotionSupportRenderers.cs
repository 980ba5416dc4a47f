/*
 * Turns a layer's packed particle records into textured quads for the batch renderer, and each
 * subclass reads ParticlesData as its own particle struct. Render pins the particle bytes and
 * writes four vertices per particle straight into memory handed out by the quad render buffer, in
 * chunks of at most 10922 particles. For each particle it picks a sprite frame, fits the frame's
 * trimmed rectangle into a box around the particle, scales and rotates the corners, then offsets
 * them by the render position plus the particle's emit and local positions. The subclasses differ
 * in how they choose the frame, where the size comes from, how they mix colour and what sets the
 * orientation. A layer without a sprite frame sheet draws nothing.
 */
using System;

using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Graphics.VertexLayout;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Draws animated square particles. SizeX gives both width and height, the frame follows Frame,
	/// and each particle's RGBA is multiplied into the layer colour.
	/// </summary>
	public class LayerRenderer5750856 : LayerRenderer
	{
		public unsafe override void Render (
			Layer particleLayer,
			Vector2D position,
			Vector2D scale,
			Color color,
			BatchStateManager batchStateManager)
		{
			SpriteFrameSheet frameSheet = particleLayer.SpriteFrameSheet;

			// Without a frame sheet there is no texture and no frame geometry, so Render returns
			// before touching the batch state.
			if (frameSheet == null)
				return;

			Texture2D texture = frameSheet.Texture;
			int particlesCount = particleLayer.ParticlesCount;

			// colorMultiplier holds the layer colour as floats. colorF is scratch space: all four
			// of its channels are overwritten for each particle before any vertex takes it.
			ColorF colorMultiplier = new ColorF (color);
			ColorF colorF = ColorF.White;

			// This layout must stay paired with the VertexPosition2DColorFTexture cast at
			// AllocBuffer below, because the vertex writes assume that struct's size and fields.
			IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer (LayoutPosition2DColorFTexture.IntType);

			// fixed pins ParticlesData so the raw pointer stays valid while the loops read it. The
			// bytes are read as Particle5750856 records, so the data must have been written with
			// that layout.
			fixed (void *particleBytes = particleLayer.ParticlesData) {
				Particle5750856 *particleArray = (Particle5750856*)particleBytes;
				// start indexes particles across all chunks, so each chunk resumes where the
				// previous one stopped.
				int start = 0;

				while (particlesCount > 0) {
					// Chunks hold at most 10922 particles. For example, 25000 particles are drawn
					// as 10922, 10922 and 3156.
					int stepLimit = (particlesCount > 10922) ?
						10922 : particlesCount;
					particlesCount -= stepLimit;

					// PrepareBuffer gets the texture and the chunk's quad count before AllocBuffer
					// hands out memory. The loop below writes exactly four vertices per particle
					// into that memory, so it must hold stepLimit quads.
					buffer.PrepareBuffer (texture, stepLimit);
					VertexPosition2DColorFTexture *array = (VertexPosition2DColorFTexture*)buffer.AllocBuffer (stepLimit).ToPointer ();

					int frameCount = frameSheet.FrameCount;
					double frameCountInverse = frameSheet.InverseFrameCount;
					int stop = start + stepLimit;

					while (start < stop) {
						Particle5750856 particle = particleArray [start];

						// The float frame is truncated toward zero and then wrapped into the frame
						// count. With 4 frames, a Frame of 5.7 becomes 5 and then 1.
						int frameIndex = MathHelper.Mod ((int)particle.Frame, frameCount, frameCountInverse);

						// A negative frame can leave a negative remainder, such as -1 for a Frame
						// of -1.5 with 4 frames. Adding frameCount maps it to the last frame, 3.
						if (frameIndex < 0)
							frameIndex += frameCount;

						SpriteFrame frame = frameSheet.FrameArray [frameIndex];

						colorF.R = colorMultiplier.R * particle.ColorR;
						colorF.G = colorMultiplier.G * particle.ColorG;
						colorF.B = colorMultiplier.B * particle.ColorB;
						colorF.A = colorMultiplier.A * particle.ColorA;

						// These factors convert frame pixels into particle units: if InverseWidth
						// is 1/64 and SizeX is 32, each pixel spans 0.5 units. Height also uses
						// SizeX because these particles are square.
						float elementWidthInverse = particle.SizeX * frame.InverseWidth;
						float elementHeightInverse = particle.SizeX * frame.InverseHeight;

						float defaultHalfSize = particle.SizeX * 0.5F;
						float halfWidth = defaultHalfSize;
						float halfHeight = halfWidth;

						// The corners place the frame's trimmed source rectangle inside a SizeX
						// box centred on the particle. Continuing the example with Offset.X 8 and
						// SourceWidth 48 gives x1 = -16 + 4 = -12 and x2 = -12 + 24 = 12.
						float x1 = -halfWidth + frame.Offset.X * elementWidthInverse;
						float y1 = -halfHeight + frame.Offset.Y * elementHeightInverse;
						float x2 = -halfWidth + frame.SourceWidth * elementWidthInverse + frame.Offset.X * elementWidthInverse;
						float y2 = -halfHeight + frame.SourceHeight * elementHeightInverse + frame.Offset.Y * elementHeightInverse;

						// The quad centre is the render position, plus the emitter context
						// position stored at emission, plus the particle's motion relative to that
						// position.
						float translationX = position.X + particle.EmitPosition.X + particle.Position.X;
						float translationY = position.Y + particle.EmitPosition.Y + particle.Position.Y;

						float radians = MathHelper.ToRadians (particle.Rotate);

						float top_a = MathHelper.Cos (radians);
						float top_b = MathHelper.Sin (radians);

						// a, b, c and d form rotation times scale, so each corner is scaled first
						// and then turned by Rotate degrees. With Rotate 90 and scale (1, 1), a
						// corner (x, y) lands at (-y, x) from the centre.
						float a = top_a * scale.X;
						float b = -top_b * scale.Y;
						float c = top_b * scale.X;
						float d = top_a * scale.Y;

						float tx1 = frame.U1;
						float ty1 = frame.V1;
						float tx2 = frame.U2;
						float ty2 = frame.V2;

						//
						// Emotion pass the texture coordinates differently from Evtero,
						// thus some coordinates are different from the other renderers.
						//
						// Emotion points to the upper-left of the current frame (we point to the lower-left),
						// thus the need for a fixed Y.
						//
						(*array).Position.X = translationX + (a * x1 + b * y2);
						(*array).Position.Y = translationY + (c * x1 + d * y2);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x1 + b * y1);
						(*array).Position.Y = translationY + (c * x1 + d * y1);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y1);
						(*array).Position.Y = translationY + (c * x2 + d * y1);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y2);
						(*array).Position.Y = translationY + (c * x2 + d * y2);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						// After the fourth vertex the pointer sits at the next particle's slot, so
						// the chunk's quads are filled back to back.
						++array;

						// start advances once per particle, so the inner loop ends exactly at stop
						// and the next chunk begins there.
						++start;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws particles that are not animated, at the pixel size of the sheet's first frame. No
	/// per-particle size or frame is read, but rotation and position still come from each particle.
	/// </summary>
	public class LayerRenderer442440 : LayerRenderer
	{
		public unsafe override void Render (
			Layer particleLayer,
			Vector2D position,
			Vector2D scale,
			Color color,
			BatchStateManager batchStateManager)
		{
			SpriteFrameSheet frameSheet = particleLayer.SpriteFrameSheet;

			if (frameSheet == null)
				return;

			Texture2D texture = frameSheet.Texture;
			int particlesCount = particleLayer.ParticlesCount;

			ColorF colorMultiplier = new ColorF (color);
			ColorF colorF = ColorF.White;

			IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer (LayoutPosition2DColorFTexture.IntType);

			fixed (void *particleBytes = particleLayer.ParticlesData) {
				Particle442440 *particleArray = (Particle442440*)particleBytes;
				int start = 0;

				while (particlesCount > 0) {
					int stepLimit = (particlesCount > 10922) ?
						10922 : particlesCount;
					particlesCount -= stepLimit;

					buffer.PrepareBuffer (texture, stepLimit);
					VertexPosition2DColorFTexture *array = (VertexPosition2DColorFTexture*)buffer.AllocBuffer (stepLimit).ToPointer ();

					int stop = start + stepLimit;

					while (start < stop) {
						Particle442440 particle = particleArray [start];

						// The frame is fixed at index 0, so a sheet with several frames still
						// shows only its first one. The sheet must hold at least one frame.
						SpriteFrame frame = frameSheet.FrameArray [0];

						colorF.R = colorMultiplier.R * particle.ColorR;
						colorF.G = colorMultiplier.G * particle.ColorG;
						// Blue is not multiplied by any particle value, so a particle can change
						// only red, green and alpha.
						colorF.B = colorMultiplier.B;
						colorF.A = colorMultiplier.A * particle.ColorA;

						// Size comes straight from the frame in pixels with a scale factor of 1. A
						// 64 × 32 frame with zero offset and an untrimmed source gives a box from
						// (-32, -16) to (32, 16).
						float defaultHalfWidth = frame.Width * 0.5F;
						float defaultHalfHeight = frame.Height * 0.5F;

						float x1 = -defaultHalfWidth + frame.Offset.X * 1F;
						float y1 = -defaultHalfHeight + frame.Offset.Y * 1F;
						float x2 = -defaultHalfWidth + frame.SourceWidth * 1F + frame.Offset.X * 1F;
						float y2 = -defaultHalfHeight + frame.SourceHeight * 1F + frame.Offset.Y * 1F;

						float translationX = position.X + particle.EmitPosition.X + particle.Position.X;
						float translationY = position.Y + particle.EmitPosition.Y + particle.Position.Y;

						float radians = MathHelper.ToRadians (particle.Rotate);

						float top_a = MathHelper.Cos (radians);
						float top_b = MathHelper.Sin (radians);

						float a = top_a * scale.X;
						float b = -top_b * scale.Y;
						float c = top_b * scale.X;
						float d = top_a * scale.Y;

						float tx1 = frame.U1;
						float ty1 = frame.V1;
						float tx2 = frame.U2;
						float ty2 = frame.V2;

						//
						// Emotion pass the texture coordinates differently from Evtero,
						// thus some coordinates are different from the other renderers.
						//
						// Emotion points to the upper-left of the current frame (we point to the lower-left),
						// thus the need for a fixed Y.
						//
						(*array).Position.X = translationX + (a * x1 + b * y2);
						(*array).Position.Y = translationY + (c * x1 + d * y2);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x1 + b * y1);
						(*array).Position.Y = translationY + (c * x1 + d * y1);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y1);
						(*array).Position.Y = translationY + (c * x2 + d * y1);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y2);
						(*array).Position.Y = translationY + (c * x2 + d * y2);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						++start;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws animated square particles in the flat layer colour. No particle colour is read, and
	/// the vertices use the byte Color type instead of float colours.
	/// </summary>
	public class LayerRenderer5505096 : LayerRenderer
	{
		public unsafe override void Render (
			Layer particleLayer,
			Vector2D position,
			Vector2D scale,
			Color color,
			BatchStateManager batchStateManager)
		{
			SpriteFrameSheet frameSheet = particleLayer.SpriteFrameSheet;

			if (frameSheet == null)
				return;

			Texture2D texture = frameSheet.Texture;
			int particlesCount = particleLayer.ParticlesCount;

			// The layer colour is copied unchanged into every vertex, so all particles in the
			// layer share one tint.
			Color colorMultiplier = color;

			// In this file only this renderer uses the non-float colour layout, and it is matched
			// by the VertexPosition2DColorTexture cast below.
			IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer (LayoutPosition2DColorTexture.IntType);

			fixed (void *particleBytes = particleLayer.ParticlesData) {
				Particle5505096 *particleArray = (Particle5505096*)particleBytes;
				int start = 0;

				while (particlesCount > 0) {
					//
					// A buffer array can hold no more than 65536 vertices,
					// which gives us 16384 max quads. Since we have 4
					// vertices per quad, a 16k quad buffer gives us 65536 vertices,
					// which plays nice with a buffer array.
					//
					// Ideal scenario is to modify the buffer via a memory map,
					// which we don't have.
					//
					// So, we draw it in steps of max 10922 particles,
					// which allow us to use about 65532 quads,
					// which is still under the set limit.
					//
					int stepLimit = (particlesCount > 10922) ?
						10922 : particlesCount;
					particlesCount -= stepLimit;

					buffer.PrepareBuffer (texture, stepLimit);
					VertexPosition2DColorTexture *array = (VertexPosition2DColorTexture*)buffer.AllocBuffer (stepLimit).ToPointer ();

					int frameCount = frameSheet.FrameCount;
					double frameCountInverse = frameSheet.InverseFrameCount;
					int stop = start + stepLimit;

					while (start < stop) {
						Particle5505096 particle = particleArray [start];

						int frameIndex = MathHelper.Mod ((int)particle.Frame, frameCount, frameCountInverse);

						if (frameIndex < 0)
							frameIndex += frameCount;

						SpriteFrame frame = frameSheet.FrameArray [frameIndex];

						// The sizing is square here as well: SizeX drives both axes through the
						// frame's inverse width and inverse height.
						float elementWidthInverse = particle.SizeX * frame.InverseWidth;
						float elementHeightInverse = particle.SizeX * frame.InverseHeight;

						float defaultHalfSize = particle.SizeX * 0.5F;
						float halfWidth = defaultHalfSize;
						float halfHeight = halfWidth;

						float x1 = -halfWidth + frame.Offset.X * elementWidthInverse;
						float y1 = -halfHeight + frame.Offset.Y * elementHeightInverse;
						float x2 = -halfWidth + frame.SourceWidth * elementWidthInverse + frame.Offset.X * elementWidthInverse;
						float y2 = -halfHeight + frame.SourceHeight * elementHeightInverse + frame.Offset.Y * elementHeightInverse;

						float translationX = position.X + particle.EmitPosition.X + particle.Position.X;
						float translationY = position.Y + particle.EmitPosition.Y + particle.Position.Y;

						float radians = MathHelper.ToRadians (particle.Rotate);

						float top_a = MathHelper.Cos (radians);
						float top_b = MathHelper.Sin (radians);

						float a = top_a * scale.X;
						float b = -top_b * scale.Y;
						float c = top_b * scale.X;
						float d = top_a * scale.Y;

						float tx1 = frame.U1;
						float ty1 = frame.V1;
						float tx2 = frame.U2;
						float ty2 = frame.V2;

						//
						// Emotion pass the texture coordinates differently from Evtero,
						// thus some coordinates are different from the other renderers.
						//
						// Emotion points to the upper-left of the current frame (we point to the lower-left),
						// thus the need for a fixed Y.
						//
						(*array).Position.X = translationX + (a * x1 + b * y2);
						(*array).Position.Y = translationY + (c * x1 + d * y2);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorMultiplier;
						++array;

						(*array).Position.X = translationX + (a * x1 + b * y1);
						(*array).Position.Y = translationY + (c * x1 + d * y1);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorMultiplier;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y1);
						(*array).Position.Y = translationY + (c * x2 + d * y1);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorMultiplier;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y2);
						(*array).Position.Y = translationY + (c * x2 + d * y2);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorMultiplier;
						++array;

						++start;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws animated, sized particles whose alpha alone changes per particle; red, green and blue
	/// stay at the layer colour.
	/// </summary>
	public class LayerRenderer5636168 : LayerRenderer
	{
		public unsafe override void Render (
			Layer particleLayer,
			Vector2D position,
			Vector2D scale,
			Color color,
			BatchStateManager batchStateManager)
		{
			SpriteFrameSheet frameSheet = particleLayer.SpriteFrameSheet;

			if (frameSheet == null)
				return;

			Texture2D texture = frameSheet.Texture;
			int particlesCount = particleLayer.ParticlesCount;

			ColorF colorMultiplier = new ColorF (color);
			// Starting from the layer colour and changing only A keeps the layer tint while it
			// fades.
			ColorF colorF = colorMultiplier;

			IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer (LayoutPosition2DColorFTexture.IntType);

			fixed (void *particleBytes = particleLayer.ParticlesData) {
				Particle5636168 *particleArray = (Particle5636168*)particleBytes;
				int start = 0;

				while (particlesCount > 0) {
					int stepLimit = (particlesCount > 10922) ?
						10922 : particlesCount;
					particlesCount -= stepLimit;

					buffer.PrepareBuffer (texture, stepLimit);
					VertexPosition2DColorFTexture *array = (VertexPosition2DColorFTexture*)buffer.AllocBuffer (stepLimit).ToPointer ();

					int frameCount = frameSheet.FrameCount;
					double frameCountInverse = frameSheet.InverseFrameCount;
					int stop = start + stepLimit;

					while (start < stop) {
						Particle5636168 particle = particleArray [start];

						int frameIndex = MathHelper.Mod ((int)particle.Frame, frameCount, frameCountInverse);

						if (frameIndex < 0)
							frameIndex += frameCount;

						SpriteFrame frame = frameSheet.FrameArray [frameIndex];

						// Alpha is rebuilt from colorMultiplier for each particle rather than from
						// colorF, so fades do not compound from one particle to the next. A layer
						// alpha of 0.8 and a particle alpha of 0.5 give 0.4 every time.
						colorF.A = colorMultiplier.A * particle.ColorA;

						float elementWidthInverse = particle.SizeX * frame.InverseWidth;
						float elementHeightInverse = particle.SizeX * frame.InverseHeight;

						float defaultHalfSize = particle.SizeX * 0.5F;
						float halfWidth = defaultHalfSize;
						float halfHeight = halfWidth;

						float x1 = -halfWidth + frame.Offset.X * elementWidthInverse;
						float y1 = -halfHeight + frame.Offset.Y * elementHeightInverse;
						float x2 = -halfWidth + frame.SourceWidth * elementWidthInverse + frame.Offset.X * elementWidthInverse;
						float y2 = -halfHeight + frame.SourceHeight * elementHeightInverse + frame.Offset.Y * elementHeightInverse;

						float translationX = position.X + particle.EmitPosition.X + particle.Position.X;
						float translationY = position.Y + particle.EmitPosition.Y + particle.Position.Y;

						float radians = MathHelper.ToRadians (particle.Rotate);

						float top_a = MathHelper.Cos (radians);
						float top_b = MathHelper.Sin (radians);

						float a = top_a * scale.X;
						float b = -top_b * scale.Y;
						float c = top_b * scale.X;
						float d = top_a * scale.Y;

						float tx1 = frame.U1;
						float ty1 = frame.V1;
						float tx2 = frame.U2;
						float ty2 = frame.V2;

						//
						// Emotion pass the texture coordinates differently from Evtero,
						// thus some coordinates are different from the other renderers.
						//
						// Emotion points to the upper-left of the current frame (we point to the lower-left),
						// thus the need for a fixed Y.
						//
						(*array).Position.X = translationX + (a * x1 + b * y2);
						(*array).Position.Y = translationY + (c * x1 + d * y2);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x1 + b * y1);
						(*array).Position.Y = translationY + (c * x1 + d * y1);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y1);
						(*array).Position.Y = translationY + (c * x2 + d * y1);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y2);
						(*array).Position.Y = translationY + (c * x2 + d * y2);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						++start;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws animated particles with separate width and height that turn to face their direction of
	/// travel. It reads Particle7585864 records and mixes all four particle colour channels into
	/// the layer colour.
	/// </summary>
	public class LayerRenderer8110152 : LayerRenderer
	{
		public unsafe override void Render (
			Layer particleLayer,
			Vector2D position,
			Vector2D scale,
			Color color,
			BatchStateManager batchStateManager)
		{
			SpriteFrameSheet frameSheet = particleLayer.SpriteFrameSheet;

			if (frameSheet == null)
				return;

			Texture2D texture = frameSheet.Texture;
			int particlesCount = particleLayer.ParticlesCount;

			ColorF colorMultiplier = new ColorF (color);
			ColorF colorF = ColorF.White;

			IQuadRenderBuffer buffer = batchStateManager.UseQuadRenderBuffer (LayoutPosition2DColorFTexture.IntType);

			fixed (void *particleBytes = particleLayer.ParticlesData) {
				Particle7585864 *particleArray = (Particle7585864*)particleBytes;
				int start = 0;

				while (particlesCount > 0) {
					int stepLimit = (particlesCount > 10922) ?
						10922 : particlesCount;
					particlesCount -= stepLimit;

					buffer.PrepareBuffer (texture, stepLimit);
					VertexPosition2DColorFTexture *array = (VertexPosition2DColorFTexture*)buffer.AllocBuffer (stepLimit).ToPointer ();

					int frameCount = frameSheet.FrameCount;
					double frameCountInverse = frameSheet.InverseFrameCount;
					int stop = start + stepLimit;

					while (start < stop) {
						Particle7585864 particle = particleArray [start];

						int frameIndex = MathHelper.Mod ((int)particle.Frame, frameCount, frameCountInverse);

						if (frameIndex < 0)
							frameIndex += frameCount;

						SpriteFrame frame = frameSheet.FrameArray [frameIndex];

						colorF.R = colorMultiplier.R * particle.ColorR;
						colorF.G = colorMultiplier.G * particle.ColorG;
						colorF.B = colorMultiplier.B * particle.ColorB;
						colorF.A = colorMultiplier.A * particle.ColorA;

						// Width and height scale separately here: a SizeX of 40 and a SizeY of 10
						// give half extents of 20 and 5 before frame trimming.
						float elementWidthInverse = particle.SizeX * frame.InverseWidth;
						float elementHeightInverse = particle.SizeY * frame.InverseHeight;

						float halfWidth = particle.SizeX * 0.5F;
						float halfHeight = particle.SizeY * 0.5F;

						float x1 = -halfWidth + frame.Offset.X * elementWidthInverse;
						float y1 = -halfHeight + frame.Offset.Y * elementHeightInverse;
						float x2 = -halfWidth + frame.SourceWidth * elementWidthInverse + frame.Offset.X * elementWidthInverse;
						float y2 = -halfHeight + frame.SourceHeight * elementHeightInverse + frame.Offset.Y * elementHeightInverse;

						float translationX = position.X + particle.EmitPosition.X + particle.Position.X;
						float translationY = position.Y + particle.EmitPosition.Y + particle.Position.Y;

						Vector2D direction;
						// particle is a local copy of the record, so passing Direction by ref does
						// not change ParticlesData.
						Vector2D.Normalize (ref particle.Direction, out direction);

						// The normalized direction supplies the cosine and sine directly, so no
						// angle is computed. A Direction of (0, 3) normalizes to (0, 1), which
						// gives the same orientation as Rotate 90 in the other renderers.
						float radians_a = direction.X;
						float radians_b = direction.Y;

						float a = radians_a * scale.X;
						float b = -radians_b * scale.Y;
						float c = radians_b * scale.X;
						float d = radians_a * scale.Y;

						float tx1 = frame.U1;
						float ty1 = frame.V1;
						float tx2 = frame.U2;
						float ty2 = frame.V2;

						//
						// Emotion pass the texture coordinates differently from Evtero,
						// thus some coordinates are different from the other renderers.
						//
						// Emotion points to the upper-left of the current frame (we point to the lower-left),
						// thus the need for a fixed Y.
						//
						(*array).Position.X = translationX + (a * x1 + b * y2);
						(*array).Position.Y = translationY + (c * x1 + d * y2);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x1 + b * y1);
						(*array).Position.Y = translationY + (c * x1 + d * y1);
						(*array).TextureCoordinates.X = tx1;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y1);
						(*array).Position.Y = translationY + (c * x2 + d * y1);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty1;
						(*array).Color = colorF;
						++array;

						(*array).Position.X = translationX + (a * x2 + b * y2);
						(*array).Position.Y = translationY + (c * x2 + d * y2);
						(*array).TextureCoordinates.X = tx2;
						(*array).TextureCoordinates.Y = ty2;
						(*array).Color = colorF;
						++array;

						++start;
					}
				}
			}
		}
	}
}

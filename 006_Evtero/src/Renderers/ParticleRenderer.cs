/*
 * Writes each particle of a particle system as a textured, tinted quad straight into a quad render
 * buffer taken from the batch state manager. Each particle picks a sheet frame from its frame
 * counter, multiplies its color by the caller's color, and scales the frame so its full size maps
 * to the particle size. The four corners are then rotated about the particle center, placed at
 * position plus the particle's position and emit position.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using VertexLayout = Evtero.Graphics.VertexLayout;
using Evtero.Particles;
using Evtero.Utils;

namespace Evtero.Renderers
{
	public class ParticleRenderer
	{
		public Graphics.SpriteFrameSheet SpriteFrameSheet;
		public IParticleSystem ParticleSystem;

		public ParticleRenderer(IParticleSystem particleSystem)
		{
			ParticleSystem = particleSystem;
		}

		public unsafe void Render(Vector2D position, ColorF color, BatchStateManager batcher)
		{
			if (SpriteFrameSheet == null)
				return;
			Texture2D texture = SpriteFrameSheet.Texture;
			int count = ParticleSystem.ParticleCount;

			// The buffer is prepared for count quads, and AllocBuffer returns a raw pointer that
			// the loop advances by four vertices per particle.
			var buffer = batcher.UseQuadRenderBuffer(VertexLayout.LayoutPosition2DColorFTexture.IntType);
			buffer.PrepareBuffer(texture, count);
			var ptr = (VertexPosition2DColorFTexture*)buffer.AllocBuffer(count);

			Particle[] particleArray = ParticleSystem.Particles;
			ColorF c = ColorF.White;
			int sheetFrameCount = SpriteFrameSheet.FrameCount;
			double sheetInverseFrameCount = SpriteFrameSheet.InverseFrameCount;

			for (int i = 0; i < count; i++)
			{
				Particle particle = particleArray[i];
				// A negative result is shifted up by the frame count, so if Mod yields -1 with 8
				// frames, the frame becomes 7.
				int frame = MathHelper.Mod((int)particle.Frame, sheetFrameCount, sheetInverseFrameCount);
				if (frame < 0)
					frame += sheetFrameCount;

				c.R = particle.Color.R * color.R;
				c.G = particle.Color.G * color.G;
				c.B = particle.Color.B * color.B;
				c.A = particle.Color.A * color.A;

				SpriteFrame f = SpriteFrameSheet.FrameArray[frame];

				// The scale maps the frame's Width and Height to Size, and corners start at -s
				// from the center. For example, Size 16 on a 32-wide frame gives scaleW 0.5 and s
				// 8, so x1 = -8 + Offset.X * 0.5.
				float scaleW = particle.Size * f.InverseWidth;
				float scaleH = particle.Size * f.InverseHeight;
				float s = particle.Size * 0.5f;

				float x1 = -s + f.Offset.X * scaleW;
				float y1 = -s + f.Offset.Y * scaleH;
				float x2 = -s + f.SourceWidth * scaleW + f.Offset.X * scaleW;
				float y2 = -s + f.SourceHeight * scaleH + f.Offset.Y * scaleH;
				float x0 = position.X + particle.Position.X + particle.EmitPosition.X;
				float y0 = position.Y + particle.Position.Y + particle.EmitPosition.Y;

				float m = MathHelper.ToRadians(particle.Rotate);
				float cos = MathHelper.Cos(m);
				float sin = MathHelper.Sin(m);

				float u1 = f.U1;
				float v1 = f.V1;
				float u2 = f.U2;
				float v2 = f.V2;

				// The corners (x1,y2), (x1,y1), (x2,y1) and (x2,y2) carry matching UVs. Each is
				// rotated with cos and sin and then translated to x0, y0.
				ptr->Position.X = x0 + (cos * x1 + -sin * y2);
				ptr->Position.Y = y0 + (sin * x1 + cos * y2);
				ptr->TextureCoordinates.X = u1;
				ptr->TextureCoordinates.Y = v2;
				ptr->Color = c;
				ptr++;

				ptr->Position.X = x0 + (cos * x1 + -sin * y1);
				ptr->Position.Y = y0 + (sin * x1 + cos * y1);
				ptr->TextureCoordinates.X = u1;
				ptr->TextureCoordinates.Y = v1;
				ptr->Color = c;
				ptr++;

				ptr->Position.X = x0 + (cos * x2 + -sin * y1);
				ptr->Position.Y = y0 + (sin * x2 + cos * y1);
				ptr->TextureCoordinates.X = u2;
				ptr->TextureCoordinates.Y = v1;
				ptr->Color = c;
				ptr++;

				ptr->Position.X = x0 + (cos * x2 + -sin * y2);
				ptr->Position.Y = y0 + (sin * x2 + cos * y2);
				ptr->TextureCoordinates.X = u2;
				ptr->TextureCoordinates.Y = v2;
				ptr->Color = c;
				ptr++;
			}
		}
	}
}

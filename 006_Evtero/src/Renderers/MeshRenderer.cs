/*
 * Draws the current interpolated mesh with one texture through a mesh batch; nothing is drawn
 * until the interpolator holds a mesh.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
	public class MeshRenderer
	{
		public readonly MeshInterpolator MeshInterpolator;
		public Texture2D Texture;

		public MeshRenderer()
		{
			MeshInterpolator = new MeshInterpolator();
		}

		public void Draw(Vector2D position, Vector2D origin, Matrix2D transform, Color color, IMeshBatch meshBatch)
		{
			var mesh = MeshInterpolator.Mesh;
			if (mesh != null)
			{
				RenderMesh renderMesh = MeshInterpolator.GetRenderMesh();
				// The batch is sized from the render mesh's index and position counts before the
				// mesh is added.
				meshBatch.BeginBatch(renderMesh.PrimitiveType, Texture, renderMesh.Indices.Length, renderMesh.Positions.Length);
				meshBatch.AddMesh(renderMesh, position, origin, transform, color);
			}
		}
	}
}

/*
 * Draws the current interpolated skinned mesh with one texture through a mesh batch, posed by
 * BoneModels. Nothing is drawn unless both the mesh and BoneModels are set.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Models;

namespace Evtero.Renderers
{
	public class SkinnedMeshRenderer
	{
		public readonly SkinnedMeshInterpolator SkinnedMeshInterpolator;
		public Texture2D Texture;
		public TransformModel[] BoneModels;

		public SkinnedMeshRenderer()
		{
			SkinnedMeshInterpolator = new SkinnedMeshInterpolator();
		}

		public void Draw(Color color, IMeshBatch meshBatch)
		{
			var skinnedMesh = SkinnedMeshInterpolator.SkinnedMesh;
			if (skinnedMesh != null && BoneModels != null)
			{
				RenderSkinnedMesh renderMesh = SkinnedMeshInterpolator.GetRenderMesh();
				// The batch capacity comes from the render mesh's index and position counts.
				meshBatch.BeginBatch(renderMesh.PrimitiveType, Texture, renderMesh.Indices.Length, renderMesh.Positions.Length);
				meshBatch.AddSkinnedMesh(renderMesh, BoneModels, color);
			}
		}
	}
}

/*
 * Pairs a skinned mesh with the name of its texture, and both references are fixed at
 * construction.
 */
using Evtero.Graphics;

namespace Evtero.Resource.SkinnedMesh
{
	public class TexturedSkinnedMeshResource
	{
		public readonly string TextureName;

		public readonly Evtero.Graphics.SkinnedMesh SkinnedMesh;

		public TexturedSkinnedMeshResource(string textureName, Evtero.Graphics.SkinnedMesh skinnedMesh)
		{
			TextureName = textureName;
			SkinnedMesh = skinnedMesh;
		}
	}
}

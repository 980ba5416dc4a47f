/*
 * Transforms meshes on the CPU and writes them into an indexed primitive render buffer. Each Add
 * method reserves index and vertex space with AllocBuffer. It then rebases the mesh's local
 * indices by BaseVertex and writes vertices already moved into their final positions. Plain meshes
 * use one origin, one 2x2 matrix and one destination, while skinned meshes blend each vertex from
 * several bone transforms by weight. Begin or BeginBatch selects the buffer, and PrepareNextBatch
 * declares the primitive type, texture and counts before each mesh is added.
 */
using Evtero.Graphics.States;
using Evtero.Models;

namespace Evtero.Graphics.Batching
{
	public unsafe class MeshBatch : IMeshBatch
	{
		readonly BatchStateManager _batcher;
		/// <summary>
		/// Null until Begin or BeginBatch runs.
		/// </summary>
		IPrimitiveRenderBuffer _renderBuffer;

		public MeshBatch(BatchStateManager batcher)
		{
			_batcher = batcher;
		}

		public RenderSupport RenderSupport
		{
			get { return _renderBuffer.RenderSupport; }
		}

		public void Begin()
		{
			_renderBuffer = _batcher.UsePrimitiveRenderBuffer(VertexLayout.LayoutPosition2DColorTexture.IntType);
		}

		public void BeginBatch(PrimitiveType primitiveType, Texture2D texture, int indicesCount, int verticesCount)
		{
			_renderBuffer = _batcher.UsePrimitiveRenderBuffer(VertexLayout.LayoutPosition2DColorTexture.IntType);
			_renderBuffer.PrepareBuffer(primitiveType, texture, indicesCount, verticesCount);
		}

		public void PrepareNextBatch(PrimitiveType primitiveType, Texture2D texture, int indicesCount, int verticesCount)
		{
			_renderBuffer.PrepareBuffer(primitiveType, texture, indicesCount, verticesCount);
		}

		public void AddMesh(ushort[] indexArray, Vector2D[] vertexArray, Vector2D dest, Vector2D origin, Matrix2D transform, Color color)
		{
			var mesh = _renderBuffer.AllocBuffer(indexArray.Length, vertexArray.Length);
			var indicesPtr = (ushort*)mesh.Indices;
			// BaseVertex is the absolute index of the first reserved vertex, so local index 0 must
			// map to it: with BaseVertex 120, local index 2 is written as 122. Sums above 65535
			// wrap in the ushort cast.
			var startVertex = mesh.BaseVertex;

			for (int i = 0; i < indexArray.Length; i++ )
			{
				*indicesPtr++ = (ushort) (indexArray[i] + startVertex);
			}

			var verticesPtr = (VertexPosition2DColorTexture*)mesh.Vertices;

			// Each vertex becomes dest + M·(v − origin): v = (10,0), origin = (5,0), an identity
			// matrix and dest = (100,100) give (105,100).
			for (int i = 0; i < vertexArray.Length; i++)
			{
				var vx = vertexArray[i].X - origin.X;
				var vy = vertexArray[i].Y - origin.Y;

				verticesPtr->Position.X = dest.X + (transform.A * vx + transform.B * vy);
				verticesPtr->Position.Y = dest.Y + (transform.C * vx + transform.D * vy);
				verticesPtr->Color = color;

				verticesPtr++;
			}
		}

		public void AddMesh(RenderMesh mesh, Vector2D position, Vector2D origin, Matrix2D transform, Color color)
		{
			var indexArray = mesh.Indices;
			var vertexArray = mesh.Positions;
			var textureCoords = mesh.TextureCoordinates;

			var buffer = _renderBuffer.AllocBuffer(indexArray.Length, vertexArray.Length);
			var indicesPtr = (ushort*)buffer.Indices;
			var startVertex = buffer.BaseVertex;

			for (int i = 0; i < indexArray.Length; i++)
			{
				*indicesPtr++ = (ushort)(indexArray[i] + startVertex);
			}

			var verticesPtr = (VertexPosition2DColorTexture*)buffer.Vertices;

			for (int i = 0; i < vertexArray.Length; i++)
			{
				var vx = vertexArray[i].X - origin.X;
				var vy = vertexArray[i].Y - origin.Y;

				verticesPtr->Position.X = position.X + (transform.A * vx + transform.B * vy);
				verticesPtr->Position.Y = position.Y + (transform.C * vx + transform.D * vy);
				// Texture coordinates are indexed per vertex, so the array needs at least as many
				// entries as Positions.
				verticesPtr->TextureCoordinates = textureCoords[i];
				verticesPtr->Color = color;

				verticesPtr++;
			}
		}

		public void AddSkinnedMesh(RenderSkinnedMesh mesh, TransformModel[] boneModels, Color color)
		{
			var indexArray = mesh.Indices;
			var vertexArray = mesh.Positions;
			var textureCoords = mesh.TextureCoordinates;
			var skinnedVertices = mesh.SkinnedVertices;
			var boneVertices = mesh.BoneVertices;

			var buffer = _renderBuffer.AllocBuffer(indexArray.Length, vertexArray.Length);
			var indicesPtr = (ushort*)buffer.Indices;
			var startVertex = buffer.BaseVertex;

			for (int i = 0; i < indexArray.Length; i++)
			{
				*indicesPtr++ = (ushort)(indexArray[i] + startVertex);
			} 

			var verticesPtr = (VertexPosition2DColorTexture*)buffer.Vertices;
			int vertexIndex = 0;
			int boneVertexIndex = 0;

			// boneVertexIndex walks boneVertices contiguously across all vertices. Each skinned
			// vertex consumes its BoneVertexCount consecutive entries: counts of 2 and 3 mean
			// vertex 0 uses entries 0–1 and vertex 1 uses entries 2–4.
			while (vertexIndex < skinnedVertices.Length)
			{
				var skVertex = skinnedVertices[vertexIndex];
				var skVertexCount = skVertex.BoneVertexCount;

				var boneIndex = boneVertexIndex + skVertexCount;

				float x = 0f;
				float y = 0f;

				for (; boneVertexIndex < boneIndex; boneVertexIndex++)
				{
					var bVertex = boneVertices[boneVertexIndex];

					var model = boneModels[bVertex.BoneIndex];

					var position = model.worldPosition;
					var transform = model.worldTransform;
					var origin = model.origin;

					// Positions is read by bone-vertex entry, not by output vertex, so it holds
					// one position for each bone influence.
					var vx = vertexArray[boneVertexIndex].X - origin.X;
					var vy = vertexArray[boneVertexIndex].Y - origin.Y;
						
					// The result is a weighted sum of each bone's transformed position: weights
					// 0.25 and 0.75 on results (0,0) and (8,4) give (6,3). Weights are not
					// normalized here.
					x += (vx * transform.A + vy * transform.B + position.X) * bVertex.Weight;
					y += (vx * transform.C + vy * transform.D + position.Y) * bVertex.Weight;
				}

				verticesPtr->Position.X = x;
				verticesPtr->Position.Y = y;
				// The texture coordinate is taken per output vertex, using vertexIndex rather than
				// boneVertexIndex.
				verticesPtr->TextureCoordinates = textureCoords[vertexIndex];
				verticesPtr->Color = color;

				verticesPtr++;
				vertexIndex++;
			}
		}
	}
}

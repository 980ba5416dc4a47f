/*
 * Builds render-ready geometry and the GPU-side support objects for a 2D renderer. Two mesh
 * interpolators keep a cached render mesh and recompute only what their dirty flags name, adding
 * an interpolated frame offset to each base position and UV. LevelDescription and MipmapArray
 * describe texture mip chains, while the frame classes precompute texture coordinates for sprites
 * and nine-patch slices. The comparers decide which descriptions share a cached program or state.
 * RenderSupport wires managers, default states, default programs, per-layout buffers and batches
 * in a fixed order, picks buffer writers from device capabilities, and disposes what it built.
 */
using System;
using System.Collections.Generic;

using Evtero.Utils;

namespace Evtero.Graphics
{
    #region Generated Interpolators

    #region MeshInterpolator

    /// <summary>
    /// Turns a Mesh into a RenderMesh by blending two animation frames of per-vertex offsets and
    /// adding them to the base vertex data; frame indices, amounts and flags are fields of the base
    /// class.
    /// </summary>
    public class MeshInterpolator : BaseMeshInterpolator
    {
        /// <summary>
        /// _renderMesh is the cached result; it is returned unchanged until some flag in _dirty is
        /// set again.
        /// </summary>
        Mesh _mesh;
        RenderMesh _renderMesh;

        public Mesh Mesh
        {
            get
            {
                return _mesh;
            }
            // Assigning any mesh, even the same one, ORs in DirtyFlags.All, so the next
            // GetRenderMesh call takes its recompute path.
            set
            {
                _mesh = value;
                _dirty |= DirtyFlags.All;
            }
        }

        /// <summary>
        /// Does no work and returns the same instance when no flag is set. A mesh must be assigned
        /// first, and the first call needs the Mesh flag set so that _renderMesh exists before the
        /// position and UV blocks write into it.
        /// </summary>
        public RenderMesh GetRenderMesh()
        {
            if (_dirty != DirtyFlags.None)
            {
                MeshVertex[] vertices = _mesh.Vertices;
                if ((_dirty & DirtyFlags.Mesh) != DirtyFlags.None)
                {
                    // Indices is the mesh's own array, assigned by reference. A caller still
                    // holding an earlier RenderMesh keeps the old arrays after a rebuild.
                    _renderMesh = new RenderMesh()
                    {
                        PrimitiveType = _mesh.PrimitiveType,
                        Indices = _mesh.Indices,
                        Positions = new Vector2D[vertices.Length],
                        TextureCoordinates = new Vector2D[vertices.Length]
                    };
                }

                if ((_dirty & DirtyFlags.Position) != DirtyFlags.None)
                {
                    // A negative frame index selects ZeroVectorsArray in place of a frame. Every
                    // array chosen here must hold at least one entry per vertex, because it is
                    // indexed by vertex.
                    Vector2D[] s = _startPosition < 0 ? ZeroVectorsArray : _mesh.PositionFrames[_startPosition];
                    Vector2D[] d = _endPosition < 0 ? ZeroVectorsArray : _mesh.PositionFrames[_endPosition];
                    Vector2D[] dst = _renderMesh.Positions;
                    for (int i = 0; i < vertices.Length; i++)
                    {
                        Vector2D pos = vertices[i].Position;
                        Vector2D sv = s[i];
                        Vector2D dv = d[i];
                        // The amount moves the offset from the start frame toward the end frame:
                        // with pos.X 10, sv.X 2, dv.X 6 and amount 0.25, the result is 10 + 2 + 4
                        // * 0.25 = 13. An amount of 0 gives the start offset and 1 gives the end
                        // offset.
                        dst[i].X = pos.X + sv.X + (dv.X - sv.X) * _amountPosition;
                        dst[i].Y = pos.Y + sv.Y + (dv.Y - sv.Y) * _amountPosition;
                    }
                }

                if ((_dirty & DirtyFlags.TextureCoordinates) != DirtyFlags.None)
                {
                    // UVs use their own frame indices and amount, so texture animation can run
                    // independently of position animation.
                    Vector2D[] s = _startUv < 0 ? ZeroVectorsArray : _mesh.UvFrames[_startUv];
                    Vector2D[] d = _endUv < 0 ? ZeroVectorsArray : _mesh.UvFrames[_endUv];
                    Vector2D[] dst = _renderMesh.TextureCoordinates;
                    for (int i = 0; i < vertices.Length; i++)
                    {
                        Vector2D uv = vertices[i].Uv;
                        Vector2D sv = s[i];
                        Vector2D dv = d[i];
                        dst[i].X = uv.X + sv.X + (dv.X - sv.X) * _amountUv;
                        dst[i].Y = uv.Y + sv.Y + (dv.Y - sv.Y) * _amountUv;
                    }
                }

                // Clearing only after both blocks lets one call serve a mesh change, a position
                // change and a UV change together.
                _dirty = DirtyFlags.None;
            }
            return _renderMesh;
        }
    }

    #endregion

    #region SkinnedMeshInterpolator

    /// <summary>
    /// Does the same job for skinned meshes. Positions are computed per bone vertex and texture
    /// coordinates per skinned vertex, so the two output arrays can differ in length.
    /// </summary>
    public class SkinnedMeshInterpolator : BaseMeshInterpolator
    {
        SkinnedMesh _mesh;
        RenderSkinnedMesh _renderMesh;

        public SkinnedMesh SkinnedMesh
        {
            get
            {
                return _mesh;
            }
            set
            {
                _mesh = value;
                _dirty |= DirtyFlags.All;
            }
        }

        public RenderSkinnedMesh GetRenderMesh()
        {
            if (_dirty != DirtyFlags.None)
            {
                BoneVertex[] boneVertices = _mesh.BoneVertices;
                SkinnedVertex[] vertices = _mesh.SkinnedVertices;
                if ((_dirty & DirtyFlags.Mesh) != DirtyFlags.None)
                {
                    // Positions has one entry per bone vertex and TextureCoordinates one per
                    // skinned vertex. BoneVertices and SkinnedVertices are the mesh's arrays,
                    // assigned by reference.
                    _renderMesh = new RenderSkinnedMesh()
                    {
                        PrimitiveType = _mesh.PrimitiveType,
                        Indices = _mesh.Indices,
                        Positions = new Vector2D[boneVertices.Length],
                        TextureCoordinates = new Vector2D[vertices.Length],
                        BoneVertices = boneVertices,
                        SkinnedVertices = vertices
                    };
                }

                if ((_dirty & DirtyFlags.Position) != DirtyFlags.None)
                {
                    // Position frames here are indexed by bone-vertex index, not skinned-vertex
                    // index, so each frame needs an entry for every bone vertex that the loop
                    // reaches.
                    Vector2D[] s = _startPosition < 0 ? ZeroVectorsArray : _mesh.PositionFrames[_startPosition];
                    Vector2D[] d = _endPosition < 0 ? ZeroVectorsArray : _mesh.PositionFrames[_endPosition];
                    Vector2D[] dst = _renderMesh.Positions;
                    // boneIndex carries over between skinned vertices, because each skinned vertex
                    // owns the next BoneVertexCount consecutive bone vertices. With counts 2 and
                    // 3, vertex 0 covers bone vertices 0-1 and vertex 1 covers 2-4. Bone vertices
                    // beyond the sum of all counts are not written.
                    for (int vertIndex = 0, boneIndex = 0; vertIndex < vertices.Length; vertIndex++)
                    {
                        SkinnedVertex sv = vertices[vertIndex];
                        for (int endIndex = sv.BoneVertexCount + boneIndex; boneIndex < endIndex; boneIndex++)
                        {
                            Vector2D svv = s[boneIndex];
                            Vector2D dvv = d[boneIndex];
                            Vector2D pos = boneVertices[boneIndex].Position;
                            // Same blend as in MeshInterpolator, applied to the bone vertex's base
                            // position.
                            dst[boneIndex].X = pos.X + svv.X + (dvv.X - svv.X) * _amountPosition;
                            dst[boneIndex].Y = pos.Y + svv.Y + (dvv.Y - svv.Y) * _amountPosition;
                        }
                    }
                }

                if ((_dirty & DirtyFlags.TextureCoordinates) != DirtyFlags.None)
                {
                    // UV frames are indexed per skinned vertex, matching TextureCoordinates.
                    Vector2D[] s = _startUv < 0 ? ZeroVectorsArray : _mesh.UvFrames[_startUv];
                    Vector2D[] d = _endUv < 0 ? ZeroVectorsArray : _mesh.UvFrames[_endUv];
                    Vector2D[] dst = _renderMesh.TextureCoordinates;
                    for (int vertIndex = 0; vertIndex < vertices.Length; vertIndex++)
                    {
                        Vector2D uv = vertices[vertIndex].Uv;
                        Vector2D sv = s[vertIndex];
                        Vector2D dv = d[vertIndex];
                        dst[vertIndex].X = uv.X + sv.X + (dv.X - sv.X) * _amountUv;
                        dst[vertIndex].Y = uv.Y + sv.Y + (dv.Y - sv.Y) * _amountUv;
                    }
                }

                // Clearing here means later calls return the cached skinned mesh until a setter
                // marks it dirty again.
                _dirty = DirtyFlags.None;
            }
            return _renderMesh;
        }
    }

    #endregion

    #endregion


    #region Common

    /// <summary>
    /// Size and row pitch of one mip level.
    /// </summary>
    public struct LevelDescription
    {
        public int Width;
        public int Height;
        public int Pitch;

        /// <summary>
        /// A levelCount of 0 asks for a full chain down to 1x1 along the larger side. For 256x64,
        /// log2(256) = 8 gives 9 levels: widths 256 down to 1, heights 64, 32, 16, 8, 4, 2, 1, 1,
        /// 1. For 300 wide, log2 is about 8.23, which truncates to 8 and also gives 9 levels.
        /// </summary>
        public static LevelDescription[] Make(SurfaceFormat format, int width, int height, int levelCount)
        {
            if (levelCount == 0)
                levelCount = (int)Math.Log(width > height ? width : height, 2) + 1;
            LevelDescription[] result = new LevelDescription[levelCount];
            for (int i = 0; i < result.Length; i++)
            {
                // Clamping after each halving keeps the smaller side at 1 while the larger side
                // keeps shrinking; this also lifts a zero or negative input size to 1.
                if (width < 1)
                    width = 1;
                if (height < 1)
                    height = 1;

                result[i].Width = width;
                result[i].Height = height;
                // Pitch is the byte size of a single row, taken from Texture.SurfaceSize with a
                // height of 1 for this level's width.
                result[i].Pitch = Texture.SurfaceSize(format, width, 1);

                // The shift halves the size and rounds down, so 5 becomes 2.
                width = width >> 1;
                height = height >> 1;
            }
            return result;
        }
    }

    /// <summary>
    /// Pairs the level descriptions with an optional pixel pointer per level; a null Data means no
    /// pixel data is attached.
    /// </summary>
    public struct MipmapArray
    {
        public readonly LevelDescription[] Descriptions;
        public readonly IntPtr[] Data;

        /// <summary>
        /// Levels with no pixel data yet.
        /// </summary>
        public MipmapArray(LevelDescription[] descriptions)
            : this(descriptions, null)
        {
        }

        /// <summary>
        /// When data is given it must have exactly one pointer per level. Both arrays are stored by
        /// reference, not copied.
        /// </summary>
        public MipmapArray(LevelDescription[] descriptions, IntPtr[] data)
        {
            if (data != null)
                if (descriptions.Length != data.Length)
                    throw new ArgumentException("Arrays size must be equals");
            this.Descriptions = descriptions;
            this.Data = data;
        }

        /// <summary>
        /// Builds a single-level array. IntPtr.Zero becomes a null Data, so "no pixels" is
        /// represented the same way as with the one-argument constructor.
        /// </summary>
        public static MipmapArray Make(SurfaceFormat format, int width, int height, IntPtr data)
        {
            return new MipmapArray(new LevelDescription[] 
                { 
                    new LevelDescription() { Width = width, Height = height, Pitch = Texture.SurfaceSize(format, width, 1) } 
                }, 
                data == IntPtr.Zero ? null : new IntPtr[] { data });
        }
    }

    #endregion

    #region Polyline

    /// <summary>
    /// A polyline vertex with a color; the one-argument constructor uses white.
    /// </summary>
    public struct PolylineDataItem
    {
        public Vector2D Point;
        public Color Color;

        public PolylineDataItem(Vector2D point) : this(point, Color.White) { }

        public PolylineDataItem(Vector2D point, Color color)
        {
            Point = point;
            Color = color;
        }

        /// <summary>
        /// Returns the distance between the two points, computed by Vector2D.Distance.
        /// </summary>
        public float DestinationTo(Vector2D other)
        {
            return Vector2D.Distance(Point, other);
        }

        public float DestinationTo(PolylineDataItem other)
        {
            return DestinationTo(other.Point);
        }

        /// <summary>
        /// Returns the direction from this point toward other, in radians. Equal X coordinates
        /// bypass Atan2: other with smaller Y gives -π/2, and anything else gives +π/2, including
        /// identical points, where Atan2(0, 0) would return 0. For example, from (0,0) to (1,1) the
        /// result is π/4.
        /// </summary>
        public float AngleTo(Vector2D other)
        {
            if (other.X == Point.X)
                return Point.Y > other.Y ? -(float)(Math.PI / 2) : (float)(Math.PI / 2);
            return (float)Math.Atan2((other.Y - Point.Y), (other.X - Point.X));
        }

        public float AngleTo(PolylineDataItem other)
        {
            return AngleTo(other.Point);
        }
    }

    /// <summary>
    /// With params, an array passed as the argument is stored itself rather than a copy, so later
    /// edits by the caller show through.
    /// </summary>
    public struct PolylineData
    {
        public readonly PolylineDataItem[] Points;

        public PolylineData(params PolylineDataItem[] args)
        {
            Points = args;
        }
    }

    /// <summary>
    /// Groups several polylines; the params array is held as given.
    /// </summary>
    public class PolylineSheet
    {
        public readonly PolylineData[] Lines;

        public PolylineSheet(params PolylineData[] args)
        {
            Lines = args;
        }
    }

    #endregion

    #region ProgramManager

    /// <summary>
    /// Two program descriptions are the same when both the defines bitmask and the type match.
    /// </summary>
    public class ProgramComparer : IEqualityComparer<ProgramDescription>
    {
        public bool Equals(ProgramDescription x, ProgramDescription y)
        {
            return x.Defines == y.Defines && x.Type == y.Type;
        }

        public int GetHashCode(ProgramDescription obj)
        {
            // Casting the ulong defines to int keeps only the low 32 bits in the default unchecked
            // context. Masks that differ only in the high bits therefore share a hash bucket, but
            // Equals still tells them apart.
            return (int)obj.Defines ^ obj.Type.GetHashCode();
        }
    }

    /// <summary>
    /// Caches shader programs keyed by ProgramDescription and uses ProgramComparer to decide which
    /// descriptions count as the same. CreateResource builds the program for a description.
    /// </summary>
    public class ProgramManager : AbstractResourceManager<AbstractProgram, ProgramDescription>
    {
        readonly IProgramFactory _programFactory;

        public readonly IGraphicsDevice Device;

        /// <summary>
        /// The first argument goes only to the base class; RenderSupport passes the platform's
        /// loading-thread environment here.
        /// </summary>
        public ProgramManager(IMarshaller marshaller, IGraphicsDevice device, IProgramFactory programFactory) : base(marshaller, new ProgramComparer())
        {
            Device = device;
            _programFactory = programFactory;
        }

        /// <summary>
        /// T selects the Type part of the key and defines selects the bitmask. Different T with the
        /// same defines therefore yields different cache entries.
        /// </summary>
        public AbstractProgram GetResource<T>(ulong defines) where T : class
        {
            return GetResource(new ProgramDescription() { Defines = defines, Type = typeof(T) });
        }

        protected override AbstractProgram CreateResource(ProgramDescription description)
        {
            // The factory receives the device together with the stored type and defines, so the
            // program is built for this manager's device.
            return _programFactory.CreateProgram(Device, description.Type, description.Defines);
        }
    }

    #endregion

    #region RasterizerStatesManager

    public class RasterizerDescriptionComparer : IEqualityComparer<States.RasterizerDescription>
    {
        public bool Equals(States.RasterizerDescription x, States.RasterizerDescription y)
        {
            // Only the scissor and viewport flags decide equality.
            return x.ScissorTestEnable == y.ScissorTestEnable && x.ViewPortEnable == y.ViewPortEnable;
        }

        public int GetHashCode(States.RasterizerDescription obj)
        {
            // XOR of the two flags yields only 0 or 1, so both-on and both-off share a hash value;
            // Equals separates them.
            int result = obj.ScissorTestEnable ? 1 : 0;
            result ^= obj.ViewPortEnable ? 1 : 0;
            return result;
        }
    }

    /// <summary>
    /// Caches rasterizer states and exposes one prebuilt state for each of the four combinations of
    /// the two flags the comparer checks.
    /// </summary>
    public class RasterizerStatesManager : AbstractStatesManager<States.RasterizerState, States.RasterizerDescription>
    {
        public readonly States.RasterizerState ScissorDisableViewPortDisable;
        public readonly States.RasterizerState ScissorDisableViewPortEnable;
        public readonly States.RasterizerState ScissorEnableViewPortEnable;
        public readonly States.RasterizerState ScissorEnableViewPortDisable;

        /// <summary>
        /// The four fields are fetched through GetResource after the base constructor has run, so
        /// each comes from the manager's cache.
        /// </summary>
        public RasterizerStatesManager(IThreadEnvironment environment, IGraphicsDevice device) :
            base(environment, device, StaticSingleton<RasterizerDescriptionComparer>.Instance)
        {
            ScissorDisableViewPortDisable = GetResource(States.RasterizerDescription.ScissorDisableViewPortDisable);
            ScissorDisableViewPortEnable = GetResource(States.RasterizerDescription.ScissorDisableViewPortEnable);
            ScissorEnableViewPortEnable = GetResource(States.RasterizerDescription.ScissorEnableViewPortEnable);
            ScissorEnableViewPortDisable = GetResource(States.RasterizerDescription.ScissorEnableViewPortDisable);
        }
    }

    #endregion

    #region RenderSupport

    /// <summary>
    /// Owns the graphics objects shared by rendering: state managers, default states and programs,
    /// shared quad buffers, per-layout vertex and index buffers, and the quad and mesh batches.
    /// </summary>
    public class RenderSupport : Disposable
    {
        /// <summary>
        /// 0x10000 is 65536 entries of 16-bit indices for each index buffer.
        /// </summary>
        const int IndexCapacity = 0x10000;

        /// <summary>
        /// VertexMaxCapacity &lt;&lt; 2 gives 43688 vertices; VertexMiddleCapacity * 4 gives 8000.
        /// </summary>
        const int VertexMaxCapacity = 10922;
        const int VertexMiddleCapacity = 2000;
        const int VertexMinCapacity = 500;

        public readonly IGraphicsDevice GraphicsDevice;

        public readonly BlendStatesManager BlendStatesManager;
        public readonly RasterizerStatesManager RasterizerStatesManager;
        public readonly States.RasterizerContextBuilder RasterizerContextBuilder;
        public readonly StencilStatesManager StencilStatesManager;
        public readonly SamplerStatesManager SamplerStatesManager;
        public readonly TextureManager TextureManager;
        public readonly ProgramManager ProgramManager;

        public readonly Buffers.QuadIndices QuadIndices;
        public readonly Buffers.QuadVertices QuadVertices;

        public readonly Batching.BatchStateManager BatchStateManager;
        public readonly Batching.QuadBatch VertexBasedQuadBatch;
        public readonly Batching.InstancedQuadBatch InstanceBasedQuadBatch;

        public readonly IProgramFactory ProgramFactory;
        public readonly EffectFactory EffectFactory;

        public readonly Batching.IQuadRenderBuffer[] QuadRenderBuffers;
        public readonly Batching.IQuadRenderBuffer[] QuadInstancedRenderBuffers;
        public readonly Batching.IPrimitiveRenderBuffer[] PrimitiveRenderBuffers;
        public readonly Batching.IRenderObjectBuffer RenderObjectBuffer;

        public readonly AbstractProgram[] DefaultPrograms;

        public readonly Batching.IQuadBatch QuadBatch;
        public readonly Batching.IMeshBatch MeshBatch;

        public States.BlendState DefaultBlendState;
        public States.SamplerState DefaultSamplerState;
        public States.StencilState DefaultStencilState;
        public States.RasterizerContext DefaultRasterizerContext;
        public States.ProjectionState DefaultProjectionState;

        /// <summary>
        /// Order matters: the managers exist before the default states that read their fields,
        /// ProgramFactory is set before SetupDefaultProgram uses it, and the quad buffers are
        /// filled before BatchStateManager reads one of them.
        /// </summary>
        public RenderSupport(Platform.IPlatform platform)
        {
            GraphicsDevice = platform.GraphicsDevice;

            BlendStatesManager = new BlendStatesManager(platform.LoadingThreadEnvironment, GraphicsDevice);
            RasterizerStatesManager = new RasterizerStatesManager(platform.LoadingThreadEnvironment, GraphicsDevice);
            RasterizerContextBuilder = new States.RasterizerContextBuilder(RasterizerStatesManager);
            StencilStatesManager = new StencilStatesManager(platform.LoadingThreadEnvironment, GraphicsDevice);
            SamplerStatesManager = new SamplerStatesManager(platform.LoadingThreadEnvironment, GraphicsDevice);
            TextureManager = new TextureManager(platform.LoadingThreadEnvironment, GraphicsDevice);
            ProgramManager = new ProgramManager(platform.LoadingThreadEnvironment, GraphicsDevice, platform.ProgramFactory);

            ProgramFactory = platform.ProgramFactory;

            QuadIndices = new Buffers.QuadIndices(GraphicsDevice);
            QuadVertices = new Buffers.QuadVertices(GraphicsDevice);

            // The projection state comes from the device directly, not from a manager.
            DefaultProjectionState = GraphicsDevice.CreateState<States.ProjectionState>(States.ProjectionDescription.Parallel);
            DefaultBlendState = BlendStatesManager.Disabled;
            DefaultSamplerState = SamplerStatesManager.LinearClamp;
            DefaultRasterizerContext = new States.RasterizerContext(RasterizerStatesManager.ScissorDisableViewPortDisable, Rectangle.Empty, ViewPort.Empty);
            DefaultStencilState = StencilStatesManager.Disabled;

            // Programs sit at the slot equal to their defines value, so only values 0 to 31 fit.
            // Slots never set stay null.
            DefaultPrograms = new AbstractProgram[32];

            SetupDefaultProgram(DefaultPrograms, 0);
            SetupDefaultProgram(DefaultPrograms, 2);
            SetupDefaultProgram(DefaultPrograms, 4);

            // Each defines value that is set later under instancing (3, 5, 21, 13, 29) is one of
            // these values plus 1.
            SetupDefaultProgram(DefaultPrograms, 20);
            SetupDefaultProgram(DefaultPrograms, 12);
            SetupDefaultProgram(DefaultPrograms, 28);

            // The buffer arrays are sized by the number of registered descriptions and indexed by
            // description.IntType, so every IntType must be below that count.
            int descriptionCount = VertexLayout.LayoutRegistrator.DefaultVertexDescriptionsRegistrator.Count;

            QuadRenderBuffers = new Batching.IQuadRenderBuffer[descriptionCount];
            PrimitiveRenderBuffers = new Batching.IPrimitiveRenderBuffer[descriptionCount];
            QuadInstancedRenderBuffers = new Batching.IQuadRenderBuffer[descriptionCount];

            RenderObjectBuffer = new Batching.RenderObjectBuffer(this);

            var registrator = VertexLayout.LayoutRegistrator.DefaultVertexDescriptionsRegistrator.Descriptions;
            // When buffer ranges can be mapped, each layout gets one dynamic vertex buffer of
            // 43688 vertices and one 65536-entry index buffer, each behind a MapBufferWriter.
            if ((GraphicsDevice.Info.Capabilities & GraphicsDeviceCapabilities.MapBufferRange) != 0)
            {
                for (int i = 0; i < registrator.Count; i++)
                {
                    VertexLayout.LayoutDescription description = registrator[i];
                    // Stride[0] is the stride of the first stream, the per-vertex data.
                    int stride = description.Stride[0];

                    Buffers.VertexBuffer vb = GraphicsDevice.CreateVertexBuffer(stride, VertexMaxCapacity << 2, Buffers.BufferUsage.Dynamic);
                    Buffers.IBufferWriter vbWriter = new Buffers.MapBufferWriter(GraphicsDevice, vb);

                    Buffers.IndexBuffer ib = GraphicsDevice.CreateIndexBuffer(Buffers.IndexSize.UnsignedShort, IndexCapacity, Buffers.BufferUsage.Dynamic);
                    Buffers.IBufferWriter ibWriter = new Buffers.MapBufferWriter(GraphicsDevice, ib);

                    // The quad buffer and the primitive buffer for a layout share the same vertex
                    // writer and vertex buffer.
                    QuadRenderBuffers[description.IntType] = new Batching.QuadRenderBuffer(this, description, vbWriter);
                    PrimitiveRenderBuffers[description.IntType] = new Batching.PrimitiveRenderBuffer(this, description, ibWriter, vbWriter);
                }
            }
            else
            {
                // Without range mapping, three vertex buffers of 2000, 8000 and 43688 vertices go
                // to a SmartCopyBufferWriter, and the index buffer is written through a
                // CopyBufferWriter.
                for (int i = 0; i < registrator.Count; i++)
                {
                    VertexLayout.LayoutDescription description = registrator[i];
                    int stride = description.Stride[0];

                    Buffers.VertexBuffer vbMinimalCopy = GraphicsDevice.CreateVertexBuffer(stride, VertexMiddleCapacity, Buffers.BufferUsage.Dynamic);
                    Buffers.VertexBuffer vbPartialCopy = GraphicsDevice.CreateVertexBuffer(stride, VertexMiddleCapacity * 4, Buffers.BufferUsage.Dynamic);
                    Buffers.VertexBuffer vbFullCopy = GraphicsDevice.CreateVertexBuffer(stride, VertexMaxCapacity << 2, Buffers.BufferUsage.Dynamic);
                    Buffers.IBufferWriter vbWriter = new Buffers.SmartCopyBufferWriter(vbMinimalCopy, vbPartialCopy, vbFullCopy);

                    Buffers.IndexBuffer ib = GraphicsDevice.CreateIndexBuffer(Buffers.IndexSize.UnsignedShort, IndexCapacity, Buffers.BufferUsage.Dynamic);
                    Buffers.IBufferWriter ibWriter = new Buffers.CopyBufferWriter(ib);

                    QuadRenderBuffers[description.IntType] = new Batching.QuadRenderBuffer(this, description, vbWriter);
                    PrimitiveRenderBuffers[description.IntType] = new Batching.PrimitiveRenderBuffer(this, description, ibWriter, vbWriter);
                }
            }

            EffectFactory = new EffectFactory(this);

            // The batch state manager is bound to the Position2DColorTexture quad buffer, so that
            // layout must be registered for this lookup to find a buffer.
            BatchStateManager = new Batching.BatchStateManager(this, QuadRenderBuffers[VertexLayout.LayoutPosition2DColorTexture.IntType]);
            VertexBasedQuadBatch = new Batching.QuadBatch(BatchStateManager);
            MeshBatch = new Batching.MeshBatch(BatchStateManager);
            // Vertex-based quads are the default; the instancing block below can replace this
            // choice.
            QuadBatch = VertexBasedQuadBatch;

            // With instancing, five more default programs are created and each instanced layout
            // gets a quad buffer. Without it, InstanceBasedQuadBatch stays null and the
            // QuadInstancedRenderBuffers slots stay empty.
            if ((GraphicsDevice.Info.Capabilities & GraphicsDeviceCapabilities.Instancing) != 0)
            {
                SetupDefaultProgram(DefaultPrograms, 3);
                SetupDefaultProgram(DefaultPrograms, 5);
                SetupDefaultProgram(DefaultPrograms, 21);
                SetupDefaultProgram(DefaultPrograms, 13);
                SetupDefaultProgram(DefaultPrograms, 29);

                var regInstanced = VertexLayout.LayoutRegistrator.DefaultVertexDescriptionsRegistrator.InstancedDescriptions;
                for (int i = 0; i < regInstanced.Count; i++)
                {
                    VertexLayout.LayoutDescription description = regInstanced[i];
                    // Stride[1] is the second stream's stride, used for per-instance data. The
                    // three buffers hold 500, 2000 and 10922 entries.
                    int stride = description.Stride[1];

                    Buffers.VertexBuffer vbMinimalCopy = GraphicsDevice.CreateVertexBuffer(stride, VertexMinCapacity, Buffers.BufferUsage.Dynamic);
                    Buffers.VertexBuffer vbPartialCopy = GraphicsDevice.CreateVertexBuffer(stride, VertexMiddleCapacity, Buffers.BufferUsage.Dynamic);
                    Buffers.VertexBuffer vbFullCopy = GraphicsDevice.CreateVertexBuffer(stride, VertexMaxCapacity, Buffers.BufferUsage.Dynamic);
                    Buffers.SmartCopyBufferWriter vbWriter = new Buffers.SmartCopyBufferWriter(vbMinimalCopy, vbPartialCopy, vbFullCopy);

                    QuadInstancedRenderBuffers[description.IntType] = new Batching.InstancedQuadRenderBuffer(this, description, vbWriter);
                }

                InstanceBasedQuadBatch = new Batching.InstancedQuadBatch(BatchStateManager);
                // From here on QuadBatch points at the instanced batch, while VertexBasedQuadBatch
                // remains available.
                QuadBatch = InstanceBasedQuadBatch;
            }
        }


        /// <summary>
        /// The ulong defines serves as the array index, which C# allows; a value of 32 or more
        /// throws IndexOutOfRangeException.
        /// </summary>
        private void SetupDefaultProgram(AbstractProgram[] programsArray, ulong defines)
        {
            programsArray[defines] = ProgramFactory.CreateProgram<IBaseProgram>(GraphicsDevice, defines);
        }

        /// <summary>
        /// Disposes the managers, the shared quad buffers, every filled per-layout buffer and every
        /// default program. Null checks skip slots that were never set, such as instanced buffers
        /// on devices without instancing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BlendStatesManager.Dispose();
                RasterizerStatesManager.Dispose();
                StencilStatesManager.Dispose();
                SamplerStatesManager.Dispose();
                TextureManager.Dispose();
                ProgramManager.Dispose();
                QuadIndices.Dispose();
                QuadVertices.Dispose();
                for (int i = 0; i < QuadRenderBuffers.Length; i++)
                    if (QuadRenderBuffers[i] != null)
                        QuadRenderBuffers[i].Dispose();
                for (int i = 0; i < PrimitiveRenderBuffers.Length; i++)
                    if (PrimitiveRenderBuffers[i] != null)
                        PrimitiveRenderBuffers[i].Dispose();
                for (int i = 0; i < QuadInstancedRenderBuffers.Length; i++)
                    if (QuadInstancedRenderBuffers[i] != null)
                        QuadInstancedRenderBuffers[i].Dispose();
                for (int i = 0; i < DefaultPrograms.Length; i++)
                    if (DefaultPrograms[i] != null)
                        DefaultPrograms[i].Dispose();
            }
        }
    }

    #endregion

    #region RenderTarget2D

    /// <summary>
    /// 2D-texture supports rendering
    /// </summary>
    public abstract class RenderTarget2D : Texture2D
    {
        /// <summary>
        /// Passes all arguments to Texture2D unchanged.
        /// </summary>
        protected RenderTarget2D(IGraphicsDevice device, SurfaceFormat format, LevelDescription[] levelDescriptions, bool premultipliedAlpha)
            : base(device, format, levelDescriptions, premultipliedAlpha)
        { }
    }

    #endregion

    #region SamplerStatesManager

    /// <summary>
    /// Two sampler descriptions are the same when both address modes and both filters match; only
    /// these four fields decide identity.
    /// </summary>
    public class SamplerDescriptionComparer : IEqualityComparer<States.SamplerDescription>
    {
        public bool Equals(States.SamplerDescription x, States.SamplerDescription y)
        {
            return x.AddressModeU == y.AddressModeU && x.AddressModeV == y.AddressModeV && x.MagFilter == y.MagFilter && x.MinFilter == y.MinFilter;
        }

        public int GetHashCode(States.SamplerDescription obj)
        {
            // The XOR of the four enum values is used as a hash; equal descriptions always hash
            // the same.
            return (int)obj.AddressModeU ^ (int)obj.AddressModeV ^ (int)obj.MagFilter ^ (int)obj.MinFilter;
        }
    }

    /// <summary>
    /// Caches sampler states and exposes the linear-clamp and nearest-clamp states prebuilt at
    /// construction.
    /// </summary>
    public class SamplerStatesManager : AbstractStatesManager<States.SamplerState, States.SamplerDescription>
    {
        public readonly States.SamplerState LinearClamp;
        public readonly States.SamplerState NearestClamp;

        public SamplerStatesManager(IThreadEnvironment environment, IGraphicsDevice device) :
            base(environment, device, StaticSingleton<SamplerDescriptionComparer>.Instance)
        {
            LinearClamp = GetResource(States.SamplerDescription.LinearClamp);
            NearestClamp = GetResource(States.SamplerDescription.NearestClamp);
        }
    }

    #endregion

    #region SkinnedMesh

    /// <summary>
    /// Immutable holder of skinned geometry whose arrays are kept by reference.
    /// SkinnedMeshInterpolator indexes PositionFrames entries by bone vertex and UvFrames entries
    /// by skinned vertex.
    /// </summary>
    public class SkinnedMesh
    {
        public readonly PrimitiveType PrimitiveType;
        public readonly int[] Indices;
        public readonly SkinnedVertex[] SkinnedVertices;
        public readonly BoneVertex[] BoneVertices;
        public readonly Vector2D[][] PositionFrames;
        public readonly Vector2D[][] UvFrames;

        public SkinnedMesh(PrimitiveType primitiveType, int[] indices, SkinnedVertex[] skinnedVertices, BoneVertex[] boneVertices,
            Vector2D[][] positionFrames, Vector2D[][] uvFrames)
        {
            PrimitiveType = primitiveType;
            Indices = indices;
            SkinnedVertices = skinnedVertices;
            BoneVertices = boneVertices;
            PositionFrames = positionFrames;
            UvFrames = uvFrames;
        }
    }

    #endregion


    #region TexturedSkinnedMesh

    /// <summary>
    /// Pairs a skinned mesh with a texture and holds one texture reference for its own lifetime.
    /// </summary>
    public class TexturedSkinnedMesh : DisposableResource
    {
        public readonly SkinnedMesh SkinnedMesh;
        public readonly Texture2D Texture;

        public TexturedSkinnedMesh(SkinnedMesh skinnedMesh, Texture2D texture)
        {
            SkinnedMesh = skinnedMesh;
            Texture = texture;
            // This AddReference is balanced by the Release in Dispose(true); a null texture throws
            // here.
            Texture.AddReference();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Texture.Release();
            }
            // The base Dispose still runs on the finalizer path, where the texture is left alone.
            base.Dispose(disposing);
        }
    }

    #endregion

    #region Frames

    /// <summary>
    /// Describes one sprite's region in a texture, with its texture coordinates precomputed.
    /// </summary>
    public class SpriteFrame
    {
        public readonly Point Offset;
        public readonly int Width;
        public readonly int Height;
        public readonly float InverseWidth;
        public readonly float InverseHeight;

        public readonly int SourceX;
        public readonly int SourceY;
        public readonly int SourceWidth;
        public readonly int SourceHeight;

        public readonly float U1;
        public readonly float V1;
        public readonly float U2;
        public readonly float V2;

        /// <summary>
        /// Builds a frame covering a whole width x height texture, so U1 and V1 are 0 and U2 and V2
        /// are 1.
        /// </summary>
        public static SpriteFrame Create(int width, int height)
        {
            return new SpriteFrame(new Rectangle(0, 0, width, height), Point.Zero, new Size(width, height), 1.0f / width, 1.0f / height);
        }

        /// <summary>
        /// Width, Height and their inverses come from dimension, while the UVs come from the source
        /// rectangle scaled by the texture's inverse size. For source (32,0,16,16) in a 128-wide
        /// texture, U1 = 32/128 = 0.25 and U2 = 48/128 = 0.375.
        /// </summary>
        public SpriteFrame(Rectangle sourceRect, Point offset, Size dimension, float texInvWidth, float texInvHeight)
        {
            Offset = offset;
            Width = dimension.Width;
            Height = dimension.Height;
            InverseWidth = 1.0f / Width;
            InverseHeight = 1.0f / Height;
            SourceWidth = sourceRect.Width;
            SourceHeight = sourceRect.Height;
            SourceX = sourceRect.X;
            SourceY = sourceRect.Y;

            U1 = SourceX * texInvWidth;
            V1 = SourceY * texInvHeight;
            U2 = (SourceX + SourceWidth) * texInvWidth;
            V2 = (SourceY + SourceHeight) * texInvHeight;
        }

        public Rectangle SourceRectangle { get { return new Rectangle(SourceX, SourceY, SourceWidth, SourceHeight); } }
        public Size Dimension { get { return new Size(Width, Height); } }
    }

    /// <summary>
    /// Adds nine-patch slicing: the source is split into three columns and three rows, with texture
    /// coordinates at each boundary.
    /// </summary>
    public class NinePatchFrame : SpriteFrame
    {
        public readonly Rectangle NinePatch;

        public readonly float Nu1;
        public readonly float Nv1;
        public readonly float Nu2;
        public readonly float Nv2;
        public readonly float Nu3;
        public readonly float Nv3;
        public readonly float Nu4;
        public readonly float Nv4;

        public readonly int LeftPartWidth;
        public readonly int TopPartHeight;
        public readonly int RightPartWidth;
        public readonly int BottomPartHeight;

        /// <summary>
        /// The NinePatch rectangle is taken relative to Offset. Left width is NinePatch.X -
        /// Offset.X clamped to 0..SourceWidth, the middle is cut so left plus middle fits, and
        /// right is the rest. For SourceWidth 30, Offset.X 0, NinePatch X 10 and Width 8, the parts
        /// are 10, 8 and 12; with Width 25 they are 10, 20 and 0.
        /// </summary>
        public NinePatchFrame(Rectangle sourceRect, Point offset, Size dimension, Rectangle ninePatchRectangle, float texInvWidth, float texInvHeight)
             : base(sourceRect, offset, dimension, texInvWidth, texInvHeight)
        {
            NinePatch = ninePatchRectangle;
            LeftPartWidth = NinePatch.X - Offset.X;
            if (LeftPartWidth < 0)
                LeftPartWidth = 0;
            if (LeftPartWidth > SourceWidth)
                LeftPartWidth = SourceWidth;

            int middlePartWidth = NinePatch.Width;
            if (middlePartWidth + LeftPartWidth > SourceWidth)
                middlePartWidth = SourceWidth - LeftPartWidth;

            RightPartWidth = SourceWidth - (LeftPartWidth + middlePartWidth);

            // Rows follow the same clamping as the columns, using Y, Height and SourceHeight.
            TopPartHeight = NinePatch.Y - Offset.Y;
            if (TopPartHeight < 0)
                TopPartHeight = 0;
            if (TopPartHeight > SourceHeight)
                TopPartHeight = SourceHeight;

            int middlePartHeight = NinePatch.Height;
            if (middlePartHeight + TopPartHeight > SourceHeight)
                middlePartHeight = SourceHeight - TopPartHeight;

            BottomPartHeight = SourceHeight - (TopPartHeight + middlePartHeight);

            // Nu1 to Nu4 are the four column boundaries in texture space. The parts add up to
            // SourceWidth, so Nu1 equals U1 and Nu4 equals U2.
            Nu1 = SourceX * texInvWidth;
            Nu2 = (SourceX + LeftPartWidth) * texInvWidth;
            Nu3 = (SourceX + LeftPartWidth + middlePartWidth) * texInvWidth;
            Nu4 = (SourceX + LeftPartWidth + middlePartWidth + RightPartWidth) * texInvWidth;

            // Nv1 to Nv4 are the row boundaries; Nv1 equals V1 and Nv4 equals V2.
            Nv1 = SourceY * texInvHeight;
            Nv2 = (SourceY + TopPartHeight) * texInvHeight;
            Nv3 = (SourceY + TopPartHeight + middlePartHeight) * texInvHeight;
            Nv4 = (SourceY + TopPartHeight + middlePartHeight + BottomPartHeight) * texInvHeight;
        }
    }

    /// <summary>
    /// A set of frames from one texture, holding one reference on that texture until disposed.
    /// </summary>
    public class SpriteFrameSheet : DisposableResource
    {
        public readonly SpriteFrame[] FrameArray;
        public readonly Texture2D Texture;

        public readonly int FrameCount;
        public readonly double InverseFrameCount;

        /// <summary>
        /// Makes a one-frame sheet covering the whole texture.
        /// </summary>
        public static SpriteFrameSheet Create(Texture2D texture)
        {
            SpriteFrame[] frameArray = new SpriteFrame[] { SpriteFrame.Create(texture.Width, texture.Height) };
            return new SpriteFrameSheet(texture, frameArray);
        }

        public SpriteFrameSheet(Texture2D texture, SpriteFrame[] frameArray)
        {
            Texture = texture;
            Texture.AddReference();
            FrameArray = frameArray;
            FrameCount = frameArray.Length;
            // An empty frame array leaves InverseFrameCount at 0 instead of dividing by zero. With
            // 4 frames it is 0.25.
            if (frameArray.Length != 0)
                InverseFrameCount = 1.0 / FrameCount;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the reference taken in the constructor, but only on explicit disposal.
            if (disposing)
                Texture.Release();
            base.Dispose(disposing);
        }
    }

    #endregion
}

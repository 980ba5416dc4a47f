/*
 * Gathers per-frame profiling figures in static fields: pass timings, a pulsate duration, byte
 * counters for several allocation kinds, node counts and a drawn-area estimate. Each recording
 * method is marked Conditional("PROFILE"), so calls from code compiled without that symbol are
 * removed and readers see the initial values. Per-frame counters grow until EndFrame publishes or
 * resets them. Pass timing needs SetPasses first, then one PassStart and PassEnd pair per pass, in
 * the declared order.
 */
namespace Evtero.Utils {
    public static class PerformanceCollector {
        private static readonly System.Collections.Generic.List<string> _loadedContentManagers = new System.Collections.Generic.List<string>();
        /// <summary>
        /// One stopwatch serves both pass and pulsate timing, so a pulsate measured between
        /// PassStart and PassEnd restarts the pass clock.
        /// </summary>
        private static readonly System.Diagnostics.Stopwatch Watch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// These are the names given to SetPasses, and index i matches PassTimings[i].
        /// </summary>
        public static string[] Passes;
        private static double[] _passTimings;
        private static double _pulsateDuration;
        private static int _textureAlloc;
        private static int _binkAlloc;
        private static float _drawingPixels;
        /// <summary>
        /// Holds the running sum for the frame being drawn, which EndFrame moves into
        /// _drawingPixels so readers see the last complete frame.
        /// </summary>
        private static float _curDrawingPixels;
        /// <summary>
        /// Starts at -1 so that the first PassStart of a frame selects slot 0.
        /// </summary>
        private static int _passId = -1;
        private static int _audioBufferAlloc;
        private static int _freeTypeAlloc;
        private static int _updatedNode;
        private static int _spriteNode;
        private static int _textNode;
        private static int _maskNode;
        private static int _renderTargetNode;
        private static int _particles;

        public static float DrawnPixels
        {
            get
            {
                return _drawingPixels;
            }
        }

        public static int BinkMemory
        {
            get
            {
                return _binkAlloc;
            }
        }

        public static int AudioBufferMemory
        {
            get
            {
                return _audioBufferAlloc;
            }
        }

        public static int FreeTypeMemory
        {
            get
            {
                return _freeTypeAlloc;
            }
        }

        public static int TextureMemory
        {
            get
            {
                return _textureAlloc;
            }
        }

        public static double PulsateDuration
        {
            get
            {
                return _pulsateDuration;
            }
        }

        /// <summary>
        /// Returns the live array, which later passes overwrite in place.
        /// </summary>
        public static double[] PassTimings
        {
            get
            {
                return _passTimings;
            }
        }

        /// <summary>
        /// This read-only view tracks the live list, so it changes as tags load and unload and can
        /// list a tag more than once.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<string> LoadedContentManagers
        {
            get
            {
                return _loadedContentManagers;
            }
        }

        /// <summary>
        /// The node and particle counters are reset by EndFrame, so a read returns the running
        /// count of the frame in progress.
        /// </summary>
        public static int UpdatedNode
        {
            get
            {
                return _updatedNode;
            }
        }

        public static int SpriteNode
        {
            get
            {
                return _spriteNode;
            }
        }

        public static int TextNode
        {
            get
            {
                return _textNode;
            }
        }

        public static int Particles
        {
            get
            {
                return _particles;
            }
        }

        public static int MaskNode
        {
            get
            {
                return _maskNode;
            }
        }

        public static int RenderTargetNode
        {
            get
            {
                return _renderTargetNode;
            }
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void TextureAlloc(int bytes)
        {
            // Interlocked keeps the byte counters exact when several threads report allocations,
            // while node counters and drawn area use plain increments.
            System.Threading.Interlocked.Add(ref _textureAlloc, bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void TextureFree(int bytes)
        {
            // The counter returns to its old value only if the free passes the same byte count
            // that was allocated.
            System.Threading.Interlocked.Add(ref _textureAlloc, -bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void EndFrame()
        {
            // Resetting the pass index makes the next frame's passes fill PassTimings from slot 0
            // again.
            _passId = -1;
            // The finished frame's area is published before the running sum is cleared.
            _drawingPixels = _curDrawingPixels;
            _curDrawingPixels = 0f;
            _updatedNode = 0;
            _spriteNode = 0;
            _textNode = 0;
            _particles = 0;
            _maskNode = 0;
            _renderTargetNode = 0;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void PassStart()
        {
            // Moves to the next pass slot and starts the clock from zero.
            _passId++;
            Watch.Restart();
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void PassEnd()
        {
            Watch.Stop();
            // Writes into slot _passId, so SetPasses must have run, and a frame with more
            // PassStart calls than pass names throws IndexOutOfRangeException here.
            _passTimings[_passId] = Watch.Elapsed.TotalMilliseconds;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void PulsateStart()
        {
            Watch.Restart();
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void PulsateEnd()
        {
            Watch.Stop();
            // Overwrites the previous duration, so only the latest pulsate is kept.
            _pulsateDuration = Watch.Elapsed.TotalMilliseconds;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void BinkAlloc(int bytes)
        {
            System.Threading.Interlocked.Add(ref _binkAlloc, bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void BinkFree(int bytes)
        {
            System.Threading.Interlocked.Add(ref _binkAlloc, -bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AudioBufferAlloc(int bytes)
        {
            System.Threading.Interlocked.Add(ref _audioBufferAlloc, bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AudioBufferFree(int bytes)
        {
            System.Threading.Interlocked.Add(ref _audioBufferAlloc, -bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void FreeTypeAlloc(int bytes)
        {
            System.Threading.Interlocked.Add(ref _freeTypeAlloc, bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void FreeTypeFree(int bytes)
        {
            System.Threading.Interlocked.Add(ref _freeTypeAlloc, -bytes);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void SetPasses(params string[] passes)
        {
            // Replaces the timings with a fresh zeroed array sized to the pass count, which drops
            // earlier timings.
            _passTimings = new double[passes.Length];
            Passes = passes;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void ContentManagerLoad(string tag)
        {
            // Duplicate tags are kept, and List.Remove in ContentManagerUnload drops only the
            // first match.
            _loadedContentManagers.Add(tag);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void ContentManagerUnload(string tag)
        {
            _loadedContentManagers.Remove(tag);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public unsafe static void AddDrawingQuadSquare(Evtero.Graphics.VertexPosition2DColorTexture* pointer)
        {
            // Reads three consecutive vertices and adds the absolute Vector2D.Cross of the two
            // edges running from vertex 0 to vertices 1 and 2.
            Vector2D a = pointer->Position - pointer[1].Position;
            Vector2D a2 = pointer->Position - pointer[2].Position;
            _curDrawingPixels += System.Math.Abs(Vector2D.Cross(a, a2));
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AddUpdatedNode()
        {
            _updatedNode++;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AddSpriteNode()
        {
            _spriteNode++;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AddTextNode()
        {
            _textNode++;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AddMaskNode()
        {
            _maskNode++;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AddRenderTargetNode()
        {
            _renderTargetNode++;
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void AddParticle()
        {
            _particles++;
        }
    }
}

/*
 * Holds the editable state behind text rendering: BaseGlyphProvider tracks text, glyph map and
 * line layout parameters, and BaseRenderGlyphProvider tracks how a laid-out line is fitted,
 * aligned and clipped in a box. Each setter that actually changes a value sets a dirty flag, so
 * glyph rebuilds and parameter-only updates can be told apart; nothing here clears the flags.
 * BaseGlyphProvider also raises Changed on every real change, including changes forwarded from its
 * glyph map, while BaseRenderGlyphProvider raises no event.
 */
using System;
using Evtero.Renderers;

namespace Evtero.Text
{
    ///------------------------
    /// 
    /// BaseGlyphProvider
    /// Provides glyphs from text
    /// 
    ///------------------------
    public class BaseGlyphProvider
    {
        /// <summary>
        /// Writes through the properties below also set _dirtyFlags and raise Changed; direct
        /// writes to these internal fields do neither.
        /// </summary>
        internal string _text;
        internal AbstractGlyphMap _glyphMap;
        internal GlyphLineParameters _parameters;
        internal DirtyFlags _dirtyFlags;

        public event Action Changed;

        protected BaseGlyphProvider()
        {
            // Only advance is applied by default; kerning stays off until UseKerning is set.
            _parameters.Apply = GlyphLineParameters.Flags.Advance;
            // Starts fully dirty, so the first build computes both glyphs and parameters.
            _dirtyFlags = DirtyFlags.All;
        }

        #region Properties :

        public AbstractGlyphMap GlyphMap
        {
            get { return _glyphMap; }
            set
            {
                // The reference check avoids a redundant rebuild and avoids subscribing twice to
                // the same map.
                if (!ReferenceEquals(_glyphMap, value))
                {
                    if (_glyphMap != null)
                    {
                        // Unsubscribing means the replaced map's changes no longer dirty this
                        // provider.
                        _glyphMap.Changed -= OnGlyphsChanged;
                    }

                    _glyphMap = value;

                    if (_glyphMap != null)
                    {
                        _glyphMap.Changed += OnGlyphsChanged;
                    }

                    // Runs even when the new map is null, so listeners also see the map being
                    // removed.
                    OnGlyphsChanged();
                }
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // string.Equals treats two nulls, or equal contents, as no change, while replacing
                // "" with null counts as a change.
                if (!string.Equals(_text, value))
                {
                    _text = value;
                    OnGlyphsChanged();
                }
            }
        }

        public float LineSpacing
        {
            get { return _parameters.LineSpacing; }
            set
            {
                // Exact float comparison: any different value marks parameters dirty, and only the
                // Params flag is set, leaving Glyphs as it was.
                if (_parameters.LineSpacing != value)
                {
                    _parameters.LineSpacing = value;
                    OnParamsChanged();
                }
            }
        }

        public float LetterSpacing
        {
            get { return _parameters.LetterSpacing; }
            set
            {
                if (_parameters.LetterSpacing != value)
                {
                    _parameters.LetterSpacing = value;
                    OnParamsChanged();
                }
            }
        }

        public bool UseKerning
        {
            get { return (_parameters.Apply & GlyphLineParameters.Flags.Kerning) != 0; }
            set
            {
                // Comparing with the getter skips the change event when the bit already has the
                // requested state.
                if (UseKerning != value)
                {
                    // Sets or clears only the Kerning bit, so the Advance bit is kept.
                    if (value) _parameters.Apply |= GlyphLineParameters.Flags.Kerning;
                    else _parameters.Apply &= ~GlyphLineParameters.Flags.Kerning;
                    OnParamsChanged();
                }
            }
        }

        public bool UseAdvance
        {
            get { return (_parameters.Apply & GlyphLineParameters.Flags.Advance) != 0; }
            set
            {
                if (UseAdvance != value)
                {
                    if (value) _parameters.Apply |= GlyphLineParameters.Flags.Advance;
                    else _parameters.Apply &= ~GlyphLineParameters.Flags.Advance;
                    OnParamsChanged();
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// The |= keeps flags that are already pending, so several changes between builds
        /// accumulate; handlers run synchronously inside the setter that caused the change.
        /// </summary>
        protected void OnGlyphsChanged()
        {
            _dirtyFlags |= DirtyFlags.Glyphs;
            if (Changed != null)
                Changed();
        }

        protected void OnParamsChanged()
        {
            _dirtyFlags |= DirtyFlags.Params;
            if (Changed != null)
                Changed();
        }

        /// <summary>
        /// All is the union of Glyphs and Params (1 | 2 = 3).
        /// </summary>
        [Flags]
        internal enum DirtyFlags
        {
            None = 0,
            Glyphs = 1,
            Params = 2,
            All = 3
        }
    }

    ///------------------------
    /// 
    /// BaseRenderGlyphProvider
    /// Render glyphs from BaseGlyphProvider
    /// 
    ///------------------------
    public class BaseRenderGlyphProvider
    {
        internal RenderGlyphLineParameters _parameters;
        internal DirtyFlags _dirtyFlags;

        protected BaseRenderGlyphProvider()
        {
            // Starts with parameters dirty, so the first render applies them.
            _dirtyFlags = DirtyFlags.Params;
        }

        #region Properties :

        /// <summary>
        /// Setters in this class only set the dirty flag and raise no event, so a change is noticed
        /// only when the flag is next checked.
        /// </summary>
        public StretchMode StretchMode
        {
            get { return _parameters.StretchMode; }
            set
            {
                if (_parameters.StretchMode != value)
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    _parameters.StretchMode = value;
                }
            }
        }

        public StretchDirection StretchDirection
        {
            get { return _parameters.StretchDirection; }
            set
            {
                if (_parameters.StretchDirection != value)
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    _parameters.StretchDirection = value;
                }
            }
        }

        public VAlignment VerticalAlignment
        {
            get { return _parameters.VAlignment; }
            set
            {
                if (_parameters.VAlignment != value)
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    _parameters.VAlignment = value;
                }
            }
        }

        public HAlignment HorizontalAlignment
        {
            get { return _parameters.HAlignment; }
            set
            {
                if (_parameters.HAlignment != value)
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    _parameters.HAlignment = value;
                }
            }
        }

        public Size Size
        {
            get { return _parameters.Size; }
            set
            {
                // Size is compared with Equals, so only a different value marks parameters dirty.
                if (!_parameters.Size.Equals(value))
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    _parameters.Size = value;
                }
            }
        }

        public bool HorizontalClip
        {
            get { return (_parameters.Clip & RenderGlyphLineParameters.ClipFlags.Horizontal) != 0; }
            set
            {
                if (HorizontalClip != value)
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    // Sets or clears only the Horizontal bit, so vertical clipping is left as it
                    // was.
                    if (value) _parameters.Clip |= RenderGlyphLineParameters.ClipFlags.Horizontal;
                    else _parameters.Clip &= ~RenderGlyphLineParameters.ClipFlags.Horizontal;
                }
            }
        }

        public bool VerticalClip
        {
            get { return (_parameters.Clip & RenderGlyphLineParameters.ClipFlags.Vertical) != 0; }
            set
            {
                if (VerticalClip != value)
                {
                    _dirtyFlags |= DirtyFlags.Params;
                    if (value) _parameters.Clip |= RenderGlyphLineParameters.ClipFlags.Vertical;
                    else _parameters.Clip &= ~RenderGlyphLineParameters.ClipFlags.Vertical;
                }
            }
        }

        #endregion

        /// <summary>
        /// A single flag, since every property in this class is a layout parameter.
        /// </summary>
        [Flags]
        internal enum DirtyFlags
        {
            None = 0,
            Params = 1
        }
    }
}

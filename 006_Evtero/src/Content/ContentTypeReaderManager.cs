/*
 * Maps content types to the readers that deserialize them. The constructor creates one reader
 * object per built-in type and registers a lambda returning that same object, so every lookup for
 * a type gets a shared reader, not a fresh one. GetReader returns null for an unregistered type,
 * and the generic form casts that result to the typed reader interface. AddReader registers only
 * types not yet present, so built-in readers are not replaced through it, though subclasses can
 * override GetReader.
 */
using System;
using System.Collections.Generic;
using Evtero.Audio;
using Evtero.BitmapFont;
using Evtero.Graphics;
using Evtero.Images;
using Evtero.Media;
using Evtero.Particles;
using Evtero.Particles.Emotion;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2;
using Evtero.Text;
using Evtero.TtfFont;

namespace Evtero.Content
{
    public class ContentTypeReaderManager : IContentTypeReaderManager
    {
        /// <summary>
        /// Shared instance; the field is public and not readonly, so it can be reassigned to a
        /// different manager.
        /// </summary>
        public static ContentTypeReaderManager DefaultManager = new ContentTypeReaderManager();

        #region Implementation

        /// <summary>
        /// Keyed by the exact requested type; lookups do no base-type or interface matching, so a
        /// subclass of a registered type finds no reader.
        /// </summary>
        private readonly Dictionary<Type, Func<IContentTypeReader>> _readerFuncs;
        private readonly TextureReader _textureReader;
        private readonly SpriteFrameSheetReader _spriteReader;
        private readonly ByteArrayReader _byteArrayReader;
        private readonly AbstractGlyphMapReader _abstractGlyphMapReader;
        private readonly GlyphMapReader _glyphMapReader;
        private readonly SoundReader _soundReader;
        private readonly TtfResourceReader _ttfResourceReader;
        private readonly TtfGlyphMapSourceReader _ttfGlyphMapSourceReader;
        private readonly TtfGlyphMapReader _ttfGlyphMapReader;
        private readonly ImageReader _imageReader;
        private readonly PolylineSheetReader _polylineReader;
        private readonly SceneObjectReader _sceneObjectReader;
        private readonly SceneResourceReader _sceneResourceReader;
        private readonly ActionsResourceReader _actionsResourceReader;
        private readonly StateMachineResourceReader _machineResourceReader;

        public ContentTypeReaderManager()
        {
            _textureReader = new TextureReader();
            _spriteReader = new SpriteFrameSheetReader();
            _byteArrayReader = new ByteArrayReader();
            _soundReader = new SoundReader();
            _abstractGlyphMapReader = new AbstractGlyphMapReader();
            _glyphMapReader = new GlyphMapReader();
            _ttfResourceReader = new TtfResourceReader();
            _ttfGlyphMapSourceReader = new TtfGlyphMapSourceReader();
            _ttfGlyphMapReader = new TtfGlyphMapReader();
            _imageReader = new ImageReader();
            _polylineReader = new PolylineSheetReader();
            _sceneObjectReader = new SceneObjectReader();
            _sceneResourceReader = new SceneResourceReader();
            _actionsResourceReader = new ActionsResourceReader();
            _machineResourceReader = new StateMachineResourceReader();

            // Fifteen types are registered. AbstractGlyphMap and BitmapGlyphMap are both listed:
            // the former goes to AbstractGlyphMapReader, which looks up the BitmapGlyphMap and
            // TtfGlyphMap readers through the context's manager.
            _readerFuncs = new Dictionary<Type, Func<IContentTypeReader>>
            {
                {typeof(Texture2D), () => _textureReader},
                {typeof(SpriteFrameSheet), () => _spriteReader},
                {typeof(byte[]), () => _byteArrayReader},
                {typeof(AbstractGlyphMap), () => _abstractGlyphMapReader},
                {typeof(BitmapGlyphMap), () => _glyphMapReader},
                {typeof(Evtero.Audio.SoundResource), () => _soundReader},
                {typeof(TtfResource), () => _ttfResourceReader},
                {typeof(TtfGlyphMapSource), () => _ttfGlyphMapSourceReader},
                {typeof(Text.TtfGlyphMap), () => _ttfGlyphMapReader},
                {typeof(Image), () => _imageReader},
                {typeof(PolylineSheet), () => _polylineReader},
                {typeof(Evtero.Scene.V2.SceneObject), () => _sceneObjectReader},
                {typeof(Evtero.Resource.Scene.V2.SceneResource), () => _sceneResourceReader},
                {typeof(ActionsResource), () => _actionsResourceReader},
                {typeof(StateMachineResource), () => _machineResourceReader},
            };
        }

        #endregion

        #region Implementation of IContentTypeReaderManager

        public virtual IContentTypeReader GetReader(Type t)
        {
            Func<IContentTypeReader> func;
            // TryGetValue leaves func null for a missing key, so an unknown type yields null
            // rather than an exception.
            _readerFuncs.TryGetValue(t, out func);
            return func == null ? null : func();
        }

        public IContentTypeReader<T> GetReader<T>()
        {
            // A direct cast: a null reader stays null, but a reader added under T through the
            // untyped AddReader that does not implement IContentTypeReader<T> throws
            // InvalidCastException.
            return (IContentTypeReader<T>) GetReader(typeof(T));
        }

        public void AddReader(Type t, IContentTypeReader reader)
        {
            // An existing key is kept as is: the first registration for a type wins, and later
            // calls for it do nothing.
            if (!_readerFuncs.ContainsKey(t))
                _readerFuncs.Add(t, () => reader);
        }

        public void AddReader<T>(IContentTypeReader<T> reader)
        {
            AddReader(typeof(T), reader);
        }

        #endregion
    }
}

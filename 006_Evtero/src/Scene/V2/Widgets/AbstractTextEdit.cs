/*
 * Turns a text-rendering scene object into an editable line that is driven by the platform's soft
 * keyboard. Lifting a touch inside the widget switches the line to text mode and opens the
 * keyboard with the current text. Text events replace the line, and each text change is pushed
 * back to the keyboard. Back or Enter, or the keyboard hiding, returns the line to watermark mode.
 * The property map exposes the line's length limit, watermark, mode and keyboard type by name.
 */
using System;

using Evtero.Renderers;
using Evtero.Components;
using Evtero.Input;
using Evtero.Events;
using Evtero.Utils;

namespace Evtero.Scene.V2.Widgets {

    public abstract class AbstractTextEdit: TextRendererSceneObject {

        /// <summary>
        /// Returns the static map of this class. Subclasses override this to return their own
        /// larger map.
        /// </summary>
        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        public SoftInputType SoftInputType;

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        /// <summary>
        /// Each entry gives a property name, a setter, a getter and a default value. Base-class
        /// properties are added after these.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map) {
            map.Register<AbstractTextEdit, int>("MaxTextLength",
                delegate(AbstractTextEdit o, int v) {
                    o.EditedLine.MaxLength = v;
                },
                delegate(AbstractTextEdit o) {
                    return o.EditedLine.MaxLength;
                },
                0);
            map.Register<AbstractTextEdit, String>("Watermark",
                delegate(AbstractTextEdit o, String v) {
                    o.EditedLine.Watermark = v;
                },
                delegate(AbstractTextEdit o) {
                    return o.EditedLine.Watermark;
                },
                null);
            map.Register<AbstractTextEdit, EditedLineMode>("EditedLineMode",
                delegate(AbstractTextEdit o, EditedLineMode v) {
                    o.EditedLine.Mode = v;
                },
                delegate(AbstractTextEdit o) {
                    return o.EditedLine.Mode;
                },
                EditedLineMode.Text);
            map.Register<AbstractTextEdit, SoftInputType>("KeyboardInputType",
                delegate(AbstractTextEdit o, SoftInputType v) {
                    o.SoftInputType = v;
                },
                delegate(AbstractTextEdit o) {
                    return o.SoftInputType;
                },
                SoftInputType.Default);
            // Exposes the same EditedLine.Mode as EditedLineMode, but as an int through a cast,
            // for callers that only handle integers.
            map.Register<AbstractTextEdit, int>("EditedLineMode2",
                delegate(AbstractTextEdit o, int v) {
                    o.EditedLine.Mode = (EditedLineMode) v;
                },
                delegate(AbstractTextEdit o) {
                    return (int) o.EditedLine.Mode;
                },
                0);
            // Integer form of SoftInputType, mirroring KeyboardInputType.
            map.Register<AbstractTextEdit, int>("KeyboardInputType2",
                delegate(AbstractTextEdit o, int v) {
                    o.SoftInputType = (SoftInputType) v;
                },
                delegate(AbstractTextEdit o) {
                    return (int) o.SoftInputType;
                },
                0);
            return TextRendererSceneObject.RegisterProperties(map);
        }

        protected AbstractTextEdit(Game game, ITextLineRenderer renderer): base(game, renderer) {
            IsTouchable = true;
            EditedLine.TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Text events replace the whole line rather than appending to it. Every event still
        /// reaches the base class after it is handled here.
        /// </summary>
        public override void DispatchEvent(Event e) {
            KeyEvent keyEvent = e as KeyEvent;
            if (keyEvent != null) {
                OnKey(keyEvent);
            } else {
                TextEvent textEvent = e as TextEvent;
                if (textEvent != null) {
                    // Setting Text raises TextChanged, so OnTextChanged echoes the new text back
                    // to the soft keyboard.
                    EditedLine.Text = textEvent.Text;
                    textEvent.Accept();
                }
            }
            base.DispatchEvent(e);
        }

        protected override void OnInitialize() {
            base.OnInitialize();
            // The Hiding subscription lasts only while the widget is initialized and is removed in
            // OnDeinitialize.
            Game.Platform.SoftInput.Hiding += OnHiddingSoftInput;
        }

        protected override void OnDeinitialize() {
            Game.Platform.SoftInput.Hiding -= OnHiddingSoftInput;
            base.OnDeinitialize();
        }

        /// <summary>
        /// The keyboard opens only when the finger lifts inside the widget. Every touch event is
        /// accepted, including ones outside.
        /// </summary>
        protected override void OnTouch(AbstractTouchEvent e) {
            base.OnTouch(e);
            UpEvent ev = e as UpEvent;
            if (ev != null && IsInPoint(ev.UpTouch.Location)) {
                EditedLine.Mode = EditedLineMode.Text;
                Game.Platform.SoftInput.Show(this,
                                             new SoftInputData {Text = EditedLine.Text, InputType = SoftInputType});
            }
            e.Accept();
        }

        /// <summary>
        /// Only key-up is handled. Back or Enter closes the keyboard and shows the watermark, and
        /// every other key-up is still accepted.
        /// </summary>
        protected void OnKey(KeyEvent keyEvent) {
            if (keyEvent.State == KeyState.Up) {
                Keys keyCode = keyEvent.KeyCode;
                if (keyCode == Keys.Back || keyCode == Keys.Enter) {
                    Game.Platform.SoftInput.Hide();
                    EditedLine.Mode = EditedLineMode.Watermark;
                }
                keyEvent.Accept();
            }
        }

        private void OnHiddingSoftInput() {
            EditedLine.Mode = EditedLineMode.Watermark;
        }

        private void OnTextChanged(string text) {
            Game.Platform.SoftInput.SetText(text);
        }
    }
}

/*
 * Acts as the input connection that the on-screen keyboard edits, keeping its own editable text
 * buffer. Text arrives in two ways: as key events, where characters are appended and Delete
 * removes the last character, or as IME batch edits. Either way the resulting text is reported
 * through TextChanged, but only when it differs from the last text reported. SetText replaces the
 * buffer from the engine side and raises TextChanged directly. Releasing Enter raises Done.
 */
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Evtero.Platform.Android.Input
{
    public class InputConnection : BaseInputConnection
    {
        readonly IEditable _editable;
        string _oldEditedText;

        public event System.Action Done;

        public event System.Action<string> TextChanged;

        public InputConnection(AndroidView targetView)
                : base(targetView, true)
        {
            _editable = new SpannableStringBuilder();
        }

        public override sealed IEditable Editable
        {
            get { return _editable; }
        }

        /// <summary>
        /// The caret is moved to the end of the new text. This path does not update _oldEditedText,
        /// so a later edit that produces the same text is still reported.
        /// </summary>
        public void SetText(string text)
        {
            _editable.Clear();
            _editable.Append(text);
            Selection.SetSelection(_editable, _editable.Length());
            if (TextChanged != null)
            {
                TextChanged(text);
            }
        }

        public override bool SendKeyEvent(KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down)
            {
                // Any key with a character, except Enter, is appended. For example, pressing "a"
                // with buffer "ab" gives "abc", and TextChanged("abc") is raised.
                if (e.UnicodeChar != 0 && e.KeyCode != Keycode.Enter)
                {
                    _editable.Append((char)e.UnicodeChar);
                    OnEditingText(_editable.ToString());
                }
                else if (e.KeyCode == Keycode.Del)
                {
                    var length = _editable.Length();
                    if (length > 0)
                    {
                        // Removes the last character. On an empty buffer nothing is removed, and
                        // the unchanged text is filtered out by OnEditingText.
                        _editable.Delete(length - 1, length);
                    }
                    OnEditingText(_editable.ToString());
                }
            }
            else if (e.Action == KeyEventActions.Up && e.KeyCode == Keycode.Enter && Done != null)
            {
                Done();
            }

            // Every key event is reported as handled, including those that fall through every
            // branch above.
            return true;
        }

        public override bool EndBatchEdit()
        {
            // After the IME finishes a batch of edits, the whole buffer is reported once.
            OnEditingText(Editable.ToString());
            return base.EndBatchEdit();
        }

        private void OnEditingText(string editedText)
        {
            // Filters out repeats: reporting "abc" twice in a row raises TextChanged only once.
            if (_oldEditedText != editedText)
            {
                _oldEditedText = editedText;
                if (TextChanged != null)
                {
                    TextChanged(editedText);
                }
            }
        }
    }
}

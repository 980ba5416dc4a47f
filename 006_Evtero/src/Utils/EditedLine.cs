/*
 * Models one line of edited text and derives the string to display from it. Setting Text, Format,
 * Mode or Watermark recomputes the shown string, and VisualTextChanged fires only when that string
 * actually differs. Whenever the raw text changes, TextChanged fires before the shown string is
 * updated. Append and Delete edit through the Text setter, so they share its length limit and its
 * notifications.
 */
using System;

namespace Evtero.Utils {
    public class EditedLine {
        public EditedLine() {
            _format = "{0}";
            _text = "";
            _formatedText = "";
            _visualText = "";
            _watermark = "";
        }

        public EditedLineMode Mode {
            get { return _mode; }
            set {
                if(_mode != value) {
                    _mode = value;
                    UpdateVisualText();
                }
            }
        }

        public string Watermark {
            get { return _watermark; }
            set {
                if(value != null && _watermark != value) {
                    _watermark = value;
                    UpdateVisualText();
                }
            }
        }

        public string VisualText { get { return _visualText; } }

        /// <summary>
        /// Number is kept in step with Text only when it is set through this property; assigning
        /// Text directly leaves it unchanged.
        /// </summary>
        public int Number {
            get { return _number; }
            set {
                _number = value;
                Text = _number.ToString();
            }
        }

        public string Text {
            get { return _text; }
            set {
                if(value != null) {
                    // A positive MaxLength cuts longer input to its first MaxLength characters,
                    // and zero or less means no limit. Text that is already stored is not cut when
                    // MaxLength is lowered later.
                    if(MaxLength > 0 && value.Length > MaxLength)
                        value = value.Substring(0, MaxLength);
                    if(!String.Equals(_text, value)) {
                        _text = value;
                        // The text is passed to the format as argument 0; for example, format
                        // "[{0}]" with text "ab" gives "[ab]".
                        _formatedText = String.Format(_format, _text);
                        if(TextChanged != null)
                            TextChanged(_text);
                        UpdateVisualText();
                    }
                }
            }
        }

        public string Format {
            get { return _format; }
            set {
                if(value != null && !String.Equals(_format, value)) {
                    _format = value;
                    _formatedText = String.Format(_format, _text);
                    UpdateVisualText();
                }
            }
        }

        public void Append(char symbol) {
            // A NUL character is ignored rather than appended.
            if(symbol != 0)
                Text += symbol;
        }

        public void Append(string text) {
            if(!String.IsNullOrEmpty(text))
                Text += text;
        }

        /// <summary>
        /// Removes the last character, and returns false when the text was already empty.
        /// </summary>
        public bool Delete() {
            var deleteNeeded = _text.Length > 0;

            if(deleteNeeded)
                Text = _text.Remove(_text.Length - 1, 1);

            return deleteNeeded;
        }

        public event Action<string> VisualTextChanged;

        public event Action<string> TextChanged;

        private void UpdateVisualText() {
            // In Watermark mode an empty text shows the watermark; otherwise the formatted text is
            // shown, even when the text is empty.
            var newVisual = (_mode == EditedLineMode.Watermark && String.IsNullOrEmpty(_text)) ? _watermark : _formatedText;

            if(newVisual != _visualText) {
                _visualText = newVisual;
                if(VisualTextChanged != null)
                    VisualTextChanged(_visualText);
            }
        }

        private string _format;
        private string _text;
        private string _formatedText;
        private string _visualText;
        private int _number;
        public int MaxLength;
        private string _watermark;
        private EditedLineMode _mode;
    }
}

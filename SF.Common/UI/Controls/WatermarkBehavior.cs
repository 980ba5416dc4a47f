using System;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;

namespace SF.Common.UI.Controls
{
    /// <summary>
    /// Shows the watermark in an empty text field while its keyboard is closed.
    /// </summary>
    public class WatermarkBehavior : IDisposable
    {
        private readonly AbstractTextEdit _textEdit;

        public WatermarkBehavior(AbstractTextEdit textEdit, string watermark)
        {
            _textEdit = textEdit;
            _textEdit.EditedLine.Watermark = watermark;
            _textEdit.EditedLine.Mode = EditedLineMode.Watermark;
        }

        public void HideKeyboard()
        {
            _textEdit.Game.Platform.SoftInput.Hide();
            _textEdit.EditedLine.Mode = EditedLineMode.Watermark;
        }

        public void Dispose()
        {
            HideKeyboard();
        }
    }
}

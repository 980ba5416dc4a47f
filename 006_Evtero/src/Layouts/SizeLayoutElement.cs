/*
 * Fitter element whose real size is simply the settable RealSize field.
 */
namespace Evtero.Layouts
{
    public class SizeLayoutElement : FitterLayoutElement
    {
        public Size RealSize;

        protected override Size GetRealSize()
        {
            return this.RealSize;
        }
    }
}

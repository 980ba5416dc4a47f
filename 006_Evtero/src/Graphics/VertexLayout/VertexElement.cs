/*
 * One vertex attribute: its byte offset, format and usage, plus its buffer slot and step. The
 * short constructor puts it in slot 0 with step 0.
 */
namespace Evtero.Graphics.VertexLayout
{
    public struct VertexElement
    {
        public readonly int Offset;
        public readonly VertexFormat Format;
        public readonly VertexUsage Usage;
        public readonly int Slot;
        public readonly int Step;

        public VertexElement(int offset, VertexFormat format, VertexUsage usage)
        {
            Offset = offset;
            Format = format;
            Usage = usage;
            Slot = 0;
            Step = 0;
        }

        public VertexElement(int offset, VertexFormat format, VertexUsage usage, int slot, int step)
        {
            Offset = offset;
            Format = format;
            Usage = usage;
            Slot = slot;
            Step = step;
        }

        /// <summary>
        /// Slot and Step are not compared, so elements at the same offset in different slots count
        /// as equal.
        /// </summary>
        public bool Equals(VertexElement obj)
        {
            return Offset == obj.Offset && Format == obj.Format && Usage == obj.Usage;
        }
    }
}

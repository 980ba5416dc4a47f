/*
 * A symbol whose substitute id is its own index and whose complex index is just the index,
 * ignoring height and width.
 */
namespace ReelsEngine
{
    public class Stack : Symbol 
    {
        public Stack(int index, int height, int width) : base(index, height, width, index) 
        {
        }

        protected override int GetComplexIndex(int index, int height, int width)
        {
            return index;
        }
    }
}

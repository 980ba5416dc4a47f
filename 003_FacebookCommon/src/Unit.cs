/*
 * Empty result type; Nothing fills Task<T> where no value exists.
 */
namespace Facebook.Common
{
    // unit type
    public class Unit
    {
        public static readonly Unit Nothing = new Unit();

        public Unit()
        {
        }
    }
}

/*
 * Disposable resource whose subclasses produce TtfFont instances from their loaded data.
 */
namespace Evtero.TtfFont
{
    public abstract class TtfResource : DisposableResource
    {
        #region abstract methods

        public abstract ITtfFont CreateTtfFont();

        #endregion
    }
}

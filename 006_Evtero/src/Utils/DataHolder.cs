/*
 * Wraps one mutable value of type T behind the non-generic IDataHolder view, which exposes the
 * value as object and reports its runtime type.
 */
namespace Evtero.Utils {
    public class DataHolder<T> : IDataHolder {
        private T _data;

        public DataHolder(T data)
        {
            _data = data;
        }

        public System.Type DataType
        {
            get
            {
                // Reports the runtime type of the stored value, which may be a subclass of T, so
                // the value must not be null here.
                return _data.GetType();
            }
        }

        public object DataObject
        {
            get
            {
                return _data;
            }
        }

        public T Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
    }
}

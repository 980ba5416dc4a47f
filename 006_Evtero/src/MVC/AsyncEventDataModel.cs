/*
 * Factory that wraps an IDataModel, letting the compiler infer the type argument.
 */
namespace Evtero.MVC
{
    public static class AsyncEventDataModel
    { 
        public static AsyncEventDataModel<U> FromDataModel<U>(U model) where U : class, IDataModel
        { 
            return new AsyncEventDataModel<U>(model); 
        }
    }
}

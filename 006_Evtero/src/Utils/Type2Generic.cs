/*
 * Turns a runtime System.Type into a call of a generic method, so code holding only a Type can run
 * generic code for it. Only the first entry of types is examined. An empty array calls the
 * non-generic Function, a listed type calls Function of that type, and any other type throws
 * NotSupportedException.
 */
namespace Evtero.Utils {
    public static class Type2Generic {
        public static TResult Process<TContext, TResult>(System.Type[] types,
                                                                     TContext context,
                                                                     IGenericFunctions<TContext, TResult> functions) {
            if (types.Length == 0) {
                return functions.Function(context);
            }
            // Types are matched exactly, so unlisted types such as double or long reach the throw
            // at the end.
            System.Type t = types[0];
            if (t == typeof(bool)) {
                return functions.Function<bool>(context);
            }
            if (t == typeof(int)) {
                return functions.Function<int>(context);
            }
            if (t == typeof(float)) {
                return functions.Function<float>(context);
            }
            if (t == typeof(Color)) {
                return functions.Function<Color>(context);
            }
            if (t == typeof(Vector2D)) {
                return functions.Function<Vector2D>(context);
            }
            if (t == typeof(Size)) {
                return functions.Function<Size>(context);
            }
            if (t == typeof(Rectangle)) {
                return functions.Function<Rectangle>(context);
            }
            if (t == typeof(string)) {
                return functions.Function<string>(context);
            }
            throw new System.NotSupportedException();
        }
    }
}

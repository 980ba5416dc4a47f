/*
 * Builds chains of asynchronous wrappers around a call that produces a task. Exec is the entry
 * point. ExecStrategy stores a reusable list of wrappers and applies them to any call passed to
 * Run. ExecBuilder wraps one call step by step through With and starts it with Build. In both,
 * each wrapper receives the chain built so far as a function and decides when, or whether, to
 * invoke it.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils
{
    public class Exec
    {
        public static ExecBuilder<T> AsyncBlock<T>(Func<Task<T>> action)
        {
            return new ExecBuilder<T>(action);
        }

        public static ExecBuilder AsyncBlock(Func<Task> action)
        {
            return new ExecBuilder(action);
        }

        public static ExecStrategy<T> CreateStrategy<T>(params Func<Func<Task<T>>, Task<T>>[] funcs)
        {
            return new ExecStrategy<T>(funcs);
        }

        public static ExecStrategy CreateStrategy(params Func<Func<Task>, Task>[] funcs)
        {
            return new ExecStrategy(funcs);
        }
    }

    public class ExecStrategy<T>
    {
        private readonly Func<Func<Task<T>>, Task<T>>[] _funcs;

        public ExecStrategy(Func<Func<Task<T>>, Task<T>>[] funcs)
        {
            _funcs = funcs;
        }

        public Task<T> Run(Func<Task<T>> funcOfTask)
        {
            // With funcs [A, B] the loop yields () => B(() => A(funcOfTask)), so the last function
            // in the array runs outermost and calls inward.
            Func<Task<T>> step = funcOfTask;

            foreach (Func<Func<Task<T>>, Task<T>> stepCopy in _funcs)
            {
                // The copy is needed because capturing step itself would make the new lambda call
                // itself once step is reassigned.
                Func<Task<T>> tempCopy = step;
                step = () => stepCopy(tempCopy);
            }

            // Each Run rebuilds the chain and starts it at once, so one strategy can wrap many
            // calls.
            return step();
        }
    }

    public class ExecStrategy
    {
        private readonly Func<Func<Task>, Task>[] _funcs;

        public ExecStrategy(Func<Func<Task>, Task>[] funcs)
        {
            _funcs = funcs;
        }

        public Task Run(Func<Task> funcOfTask)
        {
            Func<Task> step = funcOfTask;

            foreach (Func<Func<Task>, Task> stepCopy in _funcs)
            {
                Func<Task> tempCopy = step;
                step = () => stepCopy(tempCopy);
            }

            return step();
        }
    }

    public class ExecBuilder<T>
    {
        private Func<Task<T>> _action;

        public ExecBuilder(Func<Task<T>> action)
        {
            _action = action;
        }

        public ExecBuilder<T> With(Func<Func<Task<T>>, Task<T>> recovery)
        {
            Func<Task<T>> givenAction = _action;
            // Later With calls wrap earlier ones, so the last recovery added is the first to run
            // when Build is called.
            _action = () => recovery(givenAction);

            return this;
        }

        /// <summary>
        /// Adds a recovery that takes, besides the call it wraps, the arguments given here.
        /// </summary>
        public ExecBuilder<T> With<TArg>(Func<Func<Task<T>>, TArg, Task<T>> recovery, TArg arg)
        {
            return With((Func<Task<T>> func) => recovery(func, arg));
        }

        public ExecBuilder<T> With<TArg>(Func<Func<Task<T>>, TArg, Func<Exception, bool>, Task<T>> recovery, TArg arg, Func<Exception, bool> filter)
        {
            return With((Func<Task<T>> func) => recovery(func, arg, filter));
        }

        public ExecBuilder<T> With<TArg1, TArg2, TArg3>(Func<Func<Task<T>>, TArg1, TArg2, TArg3, Task<T>> recovery, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            return With((Func<Task<T>> func) => recovery(func, arg1, arg2, arg3));
        }

        /// <summary>
        /// Passes the result of everything added so far through map.
        /// </summary>
        public ExecBuilder<T> With(Func<T, T> map)
        {
            Func<Task<T>> givenAction = _action;
            // map runs only after the inner call succeeds; a faulted inner task skips it.
            _action = async () => map(await givenAction());

            return this;
        }

        public Task<T> Build()
        {
            // Invokes the whole chain; each Build call starts a new run of the wrapped call.
            return _action();
        }
    }

    public class ExecBuilder
    {
        private Func<Task> _action;

        public ExecBuilder(Func<Task> action)
        {
            _action = action;
        }

        public ExecBuilder With(Func<Func<Task>, Task> recovery)
        {
            Func<Task> givenAction = _action;
            // Same wrapping rule as the generic builder: the newest recovery is outermost.
            _action = () => recovery(givenAction);

            return this;
        }

        public Task Build()
        {
            return _action();
        }
    }
}

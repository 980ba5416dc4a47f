/*
 * Dispatches command objects to handlers keyed by their exact runtime type. At construction it
 * scans the concrete type's instance methods for CommandHandlerAttribute and queues a delegate for
 * each one. RegisterCommandHandler appends more delegates to the same queues. Process awaits
 * SwitchContext.To with the game, then runs every queued handler for the command in turn and
 * returns the last one's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Communicator.Core.Commands;
using Communicator.Core.Responses;
using Evtero;

namespace Communicator.Core
{
    public abstract class CommandProcessorBase
    {
        /// <summary>
        /// One queue per command type, so several handlers can serve the same type and run in the
        /// order they were added.
        /// </summary>
        private readonly Dictionary<Type, Queue<Func<object, Task<object>>>> _handlers =
            new Dictionary<Type, Queue<Func<object, Task<object>>>>();

        protected readonly Game _game;

        protected Task<object> TaskFromAckResponse()
        {
            return Task.FromResult(new AckResponse() as object);
        }

        protected Task<object> TaskFromAckResponse(int code, string message)
        {
            return Task.FromResult(new AckResponse(code, message) as object);
        }

        protected CommandProcessorBase(Game game)
        {
            // Runs before _game is set, but it only builds delegates; the game is read later, when
            // handlers run.
            InitHandlers();
            _game = game;
        }
        private void AddHandler(Type type, Func<object, Task<object>> handler)
        {
            Queue<Func<object, Task<object>>> value;
            if (!_handlers.TryGetValue(type, out value))
            {
                value = new Queue<Func<object, Task<object>>>(1);
                _handlers[type] = value;
            }
            value.Enqueue(handler);
        }

        private void InitHandlers()
        {
            _handlers.Clear();
            // Each attributed method is invoked with the command as its single argument, and its
            // return value is cast to Task<object>, so it must take one parameter and return
            // Task<object>.
            var handlers = from method in GetType().GetRuntimeMethods()
                           where !method.IsStatic
                           where method.GetCustomAttributes(true).Any(attr => attr is CommandHandlerAttribute)
                           let attr = method.GetCustomAttribute<CommandHandlerAttribute>(true)
                           where attr != null
                           select new { Type = attr.CommandType, Handler = new Func<object, Task<object>>(command => (Task<object>)method.Invoke(this, new[] { command })) };
                          
            foreach (var handler in handlers)
            {
                AddHandler(handler.Type, handler.Handler);
            }

        }

        public virtual void RegisterCommandHandler<T>(Func<object, Task<object>> handler)
        {
            AddHandler(typeof (T), handler);
        }

        public async Task<object> Process(object cmd)
        {
            await SwitchContext.To(_game);

            return await HandleCommand(cmd);
        }

        protected virtual IEnumerable<Func<object, Task<object>>> GetHandlers<TCommand>()
        {
            return GetHandlers(typeof(TCommand));
        }

        protected virtual IEnumerable<Func<object, Task<object>>> GetHandlers(Type commandType)
        {
            Queue<Func<object, Task<object>>> value;
            if (!_handlers.TryGetValue(commandType, out value))
                return Enumerable.Empty<Func<object, Task<object>>>();

            return value;
        }

        private async Task<object> HandleCommand(object cmd)
        {
            object result = null;
            var handlers = GetHandlers(cmd.GetType());

            int count = 0;
            // Each handler runs even if an earlier one failed. Result is reset first, so a handler
            // that throws leaves null: if the first returns an AckResponse and the second throws,
            // null is returned.
            foreach(var handler in handlers)
            {
                ++count;
                result = null;

                try
                {
                    result = await handler(cmd);
                }
                catch(Exception)
                {
                }
            }

            // Only a type with no registered handler at all is rejected; handlers that all fail
            // still return null.
            if(count == 0)
            {
                throw new NotSupportedException(cmd.GetType().Name);
            }

            return result;
        }
    }
}

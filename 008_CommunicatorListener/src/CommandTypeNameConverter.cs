using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Communicator.Core;

using Evtero.Events;
using Evtero.Input;

using Polenter.Serialization;
using Polenter.Serialization.Advanced;
using Polenter.Serialization.Advanced.Serializing;

namespace Communicator.Listener
{
    /// <summary>
    /// Reads only the types that commands are made of: the automation protocol's own types, the
    /// engine's events with their touches and values, plain values, and arrays, lists and
    /// dictionaries of them.
    /// </summary>
    internal sealed class CommandTypeNameConverter : ITypeNameConverter
    {
        private static readonly Assembly ProtocolAssembly = typeof(NodePath).Assembly;
        private static readonly Assembly EngineAssembly = typeof(Event).Assembly;

        private readonly TypeNameConverter _names = new TypeNameConverter();

        public static SharpSerializer CreateSerializer()
        {
            return new SharpSerializer(new SharpSerializerBinarySettings
            {
                AdvancedSettings = { TypeNameConverter = new CommandTypeNameConverter() }
            });
        }

        public string ConvertToTypeName(Type type)
        {
            return _names.ConvertToTypeName(type);
        }

        public Type ConvertToType(string typeName)
        {
            var type = _names.ConvertToType(typeName);
            if (!IsCommandType(type))
            {
                throw new InvalidDataException("Not a command type: " + typeName);
            }
            return type;
        }

        private static bool IsCommandType(Type type)
        {
            if (type.IsArray)
            {
                return IsCommandType(type.GetElementType());
            }
            if (type.IsGenericType && !type.GetGenericArguments().All(IsCommandType))
            {
                return false;
            }
            var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)
                   || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)
                   || definition == typeof(List<>) || definition == typeof(Dictionary<,>)
                   || definition.Assembly == ProtocolAssembly
                   || typeof(Event).IsAssignableFrom(type) || type == typeof(Touch)
                   || (type.IsValueType && type.Assembly == EngineAssembly);
        }
    }
}

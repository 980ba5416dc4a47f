// Stands in for the SharpSerializer library (Polenter.Serialization), which no registry serves here.
// Writes an object graph with the type name of every object, so the reader needs no type given,
// and reads back exactly one object per call, so objects can follow each other on a stream with
// no framing. The layout is this stand-in's own; both ends of a stream must use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Polenter.Serialization.Advanced;
using Polenter.Serialization.Advanced.Serializing;

namespace Polenter.Serialization
{
    public sealed class SharpSerializer
    {
        private const byte NullTag = 0;
        private const byte ValueTag = 1;
        private const byte ReferenceTag = 2;

        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public;

        private readonly ITypeNameConverter _typeNameConverter;

        /// <summary>
        /// The stand-in has one layout, binary, whichever the flag asks for.
        /// </summary>
        public SharpSerializer(bool binarySerialization)
            : this(new SharpSerializerBinarySettings())
        {
        }

        /// <summary>
        /// The settings' type name converter names the types written and finds the types read.
        /// </summary>
        public SharpSerializer(SharpSerializerBinarySettings settings)
        {
            _typeNameConverter = settings.AdvancedSettings.TypeNameConverter ?? new TypeNameConverter();
        }

        public void Serialize(object data, Stream stream)
        {
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                Write(writer, data, new Dictionary<object, int>(ReferenceEqualityComparer.Instance));
            }
        }

        public object Deserialize(Stream stream)
        {
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                return Read(reader, new List<object>());
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(Instance);
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.DeclaringType == type ? p : p.DeclaringType.GetProperty(p.Name, Instance | BindingFlags.NonPublic))
                .Where(p => p != null && p.CanRead && p.GetSetMethod(true) != null);
        }

        private void Write(BinaryWriter writer, object value, Dictionary<object, int> written)
        {
            if (value == null)
            {
                writer.Write(NullTag);
                return;
            }

            var type = value.GetType();
            if (!type.IsValueType && !(value is string))
            {
                int id;
                if (written.TryGetValue(value, out id))
                {
                    writer.Write(ReferenceTag);
                    writer.Write(id);
                    return;
                }
                written.Add(value, written.Count);
            }

            writer.Write(ValueTag);
            writer.Write(_typeNameConverter.ConvertToTypeName(type));

            if (type.IsEnum)
            {
                writer.Write(Convert.ToInt64(value));
                return;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: writer.Write((bool)value); return;
                case TypeCode.Char: writer.Write((ushort)(char)value); return;
                case TypeCode.SByte: writer.Write((sbyte)value); return;
                case TypeCode.Byte: writer.Write((byte)value); return;
                case TypeCode.Int16: writer.Write((short)value); return;
                case TypeCode.UInt16: writer.Write((ushort)value); return;
                case TypeCode.Int32: writer.Write((int)value); return;
                case TypeCode.UInt32: writer.Write((uint)value); return;
                case TypeCode.Int64: writer.Write((long)value); return;
                case TypeCode.UInt64: writer.Write((ulong)value); return;
                case TypeCode.Single: writer.Write((float)value); return;
                case TypeCode.Double: writer.Write((double)value); return;
                case TypeCode.Decimal: writer.Write((decimal)value); return;
                case TypeCode.DateTime: writer.Write(((DateTime)value).ToBinary()); return;
                case TypeCode.String: writer.Write((string)value); return;
            }

            if (value is Guid)
            {
                writer.Write(((Guid)value).ToByteArray());
                return;
            }

            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                writer.Write(dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    Write(writer, entry.Key, written);
                    Write(writer, entry.Value, written);
                }
                return;
            }

            var list = value as IList;
            if (list != null)
            {
                writer.Write(list.Count);
                foreach (var item in list)
                {
                    Write(writer, item, written);
                }
                return;
            }

            var fields = Fields(type).ToArray();
            var properties = Properties(type).ToArray();
            writer.Write(fields.Length + properties.Length);
            foreach (var field in fields)
            {
                writer.Write(field.Name);
                Write(writer, field.GetValue(value), written);
            }
            foreach (var property in properties)
            {
                writer.Write(property.Name);
                Write(writer, property.GetValue(value), written);
            }
        }

        private object Read(BinaryReader reader, List<object> read)
        {
            var tag = reader.ReadByte();
            if (tag == NullTag)
            {
                return null;
            }
            if (tag == ReferenceTag)
            {
                return read[reader.ReadInt32()];
            }
            if (tag != ValueTag)
            {
                throw new InvalidDataException("Unknown tag " + tag);
            }

            var type = _typeNameConverter.ConvertToType(reader.ReadString());

            if (type.IsEnum)
            {
                return Enum.ToObject(type, reader.ReadInt64());
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return reader.ReadBoolean();
                case TypeCode.Char: return (char)reader.ReadUInt16();
                case TypeCode.SByte: return reader.ReadSByte();
                case TypeCode.Byte: return reader.ReadByte();
                case TypeCode.Int16: return reader.ReadInt16();
                case TypeCode.UInt16: return reader.ReadUInt16();
                case TypeCode.Int32: return reader.ReadInt32();
                case TypeCode.UInt32: return reader.ReadUInt32();
                case TypeCode.Int64: return reader.ReadInt64();
                case TypeCode.UInt64: return reader.ReadUInt64();
                case TypeCode.Single: return reader.ReadSingle();
                case TypeCode.Double: return reader.ReadDouble();
                case TypeCode.Decimal: return reader.ReadDecimal();
                case TypeCode.DateTime: return DateTime.FromBinary(reader.ReadInt64());
                case TypeCode.String: return reader.ReadString();
            }

            if (type == typeof(Guid))
            {
                return new Guid(reader.ReadBytes(16));
            }

            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
                read.Add(array);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Read(reader, read), i);
                }
                return array;
            }

            var value = type.GetConstructor(Type.EmptyTypes) != null || type.IsValueType
                ? Activator.CreateInstance(type)
                : RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType)
            {
                read.Add(value);
            }

            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var key = Read(reader, read);
                    dictionary.Add(key, Read(reader, read));
                }
                return value;
            }

            var list = value as IList;
            if (list != null)
            {
                var count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    list.Add(Read(reader, read));
                }
                return value;
            }

            var members = reader.ReadInt32();
            for (int i = 0; i < members; i++)
            {
                var name = reader.ReadString();
                var member = Read(reader, read);
                var field = type.GetField(name, Instance);
                if (field != null)
                {
                    field.SetValue(value, member);
                    continue;
                }
                var property = Properties(type).FirstOrDefault(p => p.Name == name);
                if (property != null)
                {
                    property.SetValue(value, member);
                }
            }
            return value;
        }
    }
}

// Stands in for the SharpSerializer library's binary settings: the type name converter that
// names each type written and finds each type read.
using System;
using Polenter.Serialization.Advanced;
using Polenter.Serialization.Advanced.Serializing;

namespace Polenter.Serialization
{
    public sealed class SharpSerializerBinarySettings
    {
        public AdvancedSharpSerializerBinarySettings AdvancedSettings { get; set; } = new AdvancedSharpSerializerBinarySettings();
    }
}

namespace Polenter.Serialization.Advanced
{
    public sealed class AdvancedSharpSerializerBinarySettings
    {
        public ITypeNameConverter TypeNameConverter { get; set; }
    }

    /// <summary>
    /// Names a type by its assembly-qualified name and finds any type so named.
    /// </summary>
    public sealed class TypeNameConverter : ITypeNameConverter
    {
        public string ConvertToTypeName(Type type)
        {
            return type.AssemblyQualifiedName;
        }

        public Type ConvertToType(string typeName)
        {
            return Type.GetType(typeName, true);
        }
    }
}

namespace Polenter.Serialization.Advanced.Serializing
{
    public interface ITypeNameConverter
    {
        string ConvertToTypeName(Type type);

        Type ConvertToType(string typeName);
    }
}

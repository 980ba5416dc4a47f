/*
 * Class attribute that records one type per use; a class may carry several. Because of the
 * Conditional attribute, uses of it are kept only in builds that define DEV_BUILD.
 */
using System;
using System.Diagnostics;

namespace SOLMETOR.Infra
{
    [Conditional("DEV_BUILD")]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    class RequireComponentAttribute :Attribute
    {
        public RequireComponentAttribute( Type type)
        {
          _type = type;
        }

        public Type Type
        {
            get { return _type; }
        }

        readonly Type _type;
    }

}

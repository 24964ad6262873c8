// Stand-in for the Android framework: the Java classes that the app calls.
using System;

namespace Java.Lang
{
    public class Object
    {
    }

    public class Class : Object
    {
        internal readonly Type Type;

        private Class(Type type)
        {
            Type = type;
        }

        public static Class FromType(Type type) => new Class(type);
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        internal readonly DateTime Value;

        public Date(long milliseconds)
        {
            Value = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime;
        }
    }
}

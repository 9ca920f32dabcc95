// Stand-in for the Java bridge of Xamarin.Android (Mono.Android, not served by NuGet here): Java.Lang/Util/Interop, Android.Runtime and the Android root constants the Android head calls.
using System;
using System.Reflection;

namespace Java.Lang
{
    /// <summary>Base of every bridged type. Handle and Dispose() are deliberately non-virtual (the head hides them).</summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Handle = handle; }

        public IntPtr Handle { get; private set; }
        public Class Class => Class.FromType(GetType());

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class NoSuchFieldException : System.Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    /// <summary>A Java class over a .NET type; declared fields are the type's instance fields.</summary>
    public sealed class Class : Object
    {
        private Class(Type type) { Type = type; }
        public Type Type { get; }

        public static Class FromType(Type type) => new Class(type ?? throw new ArgumentNullException(nameof(type)));

        /// <summary>Looks the field up on the type and its bases; throws NoSuchFieldException like Java.</summary>
        public Reflect.Field GetDeclaredField(string name)
        {
            for (var t = Type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return new Reflect.Field(f);
            }
            throw new NoSuchFieldException(name);
        }

        public override string ToString() => "class " + Type.FullName;
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        private readonly FieldInfo _field;
        internal Field(FieldInfo field) { _field = field; }

        public string Name => _field.Name;
        /// <summary>Like Java, a private field can only be read or written once Accessible is true.</summary>
        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj) { Check(); return (Java.Lang.Object)_field.GetValue(obj); }
        public void Set(Java.Lang.Object obj, Java.Lang.Object value) { Check(); _field.SetValue(obj, value); }

        private void Check()
        {
            if (!_field.IsPublic && !Accessible) throw new MemberAccessException("Field " + _field.Name + " is not accessible");
        }
    }
}

namespace Java.Util
{
    /// <summary>128-bit id; ToString gives the lower-case 8-4-4-4-12 form, as Java does.</summary>
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid _value;
        private UUID(Guid value) { _value = value; }

        public static UUID FromString(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (!Guid.TryParseExact(name, "D", out var g)) throw new ArgumentException("Invalid UUID string: " + name);
            return new UUID(g);
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => _value.ToString("D");
        public override bool Equals(object obj) => obj is UUID u && u._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    /// <summary>Language, country, variant as Java keeps them: the language lower-cased, the country upper-cased.</summary>
    public sealed class Locale : Java.Lang.Object
    {
        // From the host's culture ("fr-FR" gives fr_FR); en_US when the culture is invariant.
        private static Locale _default = FromCulture(System.Globalization.CultureInfo.CurrentCulture);

        private static Locale FromCulture(System.Globalization.CultureInfo culture)
        {
            var parts = culture.Name.Split('-');
            return parts[0].Length == 0 ? new Locale("en", "US") : new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1] : "");
        }

        public Locale(string language) : this(language, "") { }
        public Locale(string language, string country)
        {
            Language = (language ?? throw new ArgumentNullException(nameof(language))).ToLowerInvariant();
            Country = (country ?? throw new ArgumentNullException(nameof(country))).ToUpperInvariant();
        }

        public string Language { get; }
        public string Country { get; }

        public static Locale Default
        {
            get => _default;
            set => _default = value ?? throw new ArgumentNullException(nameof(value));
        }

        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
        public override bool Equals(object obj) => obj is Locale l && l.Language == Language && l.Country == Country;
        public override int GetHashCode() => ToString().GetHashCode();
    }
}

namespace Java.Interop
{
    /// <summary>Exposes a managed method to Java under the given name.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

    /// <summary>Marks an int parameter that carries a bound enum.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Library resource ids are final here (no library resources), so there is nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothPrivileged = "android.permission.BLUETOOTH_PRIVILEGED";
        }
    }

    public static class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StateChecked = 16842912;
            public const int StatePressed = 16842919;
        }
    }
}

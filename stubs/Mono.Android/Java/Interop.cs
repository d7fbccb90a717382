// Stand-in for Java.Interop (Xamarin.Android's JNI layer): the members the generated bindings call.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Java.Interop
{
    public interface IJavaPeerable
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters)
        {
            TypeParameters = typeParameters;
        }

        public string[] TypeParameters { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    // One JNI argument (jvalue): a union of the primitive kinds and an object handle.
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] private bool _z;
        [FieldOffset(0)] private int _i;
        [FieldOffset(0)] private long _j;
        [FieldOffset(0)] private float _f;
        [FieldOffset(0)] private double _d;
        [FieldOffset(0)] private IntPtr _l;

        public JniArgumentValue(bool value) : this() => _z = value;
        public JniArgumentValue(int value) : this() => _i = value;
        public JniArgumentValue(long value) : this() => _j = value;
        public JniArgumentValue(float value) : this() => _f = value;
        public JniArgumentValue(double value) : this() => _d = value;
        public JniArgumentValue(IntPtr value) : this() => _l = value;

        internal string Format(char kind, Func<IntPtr, object> target)
        {
            switch (kind)
            {
                case 'Z': return _z ? "true" : "false";
                case 'J': return _j.ToString();
                case 'F': return _f.ToString();
                case 'D': return _d.ToString();
                case 'L':
                case '[':
                    var value = target(_l);
                    return value == null ? "null" : value is string s ? "\"" + s + "\"" : value is Java.Lang.Throwable t ? t.ToString() : value.GetType().Name;
                default: return _i.ToString();
            }
        }
    }

    public sealed class JniType
    {
        internal JniType()
        {
            PeerReference = new JniObjectReference(JavaVm.NewGlobal(this));
        }

        public JniObjectReference PeerReference { get; }
    }

    // The members of one Java class. Methods print their call and answer the type's default; fields keep what is set.
    public class JniPeerMembers
    {
        private readonly Dictionary<string, object> _staticFields = new Dictionary<string, object>();
        private readonly ConditionalWeakTable<IJavaPeerable, Dictionary<string, object>> _instanceFields = new ConditionalWeakTable<IJavaPeerable, Dictionary<string, object>>();

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType();
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
            InstanceFields = new JniInstanceFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniStaticFields StaticFields { get; }
        public JniInstanceFields InstanceFields { get; }

        private static object Get(Dictionary<string, object> fields, string id)
        {
            lock (fields)
            {
                return fields.TryGetValue(id, out var value) ? value : null;
            }
        }

        private static void Set(Dictionary<string, object> fields, string id, object value)
        {
            lock (fields)
            {
                fields[id] = value;
            }
        }

        public sealed class JniInstanceMethods
        {
            private readonly JniPeerMembers _members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                _members = members;
            }

            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                JavaVm.Call(_members, constructorSignature, parameters);
                return new JniObjectReference(JavaVm.NewLocal(null));
            }

            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
            }
        }

        public sealed class JniStaticMethods
        {
            private readonly JniPeerMembers _members;

            internal JniStaticMethods(JniPeerMembers members)
            {
                _members = members;
            }

            public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => JavaVm.Call(_members, encodedMember, parameters);

            public unsafe bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters)
            {
                JavaVm.Call(_members, encodedMember, parameters);
                return false;
            }

            public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters)
            {
                JavaVm.Call(_members, encodedMember, parameters);
                return 0;
            }

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
            {
                JavaVm.Call(_members, encodedMember, parameters);
                return default;
            }
        }

        public sealed class JniStaticFields
        {
            private readonly JniPeerMembers _members;

            internal JniStaticFields(JniPeerMembers members)
            {
                _members = members;
            }

            public bool GetBooleanValue(string encodedMember) => Get(_members._staticFields, encodedMember) is bool value && value;

            public JniObjectReference GetObjectValue(string encodedMember) => NewLocal(Get(_members._staticFields, encodedMember));

            public void SetValue(string encodedMember, JniObjectReference value) => Set(_members._staticFields, encodedMember, JavaVm.Target(value.Handle));
        }

        public sealed class JniInstanceFields
        {
            private readonly JniPeerMembers _members;

            internal JniInstanceFields(JniPeerMembers members)
            {
                _members = members;
            }

            private Dictionary<string, object> Of(IJavaPeerable self) => _members._instanceFields.GetValue(self, _ => new Dictionary<string, object>());

            public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => NewLocal(Get(Of(self), encodedMember));

            public int GetInt32Value(string encodedMember, IJavaPeerable self) => Get(Of(self), encodedMember) is int value ? value : 0;

            public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) => Set(Of(self), encodedMember, JavaVm.Target(value.Handle));

            public void SetValue(string encodedMember, IJavaPeerable self, int value) => Set(Of(self), encodedMember, value);
        }

        private static JniObjectReference NewLocal(object value) => new JniObjectReference(value == null ? IntPtr.Zero : JavaVm.NewLocal(value));
    }

    public static class TypeManager
    {
        // No Java class loader here to hand the packages to.
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
        }

        // mappings: "java/type:Managed.Type, Assembly" entries.
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
            {
                if (mapping.StartsWith(javaType + ":", StringComparison.Ordinal))
                {
                    return mapping.Substring(javaType.Length + 1);
                }
            }
            return null;
        }
    }
}

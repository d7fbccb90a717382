// Stand-in for the Java VM behind Xamarin.Android's JNI calls: a handle table, and calls into Java that print themselves.
using System;
using System.Collections.Generic;

namespace Java.Interop
{
    internal static class JavaVm
    {
        private static readonly Dictionary<IntPtr, (object Target, bool Local)> Handles = new Dictionary<IntPtr, (object, bool)>();
        private static long _next = 0x1000;

        internal static IntPtr NewLocal(object target) => Add(target, true);

        internal static IntPtr NewGlobal(object target) => Add(target, false);

        private static IntPtr Add(object target, bool local)
        {
            lock (Handles)
            {
                var handle = new IntPtr(_next += 4);
                Handles[handle] = (target, local);
                return handle;
            }
        }

        internal static object Target(IntPtr handle)
        {
            lock (Handles)
            {
                return Handles.TryGetValue(handle, out var entry) ? entry.Target : null;
            }
        }

        // A peer takes over a handle (SetHandle): it stays until the peer is disposed.
        internal static void Bind(IntPtr handle, object target)
        {
            lock (Handles)
            {
                Handles[handle] = (target, false);
            }
        }

        internal static void DeleteLocal(IntPtr handle)
        {
            lock (Handles)
            {
                if (Handles.TryGetValue(handle, out var entry) && entry.Local)
                {
                    Handles.Remove(handle);
                }
            }
        }

        internal static void Delete(IntPtr handle)
        {
            lock (Handles)
            {
                Handles.Remove(handle);
            }
        }

        // "name.(args)ret" or "(args)ret" for a constructor: prints the call with its arguments read by the signature.
        internal static unsafe void Call(JniPeerMembers members, string encodedMember, JniArgumentValue* args)
        {
            int paren = encodedMember.IndexOf('(');
            string name = paren > 0 ? encodedMember.Substring(0, paren - 1) : "<init>";
            var values = new List<string>();
            for (int i = paren + 1, n = 0; i < encodedMember.Length && encodedMember[i] != ')'; n++)
            {
                int start = i;
                while (encodedMember[i] == '[')
                {
                    i++;
                }
                i = encodedMember[i] == 'L' ? encodedMember.IndexOf(';', i) + 1 : i + 1;
                values.Add(args == null ? "?" : args[n].Format(encodedMember[start], Target));
            }
            Android.Runtime.StandIn.Print($"[java] {members.JniPeerTypeName.Replace('/', '.')}.{name}({string.Join(", ", values)})");
        }
    }
}

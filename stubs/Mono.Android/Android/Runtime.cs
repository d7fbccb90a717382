// Stand-in for Mono.Android's Android.Runtime: binding attributes, handle ownership, JNIEnv string and handle calls.
using System;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNIEnv
    {
        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : JavaVm.NewLocal(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var text = JavaVm.Target(value) as string;
            if (transfer == JniHandleOwnership.TransferLocalRef)
            {
                JavaVm.DeleteLocal(value);
            }
            return text;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : JavaVm.NewLocal(value);

        public static void DeleteLocalRef(IntPtr handle) => JavaVm.DeleteLocal(handle);
    }

    public static class ResourceIdManager
    {
        // Library resource ids are final here: nothing to update.
        public static void UpdateIdValues()
        {
        }
    }

    // Where the Android stand-ins print what a phone would show or log.
    internal static class StandIn
    {
        internal static void Print(string line) => Xamarin.Forms.Platform.Text.TextConsole.Write(line);
    }
}

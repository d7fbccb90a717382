// Stand-in for Mono.Android's Java.Lang and Java.IO peers: managed objects with a JNI handle, no Java VM behind them.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable, IJavaPeerable
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));
        private readonly bool _ownHandle;
        private IntPtr _handle;

        // Hand-written peers get their handle when first asked for it.
        public Object()
        {
            _ownHandle = true;
        }

        // Generated peers: the handle comes from the Java constructor (SetHandle) or from the caller.
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                SetHandle(handle, transfer);
            }
        }

        public IntPtr Handle
        {
            get
            {
                if (_handle == IntPtr.Zero && _ownHandle)
                {
                    _handle = JavaVm.NewGlobal(this);
                }
                return _handle;
            }
        }

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            _handle = value;
            JavaVm.Bind(value, this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            var target = JavaVm.Target(handle) as T;
            if (transfer == JniHandleOwnership.TransferLocalRef)
            {
                JavaVm.DeleteLocal(handle);
            }
            return target;
        }

        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                JavaVm.Delete(_handle);
                _handle = IntPtr.Zero;
            }
        }
    }

    // A Java.Lang.Object here (the real one is a System.Exception): the bindings cast it to Java.Lang.Object.
    public class Throwable : Object
    {
        private string _text;

        // A Java throwable that carries a managed exception (Xamarin.Android's JavaProxyThrowable).
        public static Throwable FromException(System.Exception exception) => new Throwable { _text = exception.ToString() };

        public override string ToString() => _text ?? base.ToString();
    }

    public sealed class Long : Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
    }

    public class RandomAccessFile : Java.Lang.Object
    {
    }
}

// Stand-in for Java's runtime as .NET for Android binds it (Java.Lang, Java.Interop, Java.Util's
// UUID and Java.Util.Concurrent's executors). There is no Java VM here: the JNI table of
// Android.Runtime.cs keeps stand-in Java objects behind handles, so that a binding's getters
// (ProductDetails.cs) read what the stand-in that made the object put into it.
using System.Reflection;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public IntPtr Handle { get; }
        public JniObjectReference(IntPtr handle) { Handle = handle; }
    }

    public struct JniArgumentValue
    {
        public IntPtr Handle;
        public JniArgumentValue(IntPtr handle) { Handle = handle; }
    }

    public sealed class JniPeerType
    {
        public JniObjectReference PeerReference { get; }
        internal JniPeerType(string name) { PeerReference = new JniObjectReference(Android.Runtime.JNIEnv.NewString(name)); }
    }

    public class JniPeerMembers
    {
        public JniPeerType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniPeerType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods();
        }
    }

    /// <summary>Calls a method of a stand-in Java object: answers the value stored under its id.</summary>
    public sealed unsafe class JniInstanceMethods
    {
        static object Call(string id, IJavaPeerable self) =>
            Android.Runtime.JNIEnv.Peer(self.Handle) is Android.Runtime.JavaPeer peer && peer.Values.TryGetValue(id, out var value) ? value : null;

        static JniObjectReference Ref(object value) =>
            new JniObjectReference(value is Java.Lang.Object o ? o.Handle : Android.Runtime.JNIEnv.Register(value));

        public JniObjectReference InvokeAbstractObjectMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Ref(Call(id, self));
        public JniObjectReference InvokeVirtualObjectMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Ref(Call(id, self));
        public JniObjectReference InvokeNonvirtualObjectMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Ref(Call(id, self));
        public int InvokeAbstractInt32Method(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToInt32(Call(id, self) ?? 0);
        /// <summary>
        /// Answers a stored int if there is one, else the handle's hash code, so an object with no
        /// stored value still gets a number tied to its handle; the real call runs the Java method.
        /// </summary>
        public int InvokeNonvirtualInt32Method(string id, IJavaPeerable self, JniArgumentValue* args) => Call(id, self) is int i ? i : self.Handle.GetHashCode();
        public long InvokeAbstractInt64Method(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToInt64(Call(id, self) ?? 0L);
        /// <summary>
        /// Equal only when the first argument is the same handle as the object, where the real call
        /// runs the Java method.
        /// </summary>
        public bool InvokeNonvirtualBooleanMethod(string id, IJavaPeerable self, JniArgumentValue* args) =>
            args != null && args[0].Handle == self.Handle;
    }

    public interface IJavaPeerable
    {
        IntPtr Handle { get; }
    }
}

namespace Java.Lang
{
    public interface ICharSequence
    {
        string ToString();
    }

    public class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }

    public class Class : Object
    {
        public Class(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class Object : Android.Runtime.IJavaObject, Java.Interop.IJavaPeerable, IDisposable
    {
        public IntPtr Handle { get; private set; }

        public Object() { Handle = Android.Runtime.JNIEnv.Register(new Android.Runtime.JavaPeer(this)); }

        /// <summary>
        /// Keeps the handle as given and ignores the ownership argument, so no reference is copied
        /// or released.
        /// </summary>
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Handle = handle; }

        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        public virtual bool Equals(Object obj) => ReferenceEquals(this, obj);

        /// <summary>Wraps a handle of the table in the binding type T, as the JNI bridge does.</summary>
        public static T GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class
        {
            if (handle == IntPtr.Zero) return null;
            var target = Android.Runtime.JNIEnv.Peer(handle);
            if (target is T same) return same;
            if (target is Android.Runtime.JavaPeer { Owner: T owner }) return owner;
            // For an interface T, the first non-abstract type in T's assembly that implements it
            // is built over the handle; the real bridge looks up the type bound to the object's
            // Java class.
            var type = typeof(T).IsInterface ? typeof(T).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t)) : typeof(T);
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class => GetObject<T>(handle, transfer);

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Java.Lang.Annotation
{
    public interface IAnnotation : Android.Runtime.IJavaObject
    {
        Java.Lang.Class AnnotationType();
        bool Equals(Java.Lang.Object obj);
        int GetHashCode();
        string ToString();
    }
}

namespace Java.Util
{
    public class UUID
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        public static UUID FromString(string text) => new UUID(Guid.Parse(text));
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is UUID other && other.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}

namespace Java.Util.Concurrent
{
    public interface IExecutor { void Execute(Action action); }

    public static class Executors
    {
        /// <summary>Runs each callback at once on the caller's thread.</summary>
        public static IExecutor NewSingleThreadExecutor() => new InlineExecutor();
        sealed class InlineExecutor : IExecutor { public void Execute(Action action) => action(); }
    }
}

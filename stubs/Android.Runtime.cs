// Stand-in for Android.Runtime of .NET for Android: the attributes of bound types and a JNI
// environment over a table of stand-in Java objects (handle -> object), with no Java VM.
namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
        public RegisterAttribute(string name, string signature, string connector) : this(name) { }
        public bool DoNotGenerateAcw { get; set; }
    }

    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

    /// <summary>A stand-in Java object: the value each method id answers.</summary>
    public sealed class JavaPeer
    {
        public JavaPeer(object owner = null) { Owner = owner; }
        public object Owner { get; }
        public Dictionary<string, object> Values { get; } = new();
        public string ClassName { get; set; } = "java/lang/Object";
    }

    public struct JValue
    {
        public IntPtr Handle;
        public JValue(IntPtr handle) { Handle = handle; }
    }

    public static class JNIEnv
    {
        static readonly Dictionary<IntPtr, object> table = new();
        static long next;

        public static IntPtr Register(object value)
        {
            if (value == null) return IntPtr.Zero;
            lock (table)
            {
                var handle = new IntPtr(++next);
                table[handle] = value;
                return handle;
            }
        }

        public static object Peer(IntPtr handle)
        {
            lock (table) return table.TryGetValue(handle, out var value) ? value : null;
        }

        public static string GetString(IntPtr handle, JniHandleOwnership transfer) => Peer(handle)?.ToString();
        public static IntPtr NewString(string text) => Register(text);
        public static IntPtr ToLocalJniHandle(Java.Lang.Object value) => value?.Handle ?? IntPtr.Zero;
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => Register(name + "." + signature);
        public static IntPtr GetObjectClass(IntPtr handle) => Register((Peer(handle) as JavaPeer)?.ClassName);
        public static string GetClassNameFromInstance(IntPtr handle) => (Peer(handle) as JavaPeer)?.ClassName;
        public static bool IsInstanceOf(IntPtr handle, IntPtr kls) => Peer(handle) is JavaPeer peer && peer.ClassName == GetString(kls, JniHandleOwnership.DoNotTransfer);
        /// <summary>
        /// Returns the same handle without making a new reference, and the two deletes below do
        /// nothing, so a registered handle stays in the table; real JNI creates and frees separate
        /// references.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;
        public static void DeleteLocalRef(IntPtr handle) { }
        public static void DeleteGlobalRef(IntPtr handle) { }

        static object Call(IntPtr handle, IntPtr method) =>
            Peer(handle) is JavaPeer peer && peer.Values.TryGetValue(GetString(method, JniHandleOwnership.DoNotTransfer), out var v) ? v : null;

        public static IntPtr CallObjectMethod(IntPtr handle, IntPtr method) => Call(handle, method) is Java.Lang.Object o ? o.Handle : Register(Call(handle, method));
        public static int CallIntMethod(IntPtr handle, IntPtr method) => Convert.ToInt32(Call(handle, method) ?? 0);
        /// <summary>
        /// True only when the first argument is the very same handle as the object, where real JNI
        /// runs the Java method in the VM.
        /// </summary>
        public static unsafe bool CallBooleanMethod(IntPtr handle, IntPtr method, JValue* args) => args != null && args[0].Handle == handle;
    }

    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class JavaList<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Peer(handle) as IList<T>;
        public static IntPtr ToLocalJniHandle(IList<T> list) => JNIEnv.Register(list);
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged; the real wrapper returns a new delegate around it.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
delegate int _JniMarshal_PP_I(IntPtr jnienv, IntPtr klass);
delegate bool _JniMarshal_PPL_Z(IntPtr jnienv, IntPtr klass, IntPtr p0);

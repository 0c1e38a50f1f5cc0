// Stand-in for Unity's AndroidJNI: there is no Java VM here, so attaching a thread to it and
// detaching it succeed (0) and do nothing more.
namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }

        public static int DetachCurrentThread() { return 0; }
    }
}

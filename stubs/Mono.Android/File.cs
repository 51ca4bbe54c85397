// Stand-in for Java.IO.File (Mono.Android), which Xamarin.Android would supply and is not on
// this machine: a path on the phone's storage.
namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

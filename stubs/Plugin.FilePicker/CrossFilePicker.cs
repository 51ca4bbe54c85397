// Stand-in for Plugin.FilePicker's CrossFilePicker, which no registry here serves: the file
// picker the app asks for.
namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();
    }
}

using System.Threading.Tasks;

namespace Chinese.Interfaces
{
    /// <summary>
    /// Lets the user choose where a file is saved. SaveFileAsync returns the chosen location, or
    /// null when the user cancels; SaveSettings remembers a location for the next save.
    /// </summary>
    public interface ISaveFilePicker
    {
        Task<string> SaveFileAsync(string fileName, string content);
        void SaveSettings(string location);
    }
}

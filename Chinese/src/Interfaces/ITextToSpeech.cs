using System.Collections.Generic;
using System.Threading.Tasks;

namespace Chinese.Interfaces
{
    /// <summary>
    /// Speech synthesis of Chinese text. Droid/Classes/TextToSpeechImplementation.cs implements it
    /// on Android.
    /// </summary>
    public interface ITextToSpeech
    {
        Task<bool> Speak(string text, string language = "zh-CN");
        void Speak(List<string> text);
        void Stop();
        List<Voice> GetVoices();
    }
}

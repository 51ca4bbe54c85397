/*
 * Speaks text with the Android text-to-speech engine, set to Chinese. The engine is created on the
 * first Speak call. Its asynchronous OnInit callback sets the Chinese locale, marks the engine
 * ready and speaks whatever is stored in toSpeak, so a request made before initialisation is not
 * lost. Each Speak installs a new utteranceProgressListener, and that listener's OnDone completes
 * the returned task.
 */
using System;
using Android.Speech.Tts;
using System.Threading.Tasks;
using System.Collections.Generic;
using Chinese.Interfaces;
using Xamarin.Forms;
using Chinese.Droid.Classes;

namespace Chinese.Droid.Classes
{
	public class TextToSpeechImplementation : Java.Lang.Object, Interfaces.ITextToSpeech, TextToSpeech.IOnInitListener
    {
		TextToSpeech speaker;
		/// <summary>
		/// The last requested text, shared with OnInit so that the first request can be spoken once
		/// the engine finishes initialising.
		/// </summary>
		string toSpeak;
		/// <summary>
		/// Set only by a successful OnInit; while it is false, Speak stores the text and returns
		/// without speaking.
		/// </summary>
		bool ready;

		public Task<bool> Speak(string text, string language = "zh-CN")
		{
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

			toSpeak = text;
			if (speaker == null)
			{
				speaker = new TextToSpeech(MainActivity.Instance, this);
			}

            // Without an Activity context no listener is installed, so the task completes at once
            // instead of waiting for OnDone.
            var parent = Forms.Context as Android.App.Activity;
            if (parent != null)
            {
                speaker.SetOnUtteranceProgressListener(new utteranceProgressListener(parent, () => {
                    tcs.TrySetResult(true);
                }));
            }
            else
                tcs.TrySetResult(true);

            // On first use the engine may still be initialising; the text is then spoken once
            // initialisation completes.
            if (ready)
                speaker.Speak(toSpeak, QueueMode.Flush, null, "utterance");

            return tcs.Task;
		}

        /// <summary>
        /// The sentences are joined and spoken as a single utterance, so each one is heard.
        /// </summary>
        public void Speak(List<string> text)
        {
            Speak(string.Join(" ", text), "zh-CN");
        }

		public void Stop()
		{
			if (speaker != null)
				speaker.Stop();
		}

        public List<Voice> GetVoices()
        {
            return new List<Voice>();
        }

        /// <summary>
        /// Only a Success status sets the locale and ready; any other status leaves the engine
        /// unused.
        /// </summary>
        public void OnInit(OperationResult status)
        {
            if (status.Equals(OperationResult.Success))
            {
                speaker.SetLanguage(Java.Util.Locale.Chinese);
                ready = true;
                if (toSpeak != null)
                    speaker.Speak(toSpeak, QueueMode.Flush, null, "utterance");
            }
        }
    }

    /// <summary>
    /// Forwards the engine's done callback to an optional action; start and error callbacks are
    /// only logged.
    /// </summary>
    public class utteranceProgressListener : Android.Speech.Tts.UtteranceProgressListener
    {
        private Android.App.Activity _parent;
        private Action _action;

        public utteranceProgressListener(Android.App.Activity p_parent)
        {
            _parent = p_parent;
        }

        public utteranceProgressListener(Android.App.Activity p_parent, Action action)
        {
            _parent = p_parent;
            _action = action;
        }

        public override void OnStart(string utteranceId)
        {
            Console.WriteLine("OnStart called");
        }

        public override void OnError(string utteranceId)
        {
            Console.WriteLine("OnError called");
        }

        public override void OnDone(string utteranceId)
        {
            Console.WriteLine("OnDone called");
            _action?.Invoke();
        }
    }
}

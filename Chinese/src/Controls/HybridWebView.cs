using System;
using Xamarin.Forms;

namespace Chinese.Controls {
    public class HybridWebView : View {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(HybridWebView), defaultValue: default(string));

        /// <summary>
        /// variable to hold action
        /// </summary>
        Action<string> action;

        /// <summary>
        /// monitor url changes
        /// </summary>
        public string Uri {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Register an Action<string>
        /// </summary>
        /// <param name="callback">the callback to be invoked when InvokeAction is called</param>
        public void RegisterAction(Action<string> callback) {
            // Only one callback is kept. Registering again replaces it, and Cleanup clears it so
            // later InvokeAction calls do nothing.
            action = callback;
        }

        /// <summary>
        /// Cleanup the registered actions
        /// </summary>
        public void Cleanup() {
            action = null;
        }

        /// <summary>
        /// Invokes the C# callback from Javascript
        /// </summary>
        /// <param name="data">data from Javascript function</param>
        public void InvokeAction(string data) {

            // A null payload is dropped just like a missing callback, so a registered action never
            // receives null.
            if (action == null || data == null) {
                return;
            }
            action.Invoke(data);
        }

        /// <summary>
        /// method to be set by the renderers to evaluate Javascript code
        /// </summary>
        public Action<string> Eval { get; set; } = (string s) => { };
    }
}

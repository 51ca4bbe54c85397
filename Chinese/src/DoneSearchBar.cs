/*
 * SearchBar subclass adding bindable tint colors, style names and a keyboard, plus plain flags and
 * callback slots for cancel-button handling, keyboard height, and language or operator selection.
 * The bindable values live in the BindableObject store. The flags and callbacks are ordinary
 * auto-properties, so setting them raises no property change, and bindings cannot target them.
 */
using Xamarin.Forms;

namespace Chinese
{
    public class DoneSearchBar : SearchBar
    {
        /// <summary>
        /// The tint colors default to null, meaning no color is set. The two style properties below
        /// default to the string "Default".
        /// </summary>
        public static readonly BindableProperty BarTintProperty =
            BindableProperty.Create<DoneSearchBar, Color?>(p => p.BarTint, null);
        
        public static readonly BindableProperty TextTintProperty =
            BindableProperty.Create<DoneSearchBar, Color?>(p => p.TextTint, null);

        public static readonly BindableProperty SearchStyleProperty =
            BindableProperty.Create<DoneSearchBar, string>(p => p.SearchStyle, "Default");     

        public static readonly BindableProperty BarStyleProperty =
            BindableProperty.Create<DoneSearchBar, string>(p => p.BarStyle, "Default");

        /// <summary>
        /// Registered under the name Keyboard on DoneSearchBar with Keyboard.Default as its
        /// default. The Keyboard property below reads and writes this store.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(DoneSearchBar), Xamarin.Forms.Keyboard.Default);
       
        public Color? BarTint
        {
            get { return (Color?)GetValue(BarTintProperty); }
            set { SetValue(BarTintProperty, value); }
        }

        public Color? TextTint
        {
            get { return (Color?)GetValue(TextTintProperty); }
            set { SetValue(TextTintProperty, value); }
        }
        
        /// <summary>
        /// Declared nullable, but the backing property defaults to "Default", so it reads null only
        /// after null is set explicitly.
        /// </summary>
        public string? SearchStyle
        {
            get { return (string)GetValue(SearchStyleProperty); }
            set { SetValue(SearchStyleProperty, value); }
        }

        public string? BarStyle
        {
            get { return (string)GetValue(BarStyleProperty); }
            set { SetValue(BarStyleProperty, value); }
        }
        public Keyboard? Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
        public bool AlwaysShowCancelButton { get; set; }
        public System.Action<string>? UpdateButtons { get; set; }
        public bool IsDictionary { get; set; }
        public System.Action<double>? UpdateKeyboardHeight { get; set; }
        public System.Action<int>? SetSelectedOperator { get; set; }

        public System.Action<int>? SetSelectedLanguage { get; set; }
        public System.Action<int>? ChangeKeyboardLanguage { get; set; }

        public System.Action? DeleteCharacterCursorPosition { get; set; }
        public System.Action? CancelButtonPressed { get; set; }

        public System.Action? HideCancelButton { get; set; }

        public bool HideCancelButtonOnTextEmpty { get; set; }
    }
}

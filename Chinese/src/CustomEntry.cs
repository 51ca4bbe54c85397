/*
 * Entry subclass that chains focus between fields. Calling EntryActionFired raises EventTriggered,
 * and the handler wired in the constructor moves focus to NextEntry and then runs DoneCommand with
 * a null parameter. It also exposes a bindable Tag and a bindable ReturnKeyType that defaults to
 * Done, plus callback slots for language selection.
 */
using System;
using Xamarin.Forms;

namespace Chinese
{
    public class CustomEntry : Entry
    {
        public event EventHandler EventTriggered;
        public CustomEntry? NextEntry { get; set; }

        public const string ReturnKeyPropertyName = "ReturnKeyType";

        public object Tag
        {
            get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }
        public static readonly BindableProperty TagProperty =
            BindableProperty.Create(propertyName: "Tag",
                returnType: typeof(object),
                declaringType: typeof(CustomEntry),
                defaultValue: default(object));


        /// <summary>
        /// Each step is null-conditional, so an entry with no NextEntry or no DoneCommand skips
        /// that step, and focus moves before the command runs.
        /// </summary>
        private static void Goto(object sender, EventArgs e)
        {
            ((CustomEntry)sender)?.NextEntry?.Focus();
            ((CustomEntry)sender)?.DoneCommand?.Execute(null);
        }
        public void EntryActionFired()
        {
            this.EventTriggered?.Invoke(this, null);
        }
        public bool IsDictionary { get; set; }
        public System.Action<int>? SetSelectedLanguage { get; set; }
        public System.Action<int>? ChangeKeyboardLanguage { get; set; }

        public CustomEntry()
        {
            this.EventTriggered += Goto;
            // A fixed height of 40 is applied at construction, so it holds unless HeightRequest is
            // set again later.
            this.HeightRequest = 40;
        }
        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create(propertyName: "ReturnKeyType", returnType: typeof(ReturnKeyTypes), declaringType: typeof(CustomEntry), defaultValue: ReturnKeyTypes.Done);

        public ReturnKeyTypes ReturnKeyType
        {
            set
            {
                SetValue(ReturnKeyTypeProperty, value);
            }
            get
            {
                return (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            }
        }

        public Command? DoneCommand { get; set; }
    }
}

/*
 * A tappable placeholder cell for one character that exposes its XAML labels, indicator bar and
 * frame as properties so the owner can fill them in. Taps are reported back to the owner through
 * the callback, with the cell's index. Sizes vary by platform and, on tablets, by split-view
 * state.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CharacterPlaceHolderView : ContentView
    {
        public CharacterPlaceHolderView(int index, Action<int> clicked)
        {
            InitializeComponent();

            // Larger character font applies only on tablets, and only outside split view or in a
            // wide split view.
            if (Device.Idiom == TargetIdiom.Tablet && (!App.IsSplitView || App.IsWideSplitView))
            {
                lbCharacter.FontSize = 40;
            }

            // The named XAML elements are re-exposed so callers can set text and colors directly.
            Character = lbCharacter;
            PinyinNoTones = lbPinyinNoTones;
            lbPinyinNoTones.Text = "";
            PinyinTones = lbPinyinTones;
            lbPinyinTones.Text = "";
            Indicator = bvIndicator;
            Frame = frFrame;
            Index = index;
            Pinyin = "";
            Clicked = clicked;

            Character.TextColor = (Color)Application.Current.Resources["greenTextColor"];
            Indicator.BackgroundColor = Utils.GrayColor;

            if (Device.RuntimePlatform == "Android")
            {
                // Android uses a fixed 50 by 50 button with no padding, while other platforms size
                // the whole view instead.
                Button.Padding = new Thickness(0.0);
                Button.HeightRequest = 50.0;
                Button.WidthRequest = 50.0;
                Padding = new Thickness(0.0);
                bvIndicator.Margin = new Thickness(0.0, 0.0, 0.0, 2.0);
            }
            else
            {
                MinimumWidthRequest = 58.0;
                HeightRequest = 98.0;
            }
        }

        public Label Character { get; set; }

        public Label PinyinNoTones { get; set; }

        public Label PinyinTones { get; set; }

        public BoxView Indicator { get; set; }

        public Frame Frame { get; set; }

        public int Index { get; set; }

        public string Pinyin { get; set; }

        public bool Skip { get; set; }

        public Action<int> Clicked { get; set; }

        public string PinyinNumbers { get; set; }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // A cell marked Skip ignores taps, and a null callback is tolerated.
            if (!Skip)
            {
                Clicked?.Invoke(Index);
            }
        }
    }
}

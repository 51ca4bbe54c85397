// Stand-in for FormsGestures' ImageButton (FormsGestures), which no registry here serves: a
// Xamarin.Forms ImageButton (Clicked, Command, SendClicked) with the size its image is drawn at.
using Xamarin.Forms;

namespace FormsGestures
{
    public class ImageButton : Xamarin.Forms.ImageButton
    {
        public static readonly BindableProperty ImageWidthRequestProperty = BindableProperty.Create(
            nameof(ImageWidthRequest), typeof(double), typeof(ImageButton), -1.0);

        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create(
            nameof(ImageHeightRequest), typeof(double), typeof(ImageButton), -1.0);

        /// <summary>
        /// Width of the image inside the button (-1: the image's own).
        /// </summary>
        public double ImageWidthRequest
        {
            get { return (double)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        /// <summary>
        /// Height of the image inside the button (-1: the image's own).
        /// </summary>
        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }
    }
}

// Stand-in for Syncfusion's SfPdfViewer (Syncfusion.SfPdfViewer.XForms), which no registry here
// serves: a view that keeps the PDF stream it is given; printing, a device service, is only
// recorded (PrintCount).
using System;
using System.IO;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public class SfPdfViewer : View, IDisposable
    {
        public static readonly BindableProperty InputFileStreamProperty = BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null);
        public static readonly BindableProperty IsToolbarVisibleProperty = BindableProperty.Create(nameof(IsToolbarVisible), typeof(bool), typeof(SfPdfViewer), true);
        public static readonly BindableProperty ShowPageNumberProperty = BindableProperty.Create(nameof(ShowPageNumber), typeof(bool), typeof(SfPdfViewer), true);

        /// <summary>
        /// The document shown; the viewer reads it but never closes it.
        /// </summary>
        public Stream InputFileStream
        {
            get => (Stream)GetValue(InputFileStreamProperty);
            set => SetValue(InputFileStreamProperty, value);
        }

        public bool IsToolbarVisible
        {
            get => (bool)GetValue(IsToolbarVisibleProperty);
            set => SetValue(IsToolbarVisibleProperty, value);
        }

        public bool ShowPageNumber
        {
            get => (bool)GetValue(ShowPageNumberProperty);
            set => SetValue(ShowPageNumberProperty, value);
        }

        /// <summary>
        /// How many times Print was asked for.
        /// </summary>
        public int PrintCount { get; private set; }

        /// <summary>
        /// Sends the document shown to the printer: recorded only.
        /// </summary>
        public void Print()
        {
            PrintCount++;
        }

        /// <summary>
        /// Lets go of the document shown.
        /// </summary>
        public void Dispose()
        {
            InputFileStream = null;
        }
    }
}

/*
 * Adds a parameterless constructor to the partial ExampleView class, whose only step is calling
 * CustomLoad.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;
using SkiaSharp;
using Chinese;

namespace Chinese.Parts.Reference
{
  public partial class ExampleView : CustomContentView
  {
    public ExampleView ()
    {
      CustomLoad ();
    }
  }
}

/*
 * Declares two layout properties for the view: a private array of child views and a public parent
 * layout.
 */
namespace Chinese.Parts.Parameters
{
    public partial class ParametersView
    {
        Xamarin.Forms.View[] ChildLayouts { get; set; }

        public Xamarin.Forms.Layout ParentLayout { get; set; }

    }
}

/*
 * Three Android renderers for custom input controls. The button renderer removes the image from
 * buttons that have text. For the rest, it tints each compound image with the text colour, shrinks
 * it and places it on the side given by the content layout. It redoes this on attach, on every
 * property change and when a child view is attached. The editor and entry renderers, on first
 * attach, replace the native background with a transparent drawable, which removes the underline.
 * They also turn off suggestions and set the hint colour from the lightTextColor resource.
 */
using System;
using System.Linq;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using Android.Views;
using Android.Text;
using Android.Widget;
using ImageSource = Xamarin.Forms.ImageSource;
using NativeColor = Android.Graphics.Color;

namespace Chinese.Droid {
    public class CustomButtonRenderer : ButtonRenderer {

        private GradientDrawable _normal;
        private GradientDrawable _pressed;
        /// <summary>
        /// Scratch bounds for the current image, recomputed on every pass.
        /// </summary>
        private int left;
        private int top;
        private int right;
        private int bottom;
        /// <summary>
        /// Width of the first image seen, cached once (-1 means not yet measured). Later passes
        /// scale from the original size rather than from the already shrunk bounds.
        /// </summary>
        int size = -1;

        public CustomButtonRenderer(Context context) : base(context) {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e) {
            base.OnElementChanged(e);
            if (Control != null) {
                SetColors();
                // Turns off the native all-caps styling, so button text shows in its own case.
                Control.SetAllCaps(false);
            }

        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            base.OnElementPropertyChanged(sender, e);

            // Re-run on every property change, so a new text colour, image or layout updates the
            // drawables.
            SetColors();
        }

        void SetEffect(Xamarin.Forms.Button newElement) {

            if (Element.BackgroundColor != Xamarin.Forms.Color.Transparent && Element.BackgroundColor != Xamarin.Forms.Color.Default) {
                var density = System.Math.Max(1f, this.Resources.DisplayMetrics.Density);
                var button = newElement;
                var cornerRadius = ((float)Xamarin.Forms.Application.Current.Resources["groupCornerRadius"]) * density;
                var backgroundColor = Element.BackgroundColor;
                _normal = new GradientDrawable();
                _normal.SetColor(backgroundColor.ToAndroid());
                _normal.SetStroke(0, button.BorderColor.ToAndroid());
                _normal.SetCornerRadius(cornerRadius);

                _pressed = new GradientDrawable();
                var pressedAndroidColor = backgroundColor.AddLuminosity(-0.05).ToAndroid();
                _pressed.SetColor(pressedAndroidColor);
                _pressed.SetCornerRadius(cornerRadius);

                var stateList = new StateListDrawable();
                stateList.AddState(new[] { Android.Resource.Attribute.StatePressed }, _pressed);
                stateList.AddState(new int[0], _normal);
                Control.SetBackground(stateList);

                Control.SetTextColor(Element.TextColor.ToAndroid());
            }
        }


        void SetColors() {
            var button = Element;

            if (button != null && Control != null) {

                // A button with text drops its image altogether. Clearing ImageSource raises
                // another property change, which lands here again and returns.
                if (!string.IsNullOrEmpty(button.Text)) {
                    button.ImageSource = null;
                    return;
                }


                // GetCompoundDrawables returns the four slots left, top, right and bottom; an
                // empty slot throws inside the try and is skipped.
                foreach (var image in Control.GetCompoundDrawables()) {
                    try {
                        // A transparent text colour leaves the image untouched.
                        if (button.TextColor != Xamarin.Forms.Color.Transparent) {
                            if ((int)Android.OS.Build.VERSION.SdkInt >= 29) {
                                image.SetColorFilter(new BlendModeColorFilter(button.TextColor.ToAndroid(), Android.Graphics.BlendMode.SrcIn));
                            } else {
                                image.SetColorFilter(button.TextColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcIn);
                            }

                            if (size == -1) {
                                size = image.Bounds.Right - image.Bounds.Left;
                            }

                            // Example: a first image 60 px wide gives right and bottom of 24 (60 /
                            // 2.5). SetBounds takes edge coordinates, so from a zero origin the
                            // image is drawn 24 px square.
                            if (string.IsNullOrEmpty(button.Text?.Trim())) {
                                left = image.Bounds.Left;
                                top = image.Bounds.Top;
                                right = (int)(size / 2.5);
                                bottom = (int)(size / 2.5);
                            } else {
                                left = image.Bounds.Left;
                                top = image.Bounds.Top;
                                right = size / 2;
                                bottom = size / 2;
                            }
                            image.SetBounds(left, top, right, bottom);

                            var contentLayout = Element.ContentLayout;
                            // The Forms spacing becomes the native gap between image and text,
                            // used as raw pixels with no density scaling.
                            Control.CompoundDrawablePadding = (int)contentLayout.Spacing;

                            // The image moves into one slot and the other three are cleared; Left
                            // and any other position fall to the default.
                            switch (contentLayout.Position) {
                                case Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Top:
                                    Control.SetCompoundDrawables(null, image, null, null);
                                    break;
                                case Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Bottom:
                                    Control.SetCompoundDrawables(null, null, null, image);
                                    break;
                                case Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Right:
                                    Control.SetCompoundDrawables(null, null, image, null);
                                    break;
                                default:
                                    Control.SetCompoundDrawables(image, null, null, null);
                                    break;
                            }

                            // The image size changed, so Forms must measure the button again.
                            Element?.InvalidateMeasureNonVirtual(Xamarin.Forms.Internals.InvalidationTrigger.MeasureChanged);
                        }
                    } catch {
                    }
                }
            }
        }

        protected override void AttachViewToParent(Android.Views.View child, int index, ViewGroup.LayoutParams @params) {
            base.AttachViewToParent(child, index, @params);
            SetColors();
        }

        static char[] smallCaps = { '\uF761', '\uF762', '\uF763', '\uF764', '\uF765', '\uF766', '\uF767', '\uF768', '\uF769', '\uF76A', '\uF76B', '\uF76C', '\uF76D', '\uF76E', '\uF76F', '\uF770', '\uF771', '\uF772', '\uF773', '\uF774', '\uF775', '\uF776', '\uF777', '\uF778', '\uF779', '\uF77A' };

        private static string GetSmallCapsString(string input) {
            var chars = input.ToArray();
            for (int i = 0; i < chars.Length; i++) {
                if (chars[i] >= 97 && chars[i] <= 122)   // 'a' to 'z'
                {
                    chars[i] = smallCaps[chars[i] - 97];
                }
            }

            return new string(chars);
        }
    }

    public class CustomEditorRenderer : EditorRenderer {
        CustomEditor entry;

        public CustomEditorRenderer(Context context) : base(context) {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e) {
            base.OnElementChanged(e);
            try {

                // entry is set on the first element only, so the styling runs once per renderer
                // and a later element change leaves it alone.
                if (Element != null && entry == null) {
                    entry = Element as CustomEditor;
                    if (Control != null) {
                        // A transparent GradientDrawable as background removes the default
                        // EditText underline.
                        GradientDrawable bk = new GradientDrawable();
                        bk.SetColor(NativeColor.Transparent);
                        Control.SetBackgroundDrawable(bk);
                        // Only the no-suggestions flag is set as the raw input type, so the
                        // keyboard offers no word suggestions.
                        Control.SetRawInputType(Android.Text.InputTypes.TextFlagNoSuggestions);
                        // The hint colour comes from the lightTextColor app resource. If that
                        // resource is missing or not a Color, the catch swallows the error.
                        Control.SetHintTextColor(Android.Content.Res.ColorStateList.ValueOf(((Xamarin.Forms.Color)Application.Current.Resources["lightTextColor"]).ToAndroid()));
                    }
                }
            } catch {

            }
        }
    }

    public class CustomEntryRenderer : EntryRenderer {
        CustomEntry entry;

        public CustomEntryRenderer(Context context) : base(context) {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e) {
            base.OnElementChanged(e);
            try {

                // Element as CustomEntry yields null for a plain Entry. That leaves entry null, so
                // a later element change runs the setup again.
                if (Element != null && entry == null) {
                    entry = Element as CustomEntry;
                    if (Control != null) {
                        GradientDrawable background = new GradientDrawable();
                        background.SetColor(NativeColor.Transparent);
                        Control.SetBackgroundDrawable(background);
                        Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
                        var hintColor = ((Xamarin.Forms.Color)Application.Current.Resources["lightTextColor"]).ToAndroid();
                        Control.SetHintTextColor(ColorStateList.ValueOf(hintColor));
                    }
                }
            } catch {

            }
        }
    }
}

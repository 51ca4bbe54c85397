/*
 * Turns a finger lift on a label into a search for the tapped text. OnTouch maps the touch point
 * to a character offset through the text layout. GetWordAtPosition widens that offset to the run
 * between break characters from Utils.Breaks, or to a single character when the label's Characters
 * flag is set. The result goes to the label's SearchSelectedText callback.
 */
using Android.Util;
using Android.Views;
using System;
using System.Linq;
using static Android.Views.View;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Xamarin.Forms;

namespace Chinese.Droid {
    public class CustomTouchListener : Java.Lang.Object, IOnTouchListener {
        private readonly TextView control;
        private readonly CustomLabel editor;

        public CustomTouchListener(TextView control, CustomLabel editor) {
            this.control = control;
            this.editor = editor;
        }
        public bool OnTouch(Android.Views.View v, MotionEvent e) {
            if (e.Action == MotionEventActions.Up && e.Action != MotionEventActions.Move) {
                var layout = control.Layout;
                int x = (int)e.GetX();
                int y = (int)e.GetY();
                if (layout != null) {
                    int line = layout.GetLineForVertical(y);
                    int offset = layout.GetOffsetForHorizontal(line, x);

                    string word = GetWordAtPosition(offset);
                    if (word != null) {
                        editor.SearchSelectedText?.Invoke(word);
                    }
                }
            }

            // Returning true consumes every touch event, so the text view's own touch handling
            // never receives them.
            return true;
        }

        /// <summary>
        /// An out-of-range offset gives an empty string. A tap on a break character moves one step
        /// right, so the following word is chosen. Example: in a five-character text with a break
        /// at index 2, tapping index 4 makes SearchLeftPosition return 2. That is bumped to 3, and
        /// SearchRight collects indices 3 and 4.
        /// </summary>
        public string GetWordAtPosition(int start) {
            string word = "";
            if (start >= 0 && start < control.Text.Length) {
                if (!editor.Characters) {
                    if (Utils.Breaks.Contains(control.Text[start].ToString()) && start + 1 < control.Text.Length) {
                        start++;
                    }

                    int left_position = SearchLeftPosition(start);
                    if (left_position >= 0 && left_position < control.Text.Length) {
                        if (Utils.Breaks.Contains(control.Text[left_position].ToString())) {
                            left_position++;
                        }
                        if (left_position >= 0 && left_position < control.Text.Length) {
                            word = SearchRight(left_position);
                        }
                    }
                } else {
                    char l;
                    if (start >= control.Text.Length) {
                        l = control.Text[control.Text.Length - 1];
                    } else {
                        l = control.Text[start];
                    }
                    word = l.ToString();
                }

            }
            return word;
        }

        /// <summary>
        /// Walks left from position until it reads a break character and returns that index, or
        /// returns 0 if the start of the text comes first.
        /// </summary>
        int SearchLeftPosition(int position) {
            if (position == 0) {
                return position;
            }
            char letter;
            do {
                letter = control.Text[position--];
            } while (!Utils.Breaks.Contains(letter.ToString()) && position >= 0);
            return position + 1;
        }

        /// <summary>
        /// Collects characters from position up to, but not including, the next break or the end of
        /// the text.
        /// </summary>
        string SearchRight(int position) {
            string word = "";
            if (position == control.Text.Length) return word;
            do {
                char letter = control.Text[position++];
                if (Utils.Breaks.Contains(letter.ToString())) {
                    break;
                }
                word += letter.ToString();
            } while (position != control.Text.Length);

            return word;
        }
    }


}

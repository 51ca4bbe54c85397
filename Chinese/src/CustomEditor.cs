/*
 * Editor subclass adding a Disabled flag and a cursor-position callback.
 */
using System;
using Xamarin.Forms;

namespace Chinese
{
    public class CustomEditor : Editor
    {
        public bool Disabled { get; set; }
        public Action<int>? SetCursorPosition { get; set; }
    }
}

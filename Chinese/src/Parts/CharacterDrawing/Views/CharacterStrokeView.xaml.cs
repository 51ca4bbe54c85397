/*
 * Draws one step of a character's stroke order on a SkiaSharp canvas, with the strokes before a
 * given index in gray and the stroke at that index in the theme's red. The constructor stores the
 * stroke data and index, then BuildUI styles the frame and grid lines. BuildUI then either shows a
 * locked label when the subscription setting is zero or parses the stroke JSON into a Character.
 * Painting does nothing until that Character exists, and each resize asks for a repaint on the
 * main thread.
 */
using System;
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CharacterStrokeView : ContentView
    {
        readonly CharacterStrokes strokes;
        /// <summary>
        /// Count of strokes drawn in gray, and also the index of the one stroke drawn in red.
        /// </summary>
        readonly int endIndex;
        
        readonly SKColor redColor = ((Color)Application.Current.Resources["redTextColor"]).ToSKColor();
        readonly SKColor defaultColor = App.IsDarkTheme ? SKColors.LightGray : SKColors.DarkGray;
        
        readonly SKPaint characterPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            StrokeWidth = 1,
            IsAntialias = true,
        };
        
        Character character;
        
        /// <summary>
        /// These starting values are overwritten from the canvas size on every paint.
        /// </summary>
        float topMargin = 124, scaleX = 0.7f, scaleY = 0.7f;

        /// <summary>
        /// The word label of the details page that shows this stroke.
        /// </summary>
        public Label LabelWord { get; set; }
        
        public CharacterStrokeView(CharacterStrokes characterStrokes, int end)
        {
			InitializeComponent();

            strokes = characterStrokes;
            endIndex = end;
            
            BuildUI();
        }

        void BuildUI()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                FrameBackground.CornerRadius = 0;
                FrameBackground.Border = new Xamarin.Forms.PancakeView.Border {Thickness = 1, Color = (Color)Application.Current.Resources["separatorColor"]}; 
            }
            
            GridLines.Opacity = 0.2;
            Line1.Stroke = App.IsDarkTheme ? Brush.LightGray : Brush.DarkGray;
            Line2.Stroke = App.IsDarkTheme ? Brush.LightGray : Brush.DarkGray;
            Line3.Stroke = App.IsDarkTheme ? Brush.LightGray : Brush.DarkGray;
            Line4.Stroke = App.IsDarkTheme ? Brush.LightGray : Brush.DarkGray;

            // With subscription zero the canvas is hidden and no Character is built, so the paint
            // handler returns at once.
            if (App.Settings.Subscription == 0)
            {
                LabelLocked.IsVisible = true;
                canvasView.IsVisible = false;
            }
            else
            {
                LoadCharacter();
            }
        }
        
        void LoadCharacter()
        {
            // If strokes is null, character stays null and nothing is ever drawn.
            if (strokes != null)
            {
                character = new Character(strokes.CHARACTER, JObject.Parse(strokes.DATA));
            }
        }
        
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (character == null) return;
            
            try
            {
                SKImageInfo info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;

                canvas.Clear();

                // Scaling by width/1024 makes 1024 path units span the canvas width, so a
                // 512-pixel-wide canvas gives 0.5.
                scaleX = scaleY = (info.Width / 1024f);

                // Places the origin 124/1224 of the height above the bottom, so a height of 1224
                // puts it at 1100.
                topMargin = (float)info.Height - (info.Height * 124 / 1224);

                canvas.Translate(0, topMargin);

                // The gray strokes are joined into one SVG path string so they are parsed and
                // drawn in a single call.
                string p = "";
                SKPath path;

                for (int i = 0; i < endIndex; i++)
                {
                    Stroke stroke = character.Strokes[i];
                    
                    p += stroke.Path;
                }
                
                characterPaint.Color = defaultColor;
                path = SKPath.ParseSvgPathData(p);
                // The negative Y scale flips the path so its y axis points up from the translated
                // origin.
                path.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                canvas.DrawPath(path, characterPaint);

                characterPaint.Color = redColor;
                // If this lookup throws, the catch below logs it and the gray strokes already
                // drawn stay on the canvas.
                p = character.Strokes[endIndex].Path;
                path = SKPath.ParseSvgPathData(p);
                path.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                canvas.DrawPath(path, characterPaint);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // A new size changes the scale and margin, so the surface must be repainted.
            Device.BeginInvokeOnMainThread(() => canvasView.InvalidateSurface());
        }
    }
}

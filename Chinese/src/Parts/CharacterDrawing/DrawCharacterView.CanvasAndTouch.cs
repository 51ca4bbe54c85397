/*
 * Runs a handwriting drill on three stacked SkiaSharp canvases plus a grid canvas.
 * SetNextCharacter picks the current character of the current word, loads its stroke JSON and
 * rebuilds characterPath and character, and the paint handlers return early until characterPath is
 * set. Each released touch is checked against the stroke at index completedPaths.Count. A match
 * grows completedPaths, and pathProgress grows either at once or when its interpolation finishes
 * in AnimationAction. Once pathProgress reaches the stroke count, the code either calls
 * NextCharacter or shows the tone buttons, and a gesture drawn on LayoutTones is then classified
 * as a tone and compared with the placeholder's pinyin. The scale and topMargin fields written
 * while painting are read again when converting touches, so painting must run before touches are
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using System.Timers;
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using SkiaSharp.Extended;


using System.Threading;
using Plugin.Vibrate;
using Exception = System.Exception;
using Application = Xamarin.Forms.Application;
using Chinese.Parts.CharacterDrawing.Views;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawCharacterView : CustomContentView
    {


        /// <summary>
        /// Resets the per-character state and moves to the next word when the index is past the end
        /// of the word, or, without wordDetailsView, when the word is not INCLUDED. It skips
        /// punctuation by calling itself, highlights the placeholder, and loads the stroke data.
        /// Each path returns false, including the recursive one.
        /// </summary>
        async Task<bool> SetNextCharacter(int characterIndex = 0)
        {
            try
            {
                // Null-conditional, so this is a no-op when touchDictionary was never created.
                touchDictionary?.Clear();

                LayoutTones.IsVisible = false;

                canvasView.Opacity = 1;

                currentCharacterIndex = characterIndex;

                // New collections drop any pending stroke animation of the previous character.
                // pathProgress 0 makes canvasView draw no accepted strokes, and correctTone 0
                // hides the tone contour on the finger canvas.
                interpolations = new Dictionary<SkiaSharp.Extended.SKPathInterpolation, SKPath>();
                correctPaths = new List<SKPath>();
                pathProgress = 0;
                correctTone = 0;

                ButtonNext.Opacity = 1;

                ButtonGrid.IsVisible = true;
                ButtonShow.IsVisible = true;
                // ImageState is only shown when the view runs on its own, without wordDetailsView.
                if (wordDetailsView == null)
                    ImageState.IsVisible = true;

                // && binds tighter than ||, so the INCLUDED test applies only when wordDetailsView
                // is null. Example: for a two-character word, index 2 is past the end and advances
                // to the next word.
                if (currentCharacterIndex >= words[currentWordIndex].Word.Length || wordDetailsView == null && !words[currentWordIndex].INCLUDED)
                {
                    // In standalone mode with StudyElement.Current, the finished or excluded word
                    // is removed from the current study set by its STUDY_ID.
                    if (wordDetailsView == null && studyElements == StudyElement.Current)
                    {
                        App.ADO.RemoveCurrentElement(words[currentWordIndex].STUDY_ID);
                    }

                    currentCharacterIndex = 0;
                    currentWordIndex++;
                    // Wrapping past the last word reloads the list and restarts at word 0.
                    if (currentWordIndex >= words.Count)
                    {
                        currentWordIndex = 0;
                        await LoadWordList();
                    }

                    // An empty list after the reload ends the drill through Close.
                    if (words.Count == 0)
                    {
                        await Close();
                        return false;
                    }

                    showOutline = false;

                    canvasView?.InvalidateSurface();
                    canvasAnimationView?.InvalidateSurface();
                    canvasFingerView?.InvalidateSurface();

                    // After the word change, execution falls through and loads character 0 of the
                    // new word, because currentCharacterIndex was reset to 0.
                    if (wordDetailsView == null)
                        await AnimateNextWordDrawing(false, false);
                    else
                        await SetNextWord();
                }

                // Punctuation is skipped by recursing with the next index. Example: in a word
                // ending with a comma, the comma's index + 1 equals the length, so the recursive
                // call advances to the next word.
                if (Utils.ChinesePunctuation.Contains(words[currentWordIndex].Word[currentCharacterIndex]))
                {
                    return await SetNextCharacter(++currentCharacterIndex);
                }

                // The placeholder children line up with character positions. The as cast yields
                // null for any other child type, and the highlight is then skipped.
                var holder = PlaceHolders.Children[currentCharacterIndex] as CharacterPlaceHolderView;

                if (holder != null)
                {
                    holder.Indicator.BackgroundColor = Utils.TintColor;
                    // Scrolls only when the placeholder's right edge is past the visible right
                    // edge. The scroll task is not awaited.
                    if (holder.X + holder.Width > ScrollViewCharacters.ScrollX + ScrollViewCharacters.Width)
                    {
                        Utils.Forget(ScrollViewCharacters.ScrollToAsync(holder, ScrollToPosition.Center, true));
                    }
                }

                // Only the first row returned is used. With no row, strokes is null and the
                // loading block below is skipped.
                var resultat = App.ADO.CharacterStrokes(words[currentWordIndex].Word[currentCharacterIndex].ToString(), false);

                strokes = resultat != null && resultat.Count > 0 ? resultat[0] : null;

                if (strokes != null)
                {

                    LabelCharacter.Text = strokes.CHARACTER;

                    var str = "";
                    // DATA holds a "strokes" array of SVG path strings. They are concatenated so
                    // the whole character becomes a single SKPath.
                    var s = JObject.Parse(strokes.DATA);
                    foreach (JToken stroke in (JArray)s["strokes"])
                    {
                        str += stroke.ToString();
                    }

                    characterPath = SKPath.ParseSvgPathData(str);
                    // The same JSON is parsed again into a Character, which gives per-stroke Path,
                    // Points and SKPath for matching and hints.
                    character = new Chinese.Parts.CharacterDrawing.Writer.Character(strokes.CHARACTER, JObject.Parse(strokes.DATA));
                    // The button label shows the stroke count.
                    ButtonShow.Text = character.Strokes.Count + " 画 ";

                    canvasView?.InvalidateSurface();
                    canvasAnimationView?.InvalidateSurface();
                    canvasFingerView?.InvalidateSurface();
                }

                // Resumes the session clock if it was paused. It does nothing before the first
                // stroke creates the Stopwatch.
                RestartStopwatch();

            }
            catch
            {
                // error try next if error => problem getting next character ==> close

                try
                {

                    // On any failure, the rest of the current word is skipped. The word index
                    // always increments here, even if the failure happened mid-word. If this
                    // recovery also throws, the inner catch closes the view.
                    currentCharacterIndex = 0;
                    currentWordIndex++;
                    if (currentWordIndex >= words.Count)
                    {
                        currentWordIndex = 0;
                        await LoadWordList();
                    }

                    if (words.Count == 0)
                    {
                        await Close();
                        return false;
                    }

                    showOutline = false;

                    canvasView?.InvalidateSurface();
                    canvasAnimationView?.InvalidateSurface();
                    canvasFingerView?.InvalidateSurface();

                    if (wordDetailsView == null)
                        await AnimateNextWordDrawing(false, false);
                    else
                        await SetNextWord();
                }
                catch
                {
                    await Close();
                    return false;
                }

            }

            return false;
        }

        /// <summary>
        /// Starts the Stopwatch only when it exists and is stopped, so calling this again while it
        /// runs changes nothing.
        /// </summary>
        void RestartStopwatch()
        {
            if (Stopwatch != null && !Stopwatch.IsRunning)
                Stopwatch.Start();
        }

        /// <summary>
        /// Draws dashed guide lines on a transparent surface. The dash pattern is 10 px on, 10 px
        /// off, with phase 20. The style comes from the "grid_style" application property.
        /// </summary>
        void OnCanvasGridViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear(SKColors.Transparent);

            var strokePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = App.IsDarkTheme ? SKColors.LightGray : SKColors.DarkGray,
                StrokeWidth = App.IsDarkTheme ? .5f : 1,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Round,
                IsAntialias = true,
                PathEffect = SKPathEffect.CreateDash(new float[] { 10, 10 }, 20)
            };

            // Defaults to style "1". If the property is missing, it is also stored as "1" so later
            // paints find it.
            var surfaceType = "1";
            if (Application.Current.Properties.ContainsKey("grid_style"))
            {
                surfaceType = Application.Current.Properties["grid_style"].ToString();
            }
            else
            {
                Application.Current.Properties?.Add("grid_style", "1");
            }

            // Style "1" draws both diagonals plus the centre cross, style "2" draws the cross
            // only, and style "3" draws a three-by-three grid. Any other value draws nothing.
            if (surfaceType == "1")
            {
                canvas.DrawLine(0, 0, info.Width, info.Height, strokePaint);
                canvas.DrawLine(info.Width, 0, 0, info.Height, strokePaint);
                // The division is integer division. Example: a width of 301 puts the centre line
                // at 150.
                canvas.DrawLine(info.Width / 2, 0, info.Width / 2, info.Height, strokePaint);
                canvas.DrawLine(0, info.Height / 2, info.Width, info.Height / 2, strokePaint);
            }
            else if (surfaceType == "2")
            {
                canvas.DrawLine(info.Width / 2, 0, info.Width / 2, info.Height, strokePaint);
                canvas.DrawLine(0, info.Height / 2, info.Width, info.Height / 2, strokePaint);
            }
            else if (surfaceType == "3")
            {
                canvas.DrawLine(info.Width / 3, 0, info.Width / 3, info.Height, strokePaint);
                // Width / 3 * 2 is also integer. Example: a width of 1000 gives lines at 333 and
                // 666.
                canvas.DrawLine(info.Width / 3 * 2, 0, info.Width / 3 * 2, info.Height, strokePaint);
                canvas.DrawLine(0, info.Height / 3, info.Width, info.Height / 3, strokePaint);
                canvas.DrawLine(0, info.Height / 3 * 2, info.Width, info.Height / 3 * 2, strokePaint);
            }
        }

        /// <summary>
        /// Stroke data lives in a 1024-unit box with y pointing up. Each path is scaled by width /
        /// 1024 with y negated, after translating the origin down by topMargin. scaleX, scaleY and
        /// topMargin are fields that the touch handler reads back.
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (characterPath == null)
                return;

            try
            {
                SKImageInfo info = args.Info;
                SKSurface surface = args.Surface;
                SKCanvas canvas = surface.Canvas;

                // 1024 est la hauteur de l'écran : unicode.org/charts/PDF/U2F00.pdf
                // en fait c'est 124 de plus que les autres géométries, apparement ça ajoute  4/1024 = 12/3072 de marge
                // 3072 étant le double de 1536 la hauteur de l'écran de l'iPad
                // du coup ok = 4/1024 * height
                // le caractère est un carré, du coup la marge du haut et du bas sont égales
                // on peut donc positoionner le caractère par rapport au bas de l'écran

                canvas.Clear();

                characterPaint.Color = currentColor;
                characterPaint.MaskFilter = filter;

                // Example: a 2048 px wide surface gives a scale of 2, so a data x of 512 lands at
                // 1024 px.
                scaleX = scaleY = info.Width / 1024f;
                // info.Height * 124 / 1224 is integer arithmetic before the cast. Example: a
                // height of 1000 gives 124000 / 1224 = 101, so topMargin is 899. A height of 1224
                // gives exactly 1100.
                topMargin = info.Height - (float)(info.Height * 124 / 1224);

                canvas.Translate(0, topMargin);

                // Without showCharacter, the canvas shows the optional outline and the accepted
                // strokes. With it, the full character is drawn in one path.
                if (!showCharacter)
                {
                    // Each stroke is drawn twice: filled in canvasColor, then outlined 8 px wide
                    // in outlineColor over the fill.
                    if (showOutline)
                    {
                        // affiche les strokes du caractère
                        for (int i = 0; i < character.Strokes.Count; i++)
                        {
                            Stroke stroke = character.Strokes[i];

                            // draw stroke fill
                            outlinePaint.Color = canvasColor;
                            outlinePaint.Style = SKPaintStyle.Fill;
                            outlinePaint.StrokeWidth = 0;
                            var shadowPath = SKPath.ParseSvgPathData(stroke.Path);
                            shadowPath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                            canvas.DrawPath(shadowPath, outlinePaint);

                            // draw stroke path

                            outlinePaint.Color = outlineColor;
                            outlinePaint.Style = SKPaintStyle.Stroke;
                            outlinePaint.StrokeWidth = 8;
                            var strokePath = SKPath.ParseSvgPathData(stroke.Path);
                            strokePath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                            canvas.DrawPath(strokePath, outlinePaint);
                        }
                    }

                    // The model strokes 0 to pathProgress − 1 are drawn here when ShowWriting is
                    // off, or once every stroke is done. Example: pathProgress 3 concatenates
                    // strokes 0, 1 and 2 into one path.
                    if (!App.Settings.ShowWriting || pathProgress == character.Strokes.Count)
                    {
                        // Display an indication of the already good written characters
                        string str = "";
                        for (int i = 0; i < pathProgress; i++)
                        {
                            Stroke stroke = character.Strokes[i];
                            str += stroke.Path;
                        }

                        var strokePath = SKPath.ParseSvgPathData(str);
                        strokePath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                        canvas.DrawPath(strokePath, characterPaint);

                    }
                }
                else
                {
                    // Copies characterPath before transforming it, so the stored path stays in
                    // data coordinates for the next paint.
                    var canvasPath = new SKPath(characterPath);
                    canvasPath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                    canvas.DrawPath(canvasPath, characterPaint);
                }

            }
            catch (Exception e)
            {
                // An exception is only logged, and the surface keeps whatever was drawn before it.
                System.Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Works in canvas pixels with y down. Paths here come straight from ConvertToPixel and
        /// need no data-box transform.
        /// </summary>
        void OnCanvasFingerViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;

            canvas.Clear();

            // The learner's accepted strokes stay on screen while the writing is shown, or once
            // the character is shown when the writing is kept for comparison at the end.
            if (App.Settings.ShowWriting || (App.Settings.ShowWritingEnd && showCharacter))
            {
                foreach (var path in correctPaths)
                {
                    canvas.DrawPath(path, fingerWritingPaint);
                }
            }

            // The finger's path while it draws.
            foreach (var path in inProgressPaths.Values)
            {
                canvas.DrawPath(path, fingerPaint);
            }

            // The tone the learner drew, in its result colour, as the contour of that tone: flat,
            // rising, falling then rising, falling, or a dot for the neutral tone.
            if (correctTone > 0)
            {
                // Example for tone 3 on a 1000 × 1000 surface: (200,400) to (500,700) to
                // (800,300). Because y grows downward, the line dips and then climbs higher than
                // it started.
                float w = info.Width, h = info.Height;
                SKPoint[] contour;

                switch (correctTone)
                {
                    case 1:
                        contour = new[] { new SKPoint(w * .2f, h * .3f), new SKPoint(w * .8f, h * .3f) };
                        break;
                    case 2:
                        contour = new[] { new SKPoint(w * .2f, h * .7f), new SKPoint(w * .8f, h * .3f) };
                        break;
                    case 3:
                        contour = new[] { new SKPoint(w * .2f, h * .4f), new SKPoint(w * .5f, h * .7f), new SKPoint(w * .8f, h * .3f) };
                        break;
                    case 4:
                        contour = new[] { new SKPoint(w * .2f, h * .3f), new SKPoint(w * .8f, h * .7f) };
                        break;
                    default:
                        contour = new[] { new SKPoint(w * .5f, h * .5f), new SKPoint(w * .5f, h * .5f) };
                        break;
                }

                // Joins consecutive contour points. The two-point cases draw a single segment.
                for (int i = 1; i < contour.Length; i++)
                {
                    canvas.DrawLine(contour[i - 1], contour[i], tonePaint);
                }
            }
        }

        /// <summary>
        /// Draws the stroke animations, the expected stroke after repeated misses, and the
        /// stroke-order hints. It uses the same data-box mapping and topMargin as canvasView.
        /// </summary>
        void OnCanvasAnimationViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (characterPath == null)
                return;

            try
            {
                SKImageInfo info = args.Info;
                SKSurface surface = args.Surface;
                SKCanvas canvas = surface.Canvas;

                canvas.Clear();

                scaleX = scaleY = info.Width / 1024f;
                topMargin = info.Height - (float)(info.Height * 124 / 1224);

                canvas.Translate(0, topMargin);

                numberPaint.MaskFilter = filter;

                shadowPaint.MaskFilter = filter;

                handPaint.Color = textColor;

                // draw interpolations
                foreach (var item in interpolations.Keys)
                {
                    interpolationPaint.Color = currentColor;
                    SKPath path = item.Interpolate(item.Progress);
                    canvas.DrawPath(path, interpolationPaint);
                }

                // draw when manual stroke but written existing one
                if (showStroke)
                {
                    var path = SKPath.ParseSvgPathData(character.Strokes[completedPaths.Count].Path);
                    path.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                    canvas.DrawPath(path, showStrokePaint);
                }

                if (showOutline || App.Settings.ShowHint)
                {
                    // Hints are only drawn while the timer field is null. The previous button
                    // disposes the timer and clears this field.
                    if (timer == null)
                    {

                        // display number and hint

                        var i = 1;

                        foreach (var stroke in character.Strokes)
                        {

                            // Inside the outer test, showOutline || !ShowHint holds exactly when
                            // showOutline is true. So the next stroke is tinted at alpha 51 of 255
                            // only in outline mode.
                            if ((showOutline || !App.Settings.ShowHint) && (i - 1 == completedPaths.Count))
                            {
                                // draw stroke in semi transparent color
                                currentStrokePaint.Color = currentColor.WithAlpha(51);
                                var strokePath = SKPath.ParseSvgPathData(stroke.Path);
                                strokePath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                                canvas.DrawPath(strokePath, currentStrokePaint);
                            }

                            // draw number
                            if (i - 1 < completedPaths.Count || (!showOutline && App.Settings.ShowHint && i - 1 > completedPaths.Count))
                            {
                                // dont draw number if already completed ou if waiting for deleted number
                                i++;
                                // Finished strokes never get a mark. In hint-only mode, later
                                // strokes are skipped too, so only the next stroke's start and end
                                // circles appear.
                                continue;
                            }

                            // draw stroke number and shadow
                            if (i - 1 == completedPaths.Count)
                            {
                                // The shadow is offset 2.5 px left and 2.5 px down from the mark.
                                // It is drawn only for the next stroke: as a number in outline
                                // mode, or as a 25 px start circle and a 15 px end circle in hint
                                // mode.
                                shadowPaint.TextSize = 75;
                                shadowPaint.Color = shadowColor;
                                var num = 2.5f;

                                if (showOutline || !App.Settings.ShowHint)
                                {
                                    // Data points map as x * scaleX and y * −scaleY on the already
                                    // translated canvas. Example: at scale 1, point (512,700) is
                                    // drawn 700 px above topMargin.
                                    canvas.DrawText(i.ToString(), (float)stroke.Points[0].X * scaleX - num, (float)stroke.Points[0].Y * -scaleY + num, shadowPaint);
                                }
                                else
                                {
                                    canvas.DrawCircle((float)stroke.Points[0].X * scaleX - num, (float)stroke.Points[0].Y * -scaleY + num, 25, shadowPaint);

                                    if (i - 1 == completedPaths.Count)
                                        canvas.DrawCircle((float)stroke.Points[stroke.Points.Count - 1].X * scaleX - num, (float)stroke.Points[stroke.Points.Count - 1].Y * -scaleY + num, 15, shadowPaint);
                                }
                            }

                            // The next stroke's number is 70 px and every later stroke's number is
                            // 30 px.
                            numberPaint.TextSize = (i - 1 == completedPaths.Count) ? 70 : 30;
                            numberPaint.Color = Utils.TintColor.ToSKColor();

                            // Small numbers are anchored at the stroke's second point. The next
                            // stroke, and any stroke in hint mode, uses the first point.
                            var j = (i - 1 == completedPaths.Count || App.Settings.ShowHint) ? 0 : 1;

                            if (showOutline || !App.Settings.ShowHint)
                            {
                                canvas.DrawText(i.ToString(), (float)stroke.Points[j].X * scaleX, (float)stroke.Points[j].Y * -scaleY, numberPaint);
                            }
                            else
                            {
                                // Hint mode draws a tinted 25 px circle at the start point and a
                                // gray 15 px circle at the end point. The colour set to gray here
                                // is reset to the tint at the start of the next iteration.
                                canvas.DrawCircle((float)stroke.Points[j].X * scaleX, (float)stroke.Points[j].Y * -scaleY, 25, numberPaint);

                                if (i - 1 == completedPaths.Count)
                                {
                                    numberPaint.Color = SKColors.Gray;
                                    canvas.DrawCircle((float)stroke.Points[stroke.Points.Count - 1].X * scaleX, (float)stroke.Points[stroke.Points.Count - 1].Y * -scaleY, 15, numberPaint);
                                }
                            }

                            i++;

                        }
                    }
                }



            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Each touch id gets its own in-progress path in canvas pixels. On release, the path is
        /// judged either as a character stroke or, while LayoutTones is visible, as a tone gesture.
        /// </summary>
        void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            try
            {
                switch (args.Type)
                {
                    case TouchActionType.Pressed:
                        // A repeated Pressed event for an id that is already tracked is ignored,
                        // so it does not restart the path.
                        if (!inProgressPaths.ContainsKey(args.Id))
                        {
                            SKPath path = new SKPath();
                            path.MoveTo(ConvertToPixel(args.Location));
                            inProgressPaths.Add(args.Id, path);
                            canvasFingerView.InvalidateSurface();
                        }
                        break;
                    case TouchActionType.Moved:
                        if (inProgressPaths.ContainsKey(args.Id))
                        {
                            inProgressPaths[args.Id].LineTo(ConvertToPixel(args.Location));
                            canvasFingerView.InvalidateSurface();
                            touchDictionary.Clear();
                        }
                        break;
                    case TouchActionType.Released:
                        if (inProgressPaths.ContainsKey(args.Id))
                        {
                            // In standalone mode, the first released stroke creates and starts the
                            // Stopwatch and the title clock. Later releases only resume the
                            // Stopwatch.
                            RestartStopwatch();

                            if (wordDetailsView == null && Stopwatch == null)
                            {
                                Stopwatch = new Stopwatch();
                                Stopwatch.Start();

                                // The title is refreshed every 500 ms. The timer stops once
                                // timerOn becomes false, and errors from a disposed page are
                                // swallowed.
                                Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                                {
                                    try
                                    {
                                        var ts = Stopwatch.Elapsed;
                                        // Example: an elapsed time of 1 h 2 min 5 s is shown as
                                        // "01:02:05".
                                        ParentContentPage.Title = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                                    }
                                    catch
                                    {

                                    }

                                    return timerOn;
                                });
                            }

                            if (!LayoutTones.IsVisible)
                            {

                                var l = new List<Point>();

                                foreach (var p in inProgressPaths[args.Id].Points)
                                {
                                    // Pixels are mapped back to the data box: x / scale, and y as
                                    // (canvas height − y) / scale. This measures from the canvas
                                    // bottom, not from topMargin. Example: a 1024 × 1224 canvas at
                                    // scale 1 maps pixel y 1000 to 224, while the model y there is
                                    // 1100 − 1000 = 100. The −124 in deltaY covers that gap.
                                    l.Add(new Point(p.X / scaleX, (canvasFingerView.CanvasSize.Height - p.Y) / scaleY));
                                }

                                // The expected stroke is the one at index completedPaths.Count.
                                // deltaX and deltaY give the offset from its first point to where
                                // the finger started.
                                var stroke = character.Strokes[completedPaths.Count];
                                var deltaX = (float)l[0].X - (float)stroke.Points[0].X;
                                var deltaY = (float)l[0].Y - (float)stroke.Points[0].Y - 124;

                                var s = new Stroke(inProgressPaths[args.Id].ToSvgPathData(), l, completedPaths.Count, false);

                                // A result of exactly 1 from StrokeMatches is treated as a match
                                // of the single expected stroke.
                                if (Writer.Writer.StrokeMatches(s, character, completedPaths.Count, 1, true, false, false) == 1)
                                {

                                    showStroke = false;
                                    currentStrokeErrors = 0;

                                    // A copy of the model path, in data coordinates, is what gets
                                    // stored in completedPaths.
                                    var path = new SKPath(stroke.SKPath);

                                    // if without transparency this is ok
                                    if (!App.Settings.ShowWriting)
                                    {

                                        // The animation starts from the model stroke shifted by
                                        // the finger's start offset and ends at the model
                                        // position, both scaled to the canvas.
                                        var pathDelta = new SKPath(path);
                                        pathDelta.Transform(SKMatrix.CreateTranslation(deltaX, deltaY));
                                        pathDelta.Transform(SKMatrix.CreateScale(scaleX, -scaleY));

                                        var finalPath = new SKPath(stroke.SKPath);
                                        finalPath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));

                                        interpolations.Add(new SKPathInterpolation(pathDelta, finalPath, 5f), path);

                                        // One Device timer drives every interpolation, so a timer
                                        // is started only when the dictionary goes from empty to
                                        // one entry. The timer stops itself once AnimationAction
                                        // finds none left.
                                        if (interpolations.Count == 1)
                                        {
                                            Device.StartTimer(TimeSpan.FromMilliseconds(animationDuration), animationAction);
                                        }

                                        // correctPaths keeps the raw finger path. The finger
                                        // canvas draws these only when ShowWriting is on, or when
                                        // ShowWritingEnd is on and the character is shown.
                                        correctPaths.Add(inProgressPaths[args.Id]);
                                    }
                                    else
                                    {
                                        // With ShowWriting on there is no animation, so the
                                        // progress counter and the redraws happen right away.
                                        pathProgress++;
                                        correctPaths.Add(inProgressPaths[args.Id]);
                                        canvasView.InvalidateSurface();
                                        canvasAnimationView.InvalidateSurface();

                                        // Finishing the last stroke either moves on through
                                        // NextCharacter or, with LearnTone, opens the pinyin
                                        // buttons so a tone can be drawn.
                                        if (pathProgress >= character.Strokes.Count)
                                        {
                                            if (!App.Settings.LearnTone)
                                                Utils.Forget(NextCharacter(currentErrors, true, false, false, false, true));
                                            else
                                                SetPinyinButtons();
                                        }
                                    }

                                    // Adding to completedPaths moves the expected index forward,
                                    // so the next release is checked against the following stroke.
                                    completedPaths.Add(path);
                                }
                                else
                                {
                                    // check if there are two strokes at one mouvement
                                    var twoStrokes = false;
                                    Stroke stroke2 = null;
                                    // A combined check is tried only when a following stroke
                                    // exists and its model region overlaps the expected stroke's
                                    // region. It then uses the looser .6 threshold, and any
                                    // positive result counts as a match.
                                    if (completedPaths.Count < character.Strokes.Count - 1)
                                    {
                                        stroke2 = character.Strokes[completedPaths.Count + 1];
                                        var region1 = new SKRegion();
                                        region1.SetPath(stroke.SKPath);

                                        var region2 = new SKRegion();
                                        region2.SetPath(stroke2.SKPath);

                                        twoStrokes = region1.Intersects(region2);
                                    }

                                    if (twoStrokes && Writer.Writer.StrokeMatches(s, character, completedPaths.Count, .6, true, true, false) > 0)
                                    {

                                        showStroke = false;
                                        currentStrokeErrors = 0;

                                        var path = SKPath.ParseSvgPathData(stroke.Path + stroke2.Path);

                                        // if without transparency this is ok
                                        if (!App.Settings.ShowWriting)
                                        {
                                            var pathDelta = new SKPath(stroke.SKPath);
                                            pathDelta.Transform(SKMatrix.CreateTranslation(deltaX, deltaY));
                                            pathDelta.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                                            var pathDelta2 = new SKPath(stroke2.SKPath);
                                            pathDelta2.Transform(SKMatrix.CreateTranslation(deltaX, deltaY));
                                            pathDelta2.Transform(SKMatrix.CreateScale(scaleX, -scaleY));

                                            var finalPath = new SKPath(stroke.SKPath);
                                            finalPath.Transform(SKMatrix.CreateScale(scaleX, -scaleY));
                                            var finalPath2 = new SKPath(stroke2.SKPath);
                                            finalPath2.Transform(SKMatrix.CreateScale(scaleX, -scaleY));

                                            // The two-path interpolation reports IsDouble, so
                                            // AnimationAction adds 2 to pathProgress when it
                                            // finishes.
                                            interpolations.Add(new SKPathInterpolation(new List<SKPath>() { pathDelta, pathDelta2 }, new List<SKPath>() { finalPath, finalPath2 }, 5f), path);

                                            if (interpolations.Count == 1)
                                            {
                                                Device.StartTimer(TimeSpan.FromMilliseconds(animationDuration), animationAction);
                                            }

                                            // The finger path is added twice so that correctPaths
                                            // grows by one entry per stroke, as it does for single
                                            // strokes.
                                            correctPaths.Add(inProgressPaths[args.Id]);
                                            correctPaths.Add(inProgressPaths[args.Id]);
                                        }
                                        else
                                        {
                                            pathProgress += 2;
                                            correctPaths.Add(inProgressPaths[args.Id]);
                                            canvasView.InvalidateSurface();
                                            canvasAnimationView.InvalidateSurface();

                                            if (pathProgress >= character.Strokes.Count)
                                            {
                                                if (!App.Settings.LearnTone)
                                                    Utils.Forget(NextCharacter(currentErrors, true, false, false, false, true));
                                                else
                                                    SetPinyinButtons();
                                            }
                                        }

                                        // Both model strokes are stored, which moves the expected
                                        // index forward by two.
                                        completedPaths.Add(stroke.SKPath);
                                        completedPaths.Add(stroke2.SKPath);
                                    }
                                    else
                                    {
                                        currentErrors++;
                                        currentStrokeErrors++;
                                        // currentStrokeErrors resets on each match, so the third
                                        // miss in a row on the same stroke vibrates and reveals
                                        // the stroke. Example: misses 1 and 2 only count; miss 3
                                        // shows it.
                                        if (currentStrokeErrors > 2)
                                        {
                                            // Vibrate the phone
                                            CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));
                                            showStroke = true;
                                        }

                                        timerShowStroke?.Dispose();
                                        // A period of 0 makes this a one-shot callback after 1000
                                        // ms. It runs on a pool thread, which is why the redraw is
                                        // marshalled to the main thread. Disposing the previous
                                        // timer first means only the latest miss schedules the
                                        // hide.
                                        timerShowStroke = new System.Threading.Timer(_ =>
                                        {
                                            showStroke = false;
                                            Device.BeginInvokeOnMainThread(canvasAnimationView.InvalidateSurface);
                                            timerShowStroke?.Dispose();
                                        }, null, 1000, 0);

                                        canvasAnimationView.InvalidateSurface();
                                    }
                                }
                            }
                            else
                            {
                                // Gestures are ignored while LayoutTones is scaled below 0.9.
                                if (LayoutTones.Scale >= .9)
                                {
                                    // procéder avec la détection tone

                                    var points = inProgressPaths[args.Id].Points.ToList();

                                    // Start, middle and end points are in canvas pixels with y
                                    // growing downward, so a smaller Y is higher on screen.
                                    var start = points[0];
                                    var end = points[points.Count - 1];
                                    var middle = points[points.Count / 2];

                                    var holder = PlaceHolders.Children[currentCharacterIndex] as CharacterPlaceHolderView;

                                    // The toned and toneless pinyin texts are lowercased and
                                    // stripped of spaces and carriage returns. createList then
                                    // splits each text into readings.
                                    var pinyins = createList(holder.PinyinTones.Text.ToLower().Replace(" ", "").Replace("\r", "").Trim().Trim());
                                    var pinyinNoTones = createList(holder.PinyinNoTones.Text.ToLower().Replace(" ", "").Replace("\r", "").Trim());

                                    var tone = 0;
                                    // Example: start (100,500), middle (300,650), end (500,520).
                                    // It has enough points and a 400 px horizontal span, so it is
                                    // not a dot. The middle is 150 px below the start, so it is
                                    // not flat. Both ends sit more than 50 px above the middle, so
                                    // the result is tone 3.
                                    if (points.Count < 5 || (Math.Abs(start.Y - end.Y) < 100 && Math.Abs(start.X - end.X) < 100))
                                    {
                                        // point sans mouvement : 5
                                        tone = 5;
                                    }
                                    else if (Math.Abs(start.Y - end.Y) < 100 && Math.Abs(start.Y - middle.Y) < 100 && Math.Abs(end.Y - middle.Y) < 100)
                                    {
                                        // que des horizontales : 1
                                        tone = 1;
                                    }
                                    else if (Math.Abs(start.Y - middle.Y) > 50 && start.Y < middle.Y && Math.Abs(end.Y - middle.Y) > 50 && end.Y < middle.Y)
                                    {
                                        // tracé descendant puis montant : 3
                                        tone = 3;
                                    }
                                    else if (start.Y > end.Y)
                                    {
                                        // tracé de bas en haut : 2
                                        tone = 2;
                                    }
                                    else // start.Y < end.Y
                                    {
                                        // tracé de haut en bas : 4
                                        tone = 4;
                                    }

                                    var correctValidate = false;
                                    // correctTone is set before validation, so the finger canvas
                                    // draws the contour whether or not the tone was right.
                                    correctTone = tone;

                                    foreach (var pinNoTone in pinyinNoTones)
                                    {
                                        foreach (var pinTone in pinyins)
                                        {
                                            Console.WriteLine("-----------------------" + pinTone + "/" + pinNoTone + "/" + Utils.ConvertNumericalPinYinToAccented(pinNoTone + tone));
                                            // The gesture counts as correct when any toned reading
                                            // equals a toneless reading with the tone number
                                            // appended and converted to accents. The break leaves
                                            // only the inner loop, but the flag stays true.
                                            if (pinTone == Utils.ConvertNumericalPinYinToAccented(pinNoTone + tone))
                                            {
                                                correctValidate = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!correctValidate)
                                    {
                                        tonePaint.Color = redColor;

                                        // Vibrate the phone
                                        CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));
                                    }
                                    else
                                    {
                                        tonePaint.Color = toneColor;
                                    }


                                    // The drill moves on in both cases. The third argument passes
                                    // whether the tone was wrong.
                                    Utils.Forget(NextCharacter(currentErrors, true, !correctValidate, false, false, true));
                                }
                            }
                        }


                        // A ';' separator takes priority over a newline. Empty pieces are dropped
                        // and duplicates removed. Text with neither separator becomes a single
                        // reading.
                        List<string> createList(string pinyin)
                        {
                            var l = new List<string>();

                            if (pinyin.Contains(";"))
                            {
                                l.AddRange(pinyin.Split(';', StringSplitOptions.RemoveEmptyEntries).Distinct());
                            }
                            else if (pinyin.Contains("\n"))
                            {
                                l.AddRange(pinyin.Split('\n', StringSplitOptions.RemoveEmptyEntries).Distinct());
                            }
                            else
                            {
                                l.Add(pinyin);
                            }

                            return l;
                        }

                        // Every in-progress path is cleared on any release, not just the one for
                        // this touch id.
                        inProgressPaths.Clear();
                        canvasFingerView.InvalidateSurface();
                        break;

                    case TouchActionType.Cancelled:
                        if (inProgressPaths.ContainsKey(args.Id))
                        {
                            inProgressPaths.Clear();
                            canvasFingerView.InvalidateSurface();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // After any failure the in-progress ink is cleared and redrawn before the
                // exception is logged, so no stale finger path stays on screen.
                try
                {
                    inProgressPaths?.Clear();
                    canvasFingerView?.InvalidateSurface();
                }
                finally
                {
                    System.Console.WriteLine(e.ToString());
                }
            }

            // Passed to Device.StartTimer. Its return value keeps the timer running while
            // interpolations remain.
            bool animationAction()
            {
                return AnimationAction(true);
            }
        }

        /// <summary>
        /// Advances every running interpolation by animationStep. Any interpolation already at 1 or
        /// more counts into pathProgress, 1 or 2 strokes, and is removed on that tick. Example:
        /// with a step of 0.25, progress reads 0.25, 0.5, 0.75 and 1, and the fifth tick removes
        /// it.
        /// </summary>
        bool AnimationAction(bool nextCharacter = true)
        {
            bool refreshUI = false;

            // remove path if finished animation, keep if one is remaining
            List<SKPathInterpolation> toRemove = new List<SKPathInterpolation>();
            // Finished items are collected first and removed after the loop, because the
            // dictionary cannot change while its keys are being enumerated.
            foreach (var item in interpolations.Keys)
            {
                if (item.Progress < 1)
                {
                    item.Progress += animationStep;
                }
                else
                {
                    pathProgress += item.IsDouble ? 2 : 1;
                    refreshUI = true;

                    toRemove.Add(item);
                }
            }

            // canvasView is redrawn only when a stroke finished, because it paints pathProgress
            // strokes. The animation canvas is redrawn every tick.
            if (refreshUI)
                canvasView.InvalidateSurface();

            canvasAnimationView.InvalidateSurface();

            foreach (SKPathInterpolation key in toRemove)
            {
                interpolations.Remove(key);
            }


            // The equality check ends the character only when the finished strokes exactly reach
            // the stroke count, and only if nextCharacter is true.
            if (nextCharacter && pathProgress == character.Strokes.Count)
            {
                if (!App.Settings.LearnTone)
                    Utils.Forget(NextCharacter(currentErrors, true, false, false, false, true));
                else
                    SetPinyinButtons();
            }


            return interpolations.Count > 0;
        }

        /// <summary>
        /// Forces every animation to completion, so one AnimationAction call counts them all, then
        /// clears the dictionary. pathProgress is then set to the number of matched strokes in
        /// completedPaths.
        /// </summary>
        void CancelAnimation(bool nextCharacter = true)
        {
            interpolations.Keys.ToList().ForEach(x =>
            {
                x.Progress = 1;
            });

            AnimationAction(nextCharacter);

            interpolations.Clear();

            pathProgress = completedPaths.Count;
        }

        /// <summary>
        /// Converts view units to canvas pixels. Example: CanvasSize.Width 1080 over Width 360
        /// gives a factor of 3, so (100,50) becomes (300,150).
        /// </summary>
        SKPoint ConvertToPixel(Point pt)
        {
            return new SKPoint((float)(canvasFingerView.CanvasSize.Width * pt.X / canvasFingerView.Width),
                               (float)(canvasFingerView.CanvasSize.Height * pt.Y / canvasFingerView.Height));
        }

        async void ButtonPreviousHandle_Clicked(object sender, EventArgs e)
        {
            // A dimmed button, with opacity below 1, ignores taps.
            if (ButtonPrevious.Opacity < 1)
                return;

            // Disposing the timer and setting it to null re-enables the hint drawing in the
            // animation view.
            timer?.Dispose();
            timer = null;

            LayoutTones.IsVisible = false;

            showCharacter = false;
            showStroke = false;
            pathProgress = 0;
            currentStrokeErrors = 0;
            currentErrors = 0;
            currentColor = App.IsDarkTheme ? SKColors.White : SKColors.Black;
            completedPaths.Clear();
            correctTone = 0;
            canvasFingerView.InvalidateSurface();

            // Goes back one word and wraps from the first word to the last. Example: index 0 in a
            // list of 5 becomes 4.
            currentWordIndex--;
            if (currentWordIndex < 0)
            {
                currentWordIndex = words.Count - 1;
            }
            currentCharacterIndex = 0;
            // Finishes pending animations with false, so the drill does not advance to the next
            // character while going back.
            CancelAnimation(false);

            await AnimateNextWordDrawing(true, true);



        }
    }
}

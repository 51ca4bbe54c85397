using System;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using System.Collections.Generic;
using System.Reflection;
using Syncfusion.Pdf.Grid;
using Syncfusion.Drawing;
using Chinese.Parts.Classes;
using System.Linq;
using Color = Syncfusion.Drawing.Color;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportView : CustomContentView
    {
        PdfDocument document;
        ExportType exportType;
        readonly List<DrawingStudy> drawingStudies;
        readonly DrawingList drawingList;

        PdfTrueTypeFont headerFont = null, chineseFont = null, textFont = null, chineseFont2 = null;

        float characterSize = 68;
        float pinyinWidth = 0;
        float chineseWidth = 0;

        bool loadedOnce = false;

        public ExportView(CustomNavigationPage parentNavigationPage, MainContentPage parentContentPage, ExportType export, List<DrawingStudy> studies, DrawingList list)
        {
            InitializeComponent();

            ParentNavigationPage = parentNavigationPage;
            ParentContentPage = parentContentPage;

            exportType = export;
            drawingStudies = studies;
            drawingList = list;
            
            BuildUI();
        }

        private void BuildUI()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                double measure = DependencyService.Get<Interfaces.IPlatformSpecific>().BottomNavifationBarHeight();
            
                Padding = new Thickness(0, 0, 0, measure);
                ButtonSeparator.IsVisible = false;
            }

            exportButton.Text = Localization.Label.Export;
            printButton.Text = Localization.Label.ExportPrint;

            pdfViewerControl.IsToolbarVisible = false;
            pdfViewerControl.ShowPageNumber = false;

            // An Appearing builds the preview once; Disappearing releases it, so the next
            // appearance, such as returning from a page shown over this one, builds it again.
            ParentContentPage.Appearing += async (s, e) =>
            {
                if (!loadedOnce)
                {
                    loadedOnce = true;

                    SetToolbarItems();

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // On Android the first build waits 700 ms after the page appears. It then
                        // runs on the main thread because BuildExport updates the viewer and the
                        // indicator.
                        await Task.Delay(700);
                    }

                    this.Dispatcher.BeginInvokeOnMainThread(async () =>
                    {
                        await BuildExport();
                    });
                }
            };

            // Disappearing releases the viewer, the document and all four fonts. BuildExport
            // disposes these again before each rebuild, so the null checks are needed.
            ParentContentPage.Disappearing += (s, e) =>
            {
                loadedOnce = false;
                pdfViewerControl.Dispose();
                document?.Dispose();

                headerFont?.Dispose();
                chineseFont?.Dispose();
                textFont?.Dispose();
                chineseFont2?.Dispose();
            };
        }

        private void SetToolbarItems()
        {
            try
            {
                ParentContentPage.ToolbarItems.Clear();

                ToolbarItem closeItem = new ToolbarItem(Utils.Device.OnPlatform("close", "close", "close"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "close" : null, async () =>
                {
                    try
                    {
                        await Navigation.PopModalAsync(true);
                    }
                    catch { }
                }, ToolbarItemOrder.Default, 0);
                ParentContentPage.ToolbarItems.Add(closeItem);

                if (exportType == ExportType.WritingSheet)
                {
                    ToolbarItem gridItem = new ToolbarItem(Utils.Device.OnPlatform("gridpattern", "gridpattern", "gridpattern"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "gridpattern" : null, async () =>
                    {
                        await ToggleGrid();
                    }, ToolbarItemOrder.Default, 0);
                    ParentContentPage.ToolbarItems.Add(gridItem);
                }

                ToolbarItem settingsItem = new ToolbarItem(Utils.Device.OnPlatform("settings", "settings", "settings"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "settings" : null, async () =>
                {
                    await ShowSettings();
                }, ToolbarItemOrder.Default, 0);
                ParentContentPage.ToolbarItems.Add(settingsItem);

                ParentContentPage?.Action?.Invoke();
            }
            catch { }
        }

        private async Task ToggleGrid()
        {
            // Cycles the sheet guide from 0 to 1 to 2 and back to 0. Level 1 adds diagonals to the
            // level 2 guides. Any other stored value is left unchanged and is still saved and
            // rebuilt.
            if (App.Settings.ExportSheetGrid == 0)
            {
                App.Settings.ExportSheetGrid = 1;
            }
            else if (App.Settings.ExportSheetGrid == 1)
            {
                App.Settings.ExportSheetGrid = 2;
            }
            else if (App.Settings.ExportSheetGrid == 2)
            {
                App.Settings.ExportSheetGrid = 0;
            }
            await App.Settings.Save();
            await BuildExport();
        }

        private async Task ShowSettings()
        {
            // Stops a second settings sheet from opening while one is awaiting a choice. The flag
            // is cleared only at the end of this method.
            if (PopupOpened)
            {
                return;
            }
            PopupOpened = true;

            // A ticked option starts with the check mark. Because of this, the label text changes
            // with the setting, and the comparisons below work only against the labels built in
            // this same call.
            string actionBorders = (App.Settings.ExportBorders ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportBorders;
            string actionHorizontal = (App.Settings.ExportHorizontalLines ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportHorizontalLines;
            string actionVertical = (App.Settings.ExportVerticalLines ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportVerticalLines;
            string actionChinese = (App.Settings.ExportChinese ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportChinese;
            string actionPinyin = (App.Settings.ExportPinyin ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportPinyin;
            string actionTranslation = (App.Settings.ExportTranslation ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportTranslation;
            string actionSheetPinyin = (App.Settings.ExportSheetPinyin ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportSheetPinyin;
            string actionSheetFirstLine = (App.Settings.ExportSheetFirstLine ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportSheetFirstLine;
            string actionHeader = (App.Settings.ExportHeader ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportHeader;
            string actionPages = (App.Settings.ExportPages ? Utils.Check + " " : "") + Localization.Language[App.Language].ExportPages;

            // Vocabulary lists offer line and column options, and writing sheets offer pinyin and
            // model-line options. Header and page numbers are appended for both.
            List<string> otherItems = new List<string>();
            if (exportType != ExportType.WritingSheet)
            {
                otherItems = new string[] { actionHorizontal, actionVertical, actionChinese, actionPinyin, actionTranslation }.ToList();
            }
            else
            {
                otherItems = new string[] { actionSheetPinyin, actionSheetFirstLine }.ToList();
            }
            otherItems.Add(actionHeader);
            otherItems.Add(actionPages);

            string action = await Utils.DisplayCustomActionSheet(ParentContentPage, Localization.Language[App.Language].ExportParameters, Localization.Language[App.Language].Cancel, null, otherItems.ToArray());

            // The settings are saved and the document rebuilt only when an option was toggled.
            // Cancel or an unmatched choice leaves everything as it was.
            bool apply = false;
            if (action == actionBorders)
            {
                App.Settings.ExportBorders = !App.Settings.ExportBorders;
                apply = true;
            }
            else if (action == actionHorizontal)
            {
                App.Settings.ExportHorizontalLines = !App.Settings.ExportHorizontalLines;
                apply = true;
            }
            else if (action == actionVertical)
            {
                App.Settings.ExportVerticalLines = !App.Settings.ExportVerticalLines;
                apply = true;
            }
            else if (action == actionChinese)
            {
                App.Settings.ExportChinese = !App.Settings.ExportChinese;
                apply = true;
            }
            else if (action == actionPinyin)
            {
                App.Settings.ExportPinyin = !App.Settings.ExportPinyin;
                apply = true;
            }
            else if (action == actionTranslation)
            {
                App.Settings.ExportTranslation = !App.Settings.ExportTranslation;
                apply = true;
            }
            else if (action == actionSheetPinyin)
            {
                App.Settings.ExportSheetPinyin = !App.Settings.ExportSheetPinyin;
                apply = true;
            }
            else if (action == actionSheetFirstLine)
            {
                App.Settings.ExportSheetFirstLine = !App.Settings.ExportSheetFirstLine;
                apply = true;
            }
            else if (action == actionHeader)
            {
                App.Settings.ExportHeader = !App.Settings.ExportHeader;
                apply = true;
            }
            else if (action == actionPages)
            {
                App.Settings.ExportPages = !App.Settings.ExportPages;
                apply = true;
            }

            if (apply)
            {
                await App.Settings.Save();
                await BuildExport();
            }

            PopupOpened = false;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            // Free users get the subscription message and the modal closes. Nothing is printed or
            // written.
            if (App.Settings.Subscription == Subscriptions.Free)
            {
                App.SubscriptionManager.ShowMessage(true);
                await Navigation.PopModalAsync(true);
                return;
            }

            if (button == printButton && printButton.IsEnabled)
            {
                // The confirmation text includes the page count of the document currently shown.
                string actionPrintConfirm = string.Format(Localization.Language[App.Language].ExportPrintConfirm, this.document.PageCount);

                string action2;
                
                // A single-page document prints without asking. Multi-page documents need
                // confirmation first.
                if (this.document.PageCount > 1)
                {
                    action2 = await Utils.DisplayCustomActionSheet(ParentContentPage, Localization.Language[App.Language].Export, Localization.Language[App.Language].Cancel, actionPrintConfirm, "\uF02F");
                }
                else
                {
                    action2 = actionPrintConfirm;
                }

                // Both sides are trimmed before comparison, so the result still matches if the
                // action sheet returns the label with surrounding whitespace.
                if (action2.Trim() == actionPrintConfirm.Trim())
                {
                    pdfViewerControl.Print();
                }
            }
            else if (button == exportButton)
            {
                // Both buttons stay disabled for the whole export, including the choice sheet.
                // They are re-enabled after success, failure or cancel alike.
                exportButton.IsEnabled = false;
                printButton.IsEnabled = false;

                string actionPrintConfirm = Localization.Language[App.Language].ExportPDF;
                string actionExportCSV = Localization.Language[App.Language].ExportCSV;

                List<string> actionList = new List<string>() { actionPrintConfirm };
                if (exportType != ExportType.WritingSheet)
                {
                    actionList.Add(actionExportCSV);
                }

                string action2;
                // Writing sheets have no CSV form, so they go straight to PDF without showing a
                // choice.
                if (exportType != ExportType.WritingSheet)
                {
                    action2 = await Utils.DisplayCustomActionSheet(ParentContentPage, Localization.Language[App.Language].Export, Localization.Language[App.Language].Cancel, null, actionList.ToArray());
                }
                else
                {
                    action2 = actionPrintConfirm;
                }

                // Files go to the Downloads folder on external storage, or to the app's documents
                // folder on iOS. Each file is named after the list.
#if __IOS__
                string documents = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
#else
                string documents = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
                Droid.MainActivity.Instance.RequestPermissions();
#endif

                try
                {
                    bool saved = false;
                    if (action2 == actionPrintConfirm)
                    {
                        // Any earlier file with the same list name is replaced rather than kept
                        // alongside.
                        string filename = System.IO.Path.Combine(documents, drawingList.NAME + ".pdf");
                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }

                        // The saved PDF is copied from the viewer's input stream, so it matches
                        // the preview exactly. The position is rewound because the viewer may have
                        // already read the stream to its end.
                        Stream destination = pdfViewerControl.InputFileStream;
                        destination.Position = 0;
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            // Copies in 16 KB chunks into memory. The file is then written in one
                            // call.
                            byte[] buffer = new byte[16 * 1024];
                            int read;
                            while ((read = await destination.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                memoryStream.Write(buffer, 0, read);
                            }
                            await File.WriteAllBytesAsync(filename, memoryStream.ToArray());
                        }

                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            string iosFileManagement = System.IO.Path.Combine(documents, "__inputFile.pdf");
                            if (File.Exists(iosFileManagement))
                            {
                                File.Delete(iosFileManagement);
                            }
                        }
                        saved = true;
                    }
                    else if (action2 == actionExportCSV)
                    {
                        string filename = System.IO.Path.Combine(documents, drawingList.NAME + ".csv");
                        using (StreamWriter writer = new StreamWriter(filename))
                        {
                            foreach (DrawingStudy study in drawingStudies)
                            {
                                // Each study becomes one line. Every selected field is followed by
                                // ';', so a line with all three fields ends in a trailing
                                // separator. Fields follow the PDF order: word, pinyin,
                                // translation.
                                await writer.WriteLineAsync((App.Settings.ExportChinese ? study.Word + ";" : "") + (App.Settings.ExportPinyin ? study.Pinyin + ";" : "") + (App.Settings.ExportTranslation ? study.Translations + ";" : ""));
                            }
                        }
                        saved = true;
                    }

                    if (saved)
                    {
                        await ParentContentPage.DisplayAlert(Localization.Label.Export, Localization.Language[App.Language].FileSaved, "OK");
                    }
                }
                catch (Exception e2)
                {
                    Console.WriteLine("------------------------------------------ " + e2);
                }

                exportButton.IsEnabled = true;
                printButton.IsEnabled = true;
            }
        }

        private async Task BuildExport()
        {
            // Each rebuild disposes the previous document and fonts before creating new ones.
            // Without this, toggling settings would accumulate open font data.
            this.document?.Dispose();

            this.headerFont?.Dispose();
            this.chineseFont?.Dispose();
            this.textFont?.Dispose();
            this.chineseFont2?.Dispose();

            MemoryStream stream;
            Stream headerStream = Utils.GetFontStream("Arial");
            this.headerFont = new PdfTrueTypeFont(headerStream, 10, PdfFontStyle.Bold);

            this.document = new PdfDocument();
            PdfPage page = this.document.Pages.Add();

            Stream chineseStream = null, chineseStream2 = null, textStream = null;

            // The header band is 20 points high and spans the page's client width.
            PdfPageTemplateElement headerTemplate = new PdfPageTemplateElement(new RectangleF(0, 0, this.document.Pages[0].GetClientSize().Width, 20));
            if (App.Settings.ExportHeader)
            {
                SizeF textSize = this.headerFont.MeasureString(drawingList.NAME);
                PdfBitmap image = new PdfBitmap(typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream(Utils.ResourcePath() + "Images.icon.png"));
                // The 16×16 icon is placed just left of the right-aligned list name. Its x
                // position is the client width minus the text width minus the icon width.
                headerTemplate.Graphics.DrawImage(image, new PointF(this.document.Pages[0].GetClientSize().Width - textSize.Width - 16, 0), new SizeF(16, 16));

                headerTemplate.Graphics.DrawString(drawingList.NAME, this.headerFont, PdfBrushes.Black, new RectangleF(0, 2, this.document.Pages[0].GetClientSize().Width, 20), new PdfStringFormat(PdfTextAlignment.Right));
                this.document.Template.Top = headerTemplate;
            }

            if (App.Settings.ExportPages)
            {
                PdfPageTemplateElement footerTemplate = new PdfPageTemplateElement(new RectangleF(0, 0, this.document.Pages[0].GetClientSize().Width, 20));
                PdfSolidBrush brush = new PdfSolidBrush(Color.Black);
                PdfPageNumberField pageNumber = new PdfPageNumberField(this.headerFont, brush);
                PdfPageCountField count = new PdfPageCountField(this.headerFont, brush);
                // The footer shows the current page over the total page count, for example "2/5".
                // It is centered across the footer band.
                PdfCompositeField compositeField = new PdfCompositeField(this.headerFont, brush, "{0}/{1}", pageNumber, count)
                {
                    Bounds = footerTemplate.Bounds,
                    StringFormat = new PdfStringFormat(PdfTextAlignment.Center)
                };
                compositeField.Draw(footerTemplate.Graphics, new PointF(0, 0));
                this.document.Template.Bottom = footerTemplate;
            }

            // Rows are never split across pages, so a word and its pinyin and translation stay
            // together.
            PdfGrid pdfGrid = new PdfGrid()
            {
                AllowRowBreakAcrossPages = false
            };

            if (exportType != ExportType.WritingSheet)
            {
                textStream = Utils.GetFontStream("Arial");
                this.textFont = new PdfTrueTypeFont(textStream, 12);
                chineseStream = Utils.GetFontStream(Device.RuntimePlatform == Device.iOS ? "Kaiti" : "simkai.ttf", true, Device.RuntimePlatform == Device.Android);
                this.chineseFont = new PdfTrueTypeFont(chineseStream, 18);
                // At least one column must exist. If all three are off, the Chinese column is
                // switched back on and saved.
                if (!App.Settings.ExportChinese && !App.Settings.ExportPinyin && !App.Settings.ExportTranslation)
                {
                    App.Settings.ExportChinese = true;
                    await App.Settings.Save();
                }

                // Column indices depend on which fields are shown. For example, with pinyin and
                // translation but no Chinese, pinyin is column 0 and translation is column 1. The
                // zero defaults cover the cases where a field is first.
                int chineseColumn = 0;
                int pinyinColumn = 0;
                int translationColumn = 0;
                float cellPadding = 18.5f;

                if (App.Settings.ExportChinese)
                {
                    pdfGrid.Columns.Add(1);
                }
                if (App.Settings.ExportPinyin)
                {
                    pdfGrid.Columns.Add(1);
                    if (App.Settings.ExportChinese)
                    {
                        pinyinColumn = 1;
                    }
                }
                if (App.Settings.ExportTranslation)
                {
                    pdfGrid.Columns.Add(1);
                    if (App.Settings.ExportChinese)
                    {
                        if (App.Settings.ExportPinyin)
                        {
                            translationColumn = 2;
                        }
                        else
                        {
                            translationColumn = 1;
                        }
                    }
                    else
                    {
                        if (App.Settings.ExportPinyin)
                        {
                            translationColumn = 1;
                        }
                    }
                }

                if (App.Settings.ExportChinese)
                {
                    if (App.Settings.ExportPinyin || App.Settings.ExportTranslation)
                    {
                        // The widths are measured once and then reused on later rebuilds. Both
                        // are measured whichever column follows, since the Chinese column needs
                        // its width without pinyin too.
                        if (pinyinWidth == 0 || chineseWidth == 0)
                        {
                            pinyinWidth = 0;
                            chineseWidth = 0;
                            {
                                for (int i = 0; i < drawingStudies.Count; i++)
                                {
                                    string pinyin = drawingStudies[i].Pinyin;
                                    float pinyinRes = textFont.MeasureString(pinyin).Width;
                                    if (pinyinWidth < pinyinRes)
                                    {
                                        pinyinWidth = pinyinRes;
                                    }

                                    string chinese = drawingStudies[i].Word;
                                    float chineseRes = chineseFont.MeasureString(chinese).Width;
                                    if (chineseWidth < chineseRes)
                                    {
                                        chineseWidth = chineseRes;
                                    }
                                }
                                // Each measured maximum gets 5 points of slack. The column widths
                                // below add 6 more for the 3-point padding on each side.
                                pinyinWidth += 5;
                                chineseWidth += 5;
                            }
                        }

                        if (this.exportType != ExportType.Characters)
                        {
                            // The Chinese column fits its widest word only while that stays under
                            // a third of the page. Wider words fall back to a fixed width.
                            if (chineseWidth < this.document.Pages[0].GetClientSize().Width / 3)
                            {
                                pdfGrid.Columns[0].Width = chineseWidth + 6;
                            }
                            else
                            {
                                // A fixed width of 136 points stands for five characters at 27
                                // points each, plus 6 for padding.
                                pdfGrid.Columns[0].Width = 136; // 5 chars * 27 + 6
                            }
                        }
                        else
                        {
                            // Single characters use a fixed 37-point column, which is twice the
                            // 18.5 cell padding value.
                            pdfGrid.Columns[0].Width = cellPadding * 2;
                        }

                        if (App.Settings.ExportPinyin && App.Settings.ExportTranslation)
                        {
                            // The pinyin column is sized only when a translation column follows
                            // it. This leaves the translation column to take the remaining width.
                            if (pinyinWidth < this.document.Pages[0].GetClientSize().Width / 3)
                            {
                                pdfGrid.Columns[1].Width = pinyinWidth + 6;
                            }
                        }
                    }
                }

                // Horizontal lines draw the top and bottom borders, and vertical lines draw the
                // left and right. When only one kind is on, the other kind is set to width 0. When
                // neither is on, every border gets an empty pen.
                PdfBorders borders = new PdfBorders();
                if (App.Settings.ExportHorizontalLines)
                {
                    borders.Bottom = new PdfPen(new PdfColor(Color.LightGray), 1);
                    borders.Top = new PdfPen(new PdfColor(Color.LightGray), 1);

                    if (!App.Settings.ExportVerticalLines)
                    {
                        borders.Left.Width = 0;
                        borders.Right.Width = 0;
                    }
                }
                if (App.Settings.ExportVerticalLines)
                {
                    borders.Left = new PdfPen(new PdfColor(Color.LightGray), 1);
                    borders.Right = new PdfPen(new PdfColor(Color.LightGray), 1);

                    if (!App.Settings.ExportHorizontalLines)
                    {
                        borders.Top.Width = 0;
                        borders.Bottom.Width = 0;
                    }
                }
                if (!App.Settings.ExportHorizontalLines && !App.Settings.ExportVerticalLines)
                {
                    borders.All = new PdfPen(PdfColor.Empty, 0);
                }

                // One format object is shared by every cell. Its alignment set for the Characters
                // case therefore also applies to the other cells that use it.
                PdfStringFormat format = new PdfStringFormat();
                PdfPaddings padding = new PdfPaddings(3, 3, 3, 3);

                foreach (DrawingStudy drawingStudy in drawingStudies)
                {
                    PdfGridRow row = pdfGrid.Rows.Add();
                    if (App.Settings.ExportChinese)
                    {
                        row.Cells[chineseColumn].Value = drawingStudy.Word;
                        row.Cells[chineseColumn].Style.Font = this.chineseFont;
                        row.Cells[chineseColumn].Style.Borders = borders;
                        row.Cells[chineseColumn].Style.CellPadding = padding;

                        format.LineAlignment = PdfVerticalAlignment.Middle;
                        row.Cells[chineseColumn].Style.StringFormat = format;

                        if (exportType == ExportType.Characters && App.Settings.ExportVerticalLines)
                        {
                            format.Alignment = PdfTextAlignment.Center;
                            row.Cells[chineseColumn].Style.StringFormat = format;
                        }
                    }
                    if (App.Settings.ExportPinyin)
                    {
                        row.Cells[pinyinColumn].Value = drawingStudy.Pinyin;
                        // Zhuyin transcription needs the Chinese font, because the Latin text font
                        // would not render those symbols.
                        row.Cells[pinyinColumn].Style.Font = App.Settings.TranscriptionZhuyin ? this.chineseFont : this.textFont;
                        row.Cells[pinyinColumn].Style.TextBrush = Utils.GetPdfSolidBrush("#4C4C4D");
                        row.Cells[pinyinColumn].Style.Borders = borders;
                        row.Cells[pinyinColumn].Style.CellPadding = padding;

                        format.LineAlignment = PdfVerticalAlignment.Middle;
                        row.Cells[pinyinColumn].Style.StringFormat = format;
                    }
                    if (App.Settings.ExportTranslation)
                    {
                        row.Cells[translationColumn].Value = drawingStudy.Translations;
                        row.Cells[translationColumn].Style.Font = this.textFont;
                        row.Cells[translationColumn].Style.Borders = borders;
                        row.Cells[translationColumn].Style.CellPadding = padding;

                        format.LineAlignment = PdfVerticalAlignment.Middle;
                        row.Cells[translationColumn].Style.StringFormat = format;
                    }
                }
            }
            else
            {
                PdfBorders borders = new PdfBorders();
                borders.All = new PdfPen(new PdfColor(Color.LightGray), 1);

                chineseStream2 = Utils.GetFontStream(Device.RuntimePlatform == Device.iOS ? "Kaiti" : "simkai.ttf", true, Device.RuntimePlatform == Device.Android);
                this.chineseFont2 = new PdfTrueTypeFont(chineseStream2, 36);

                textStream = Utils.GetFontStream("Arial");
                this.textFont = new PdfTrueTypeFont(textStream, 10);
                chineseStream = Utils.GetFontStream(Device.RuntimePlatform == Device.iOS ? "Kaiti" : "simkai.ttf", true, Device.RuntimePlatform == Device.Android);
                this.chineseFont = new PdfTrueTypeFont(chineseStream, this.characterSize);
                // A writing sheet has two columns. The first holds the model word at the character
                // size. The second takes the rest of the width and holds the practice boxes drawn
                // by PdfGrid_BeginCellLayout.
                pdfGrid.Columns.Add(2);
                pdfGrid.Columns[0].Width = this.characterSize;

                pdfGrid.BeginCellLayout += PdfGrid_BeginCellLayout;

                foreach (DrawingStudy drawingStudy in drawingStudies)
                {
                    PdfGridRow row = pdfGrid.Rows.Add();
                    // Every sheet row is 80 points high. The guide lines split this height into
                    // halves and quarters.
                    row.Height = 80;

                    // With sheet pinyin on, the cell is left empty. The word and its pinyin are
                    // then drawn by hand in PdfGrid_BeginCellLayout so the pinyin can sit below
                    // the word.
                    if (!App.Settings.ExportSheetPinyin)
                    {
                        row.Cells[0].Value = drawingStudy.Word;
                        row.Cells[0].Style.Font = this.chineseFont;
                    }

                    row.Cells[0].Style.Borders = borders;
                    row.Cells[1].Style.Borders = borders;
                }
            }

            // The document is saved into a memory stream that the viewer then reads. The stream is
            // not disposed here because the viewer keeps using it for printing and export.
            pdfGrid.Draw(page, new PointF());
            stream = new MemoryStream();
            this.document.Save(stream);

            // The font streams are disposed only after the document has been saved, because the
            // fonts read from them while the document is written.
            this.Dispatcher.BeginInvokeOnMainThread(() =>
            {
                pdfViewerControl.InputFileStream = stream;
                headerStream.Dispose();
                chineseStream?.Dispose();
                chineseStream2?.Dispose();
                textStream?.Dispose();

                // The waiting indicator is hidden only when the first document has been handed to
                // the viewer.
                ActivityIndicator.IsVisible = false;
            });
        }

        private void PdfGrid_BeginCellLayout(object sender, PdfGridBeginCellLayoutEventArgs args)
        {
            // This handler is attached only for writing sheets. The row index maps directly to
            // drawingStudies because each study adds exactly one row.
            if (args.CellIndex == 0)
            {
                if (App.Settings.ExportSheetPinyin)
                {
                    PdfTrueTypeFont font = chineseFont;

                    // The word is drawn 10 points above the cell top so the large glyph sits
                    // visually inside the row.
                    args.Graphics.DrawString(drawingStudies[args.RowIndex].Word, font, PdfBrushes.Black, args.Bounds.X, args.Bounds.Y - 10);
                    font = this.textFont;

                    // The sequence " ;" in pinyin is shown as ",".
                    string text = drawingStudies[args.RowIndex].Pinyin.Replace(" ;", ",");
                    SizeF fontMeasure = this.textFont.MeasureString(text);

                    // The pinyin sits 66 points down the column at the 68-point character size. If
                    // its text is wider than the column and wraps to two lines, it moves up to 60
                    // points so the second line stays inside the row.
                    float pinyinY = characterSize - 2;

                    if (fontMeasure.Width > characterSize)
                    {
                        pinyinY = characterSize - 8;
                    }

                    PdfStringFormat format = new PdfStringFormat();
                    format.Alignment = PdfTextAlignment.Center;
                    args.Graphics.DrawString(text, font, PdfBrushes.DarkGray, new RectangleF(args.Bounds.X, args.Bounds.Y + pinyinY, characterSize, characterSize), format);
                }
            }
            else if (args.CellIndex == 1)
            {
                PdfTrueTypeFont font = chineseFont2;

                // Only the first character of the word is used as the faint model in each practice
                // box.
                string text = drawingStudies[args.RowIndex].Word[0].ToString();

                float cellWidth = args.Bounds.Width;
                // The practice cell is divided into 12 boxes. For example, a 480-point cell gives
                // boxes 40 points wide.
                float originalCellWidth = cellWidth / 12;

                RectangleF cellBounds = new RectangleF(args.Bounds.X, args.Bounds.Y, args.Bounds.Width, args.Bounds.Height);

                var gridPen = new PdfPen(new PdfColor(Color.FromArgb(230, 230, 230)), 0.5f);
                gridPen.DashStyle = PdfDashStyle.Dot;

                // Each box has a top half for writing and a bottom half. Solid gray lines mark the
                // box edges and the middle line. Dotted guides depend on the ExportSheetGrid
                // setting: 1 adds diagonals and the center cross, 2 adds only the center cross,
                // and 0 adds none.
                for (int i = 0; i < 12; i++)
                {
                    args.Graphics.DrawLine(new PdfPen(PdfBrushes.LightGray, 1), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + 0, cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2)); // lignes verticales du haut
                    args.Graphics.DrawLine(new PdfPen(PdfBrushes.LightGray, 1), cellBounds.X + (i * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2)); // ligne horizontale (d'un seux)

                    if (App.Settings.ExportSheetGrid > 0)
                    {
                        if (App.Settings.ExportSheetGrid == 1)
                        {
                            args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth), cellBounds.Y + 0, cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2));
                            args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + 0);

                            args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + cellBounds.Height); // lignes obliques \ du bas
                            args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth), cellBounds.Y + cellBounds.Height, cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2)); // lignes obliques / du bas
                        }

                        args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth), cellBounds.Y + (cellBounds.Height / 4), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 4)); // lignes horizontales du haut
                        args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth) + (originalCellWidth / 2), cellBounds.Y + (cellBounds.Height / 2), cellBounds.X + (i * originalCellWidth) + (originalCellWidth / 2), cellBounds.Y + 0);

                        args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2) + (cellBounds.Height / 4), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2) + (cellBounds.Height / 4)); // lignes horizontales du bas
                        args.Graphics.DrawLine(gridPen, cellBounds.X + (i * originalCellWidth) + (originalCellWidth / 2), cellBounds.Y + cellBounds.Height, cellBounds.X + (i * originalCellWidth) + (originalCellWidth / 2), cellBounds.Y + (cellBounds.Height / 2));
                    }

                    if (App.Settings.ExportSheetFirstLine)
                    {
                        // With the first-line option on, every box in the top half gets the model
                        // character in light gray for tracing.
                        args.Graphics.DrawString(text, font, PdfBrushes.LightGray, cellBounds.X + (i * originalCellWidth), cellBounds.Y - 2);
                    }

                    args.Graphics.DrawLine(new PdfPen(PdfBrushes.LightGray, 1), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + (cellBounds.Height / 2), cellBounds.X + ((i + 1) * originalCellWidth), cellBounds.Y + cellBounds.Height); // lignes verticales du bas
                }
            }
        }
    }
}

/*
 * Builds the rows of a grammar reference table from static string arrays and loads them into a
 * Syncfusion data grid, picking the data set and the grid layout from referenceType. Classifier,
 * pronoun and adverb subtypes share one path that produces a two-column list with no header.
 * Numbers, locatives and directional verbs each get their own path with a visible header row and
 * three to six shown columns. Most source cells hold a space-separated pair: the first token is
 * drawn large in the Chinese font and accent colour, and the second goes on a new line in small
 * text. All rows collect in one ObservableCollection that is bound to the grid once at the end,
 * after which the header tables queue CreateHeaderRows on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Chinese.Parts.Reference.Classes;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Reference
{
	public partial class GrammarView : CustomContentView
	{ 
        /// <summary>
        /// Reads referenceType and headerRowHeight, writes type, and sets up the grid columns and
        /// the header chrome (ShadowFrame2, GridHeaderRow, MainSeparator) as a side effect. Any
        /// exception that escapes a branch ends the whole load at the outer catch, so ItemsSource
        /// is not assigned and the activity indicator stays visible.
        /// </summary>
        private void LoadGrammar()
		{
			// Rows are gathered here and only handed to the grid at the end, so the grid receives
			// the full set in one assignment rather than growing row by row.
			var rows = new ObservableCollection<TableRow>();

			try
			{
                // Folds the six classifier subtypes into Classifiers, the six pronoun subtypes
                // into Pronouns and Adverbs into GrammaticalWords. Any other value sets type to
                // the enum's zero value, and control then falls through to the checks on
                // referenceType itself (Numbers, Locatifs, DirectionalVerbs).
                type = referenceType == ReferenceType.Classifiers1 || 
                    referenceType == ReferenceType.Classifiers2 || 
                    referenceType == ReferenceType.Classifiers3 || 
                    referenceType == ReferenceType.Classifiers4 ||
                    referenceType == ReferenceType.Classifiers5 ||
                    referenceType == ReferenceType.Classifiers6 ?
                    ReferenceType.Classifiers : referenceType == ReferenceType.PronounsClassical ||
                    referenceType == ReferenceType.PronounsDemonstrative ||
                    referenceType == ReferenceType.PronounsIndefinite ||
                    referenceType == ReferenceType.PronounsInterrogative ||
                    referenceType == ReferenceType.PronounsPersonal ||
                    referenceType == ReferenceType.PronounsPossessive ?
                    ReferenceType.Pronouns : referenceType == ReferenceType.Adverbs ?
                    ReferenceType.GrammaticalWords : 0;

                // The grouped subtypes all share one row format: a character cell with its reading
                // underneath, plus a translation cell.
                if (type == ReferenceType.Classifiers || type == ReferenceType.Pronouns || type == ReferenceType.GrammaticalWords)
				{
                    // Starts as an empty list, so a subtype with no matching table below produces
                    // no rows. The grid settings inside the loop are then never applied either.
                    var source = new List<string[]>();

                    if (type == ReferenceType.Classifiers)
                    {
                        if (referenceType == ReferenceType.Classifiers1)
                        {
                            source = Chinese.Parts.Reference.Classes.Classifiers.Rows1;
                        }
                        else if (referenceType == ReferenceType.Classifiers2)
                        {
                            source = Chinese.Parts.Reference.Classes.Classifiers.Rows2;
                        }
                        else if (referenceType == ReferenceType.Classifiers3)
                        {
                            source = Chinese.Parts.Reference.Classes.Classifiers.Rows3;
                        }
                        else if (referenceType == ReferenceType.Classifiers4)
                        {
                            source = Chinese.Parts.Reference.Classes.Classifiers.Rows4;
                        }
                        else if (referenceType == ReferenceType.Classifiers5)
                        {
                            source = Chinese.Parts.Reference.Classes.Classifiers.Rows5;
                        }
                        else if (referenceType == ReferenceType.Classifiers6)
                        {
                            source = Chinese.Parts.Reference.Classes.Classifiers.Rows6;
                        }
                    }
                    else if (type == ReferenceType.Pronouns)
                    {
                        // The pronoun tables are not indexed in the order of the checks at the
                        // top: Personal reads Rows1, Possessive Rows2, Classical Rows3,
                        // Demonstrative Rows4, Interrogative Rows5 and Indefinite Rows6.
                        if (referenceType == ReferenceType.PronounsPersonal)
                        {
                            source = Chinese.Parts.Reference.Classes.Pronouns.Rows1;
                        }
                        else if (referenceType == ReferenceType.PronounsPossessive)
                        {
                            source = Chinese.Parts.Reference.Classes.Pronouns.Rows2;
                        }
                        else if (referenceType == ReferenceType.PronounsClassical)
                        {
                            source = Chinese.Parts.Reference.Classes.Pronouns.Rows3;
                        }
                        else if (referenceType == ReferenceType.PronounsDemonstrative)
                        {
                            source = Chinese.Parts.Reference.Classes.Pronouns.Rows4;
                        }
                        else if (referenceType == ReferenceType.PronounsInterrogative)
                        {
                            source = Chinese.Parts.Reference.Classes.Pronouns.Rows5;
                        }
                        else if (referenceType == ReferenceType.PronounsIndefinite)
                        {
                            source = Chinese.Parts.Reference.Classes.Pronouns.Rows6;
                        }
                    }
                    else if (type == ReferenceType.GrammaticalWords)
                    {
                        if (referenceType == ReferenceType.Adverbs)
                        {
                            source = Chinese.Parts.Reference.Classes.Adverbs.Rows1;
                        }
                    }

                    // Pronoun rows hold the characters and the reading together in cell 0, with
                    // the translation in cell 1. The other groups keep characters, reading and
                    // translation in cells 0, 1 and 2.
                    foreach (string[] tableRow in source)
					{
                        string column2_1 = "";

                        // The reading comes from cell 1 for classifiers and adverbs. For pronouns
                        // it is the second space-separated token of cell 0, so a pronoun cell with
                        // no space throws and ends the whole load at the outer catch.
                        if (type != ReferenceType.Pronouns)
                        {
                            column2_1 = tableRow[1];
                        }
                        else
                        {
                            column2_1 = tableRow[0].Split(' ')[1];
                        }

						// Only the part before the first '(' is kept, trimmed; for example "gè
						// (gě)" becomes "gè".
						if (column2_1.Contains("("))
							column2_1 = column2_1.Split('(')[0]?.Trim();

						string column1 = "";

                        // For non-pronoun rows, half-width parentheses become 〔〕 and every space
                        // is removed; for example "个 (個)" becomes "个〔個〕". Pronoun rows take only
                        // the first token of cell 0.
                        if (type != ReferenceType.Pronouns)
                        {
                            column1 = tableRow[0].Replace("(", "〔").Replace(")", "〕").Replace(" ", "").Trim();
                        }
                        else
                        {
                            column1 = tableRow[0].Split(' ')[0];
                        }

						// Long headwords are split so the bracketed part starts on its own line.
						// "一二三四〔五〕" is 7 characters long, so it becomes "一二三四" followed by a line
						// break and "〔五〕". A 6-character entry is left on one line.
						if (column1.Length > 6)
							column1 = column1.Replace("〔", "\r\n〔");

						string column2_2 = "";

                        // The translation sits one cell earlier for pronouns because their reading
                        // shares cell 0 with the characters.
                        if (type != ReferenceType.Pronouns)
                        {
                            column2_2 = tableRow[2];
                        } else
                        {
                            column2_2 = tableRow[1];
                        }

						// A translation may carry two languages as "English|French". Index 1 is
						// used when the app language is French and index 0 otherwise. An entry
						// containing '|' but nothing after it yields an empty string.
						if (column2_2.Contains('|')) 
							column2_2 = column2_2.Split('|')[App.Language == Languages.French ? 1 : 0];

						// Each TableRow carries plain-text copies (Column1 to Column4) beside the
						// formatted spans that the grid cells show. Column4 holds the reading, and
						// Column3 holds cell 3 only when the row has more than three cells.
						var row = new TableRow {
                            Column1 = column1,
                            Spans1 = new FormattedString {
                                Spans = {
                                    new Span {
                                        // The headword goes large, in the accent colour and the
                                        // Chinese font. The reading follows on a new line in the
                                        // default colour at small size.
                                        Text = column1,
                                        TextColor = (Color)Application.Current.Resources["accentTextColor"],
                                        FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
                                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
                                    },
                                    new Span {
                                        Text = "\r\n" + column2_1,
                                        TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                                    }
                                }
                            },
							Column2 = column2_2,
                            Spans2 = new FormattedString{
                                Spans =
                                {
                                    new Span {
                                        // A second span follows the translation. Only for
                                        // classifiers, and only when cell 3 is not blank, it shows
                                        // cell 3 in the light colour, prefixed with a long dash
                                        // when the translation cell is non-empty. Cell 3 is read
                                        // only on the classifier path, so pronoun and adverb rows
                                        // never index past their own cells here.
                                        Text = column2_2,
                                        TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                                    },
                                    new Span {
                                        Text = type == ReferenceType.Classifiers 
                                        ? !string.IsNullOrEmpty(tableRow[3]?.Trim()) 
                                        ? ((!string.IsNullOrEmpty(tableRow[2]) ? " " + Utils.LongDash + " " : "") + tableRow[3]) : "" : "",
                                        TextColor = (Color)Application.Current.Resources["lightTextColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                                    }
                                }
                            },
							Column3 = tableRow.Length > 3 ? tableRow[3] : "",
                            Column4 = column2_1,
                            TextAlignment1 = TextAlignment.Center,
                            TextAlignment2 = TextAlignment.Start
						};

						// The grid settings that follow run on every iteration with the same
						// values, so they take effect once the source has at least one row.
						rows.Add(row);

						// A header height of 0 hides the header row, since these lists have no
						// column titles.
						dataGrid.HeaderRowHeight = 0;
						dataGrid.Columns[0].ColumnSizer = ColumnSizer.None;
						// The first column is fixed rather than auto-sized: 150 wide for
						// Classifiers2, Classifiers4 and all pronoun tables, which hold longer
						// headwords, and 100 for the rest.
						dataGrid.Columns[0].Width = referenceType == ReferenceType.Classifiers2 
                            || referenceType == ReferenceType.Classifiers4 || type == ReferenceType.Pronouns ? 150 : 100;
						// Columns 2 to 7 are hidden, so only the headword column and the
						// translation column are shown.
						dataGrid.Columns[2].IsHidden = true;
						dataGrid.Columns[3].IsHidden = true;
						dataGrid.Columns[4].IsHidden = true;
						dataGrid.Columns[5].IsHidden = true;
						dataGrid.Columns[6].IsHidden = true;
						dataGrid.Columns[7].IsHidden = true;
					}
				}
				else if (referenceType == ReferenceType.Numbers)
				{
					// The header chrome above the grid is sized to headerRowHeight, and the
					// separator is pushed down by the same amount so it sits just below the
					// header.
					ShadowFrame2.HeightRequest = headerRowHeight;
					GridHeaderRow.HeightRequest = headerRowHeight;
					MainSeparator.Margin = new Thickness(0, headerRowHeight, 0, 0);
					GridHeaderRow.IsVisible = true;
					
					// Each numbers row has four cells: a plain label, a "characters reading" pair,
					// a characters-only form and an optional second "characters reading" pair.
					foreach (var tableRow in Chinese.Parts.Reference.Classes.Numbers.Rows)
					{
						// Parentheses become 〔〕 before the split on spaces. Cell 1 needs at least
						// two tokens, or indexing [1] throws; this branch has no per-row catch, so
						// such a failure ends the whole load.
						var parsedString1 = tableRow[1].Replace("(", "〔").Replace(")", "〕").Split(' ');
						var parsedString2 = tableRow[2].Replace("(", "〔").Replace(")", "〕");
						
						var parsedString3_1 = "";
						var parsedString3_2 = "";
						// An empty cell 3 leaves both parts empty, so the fourth column shows only
						// a blank line. A non-empty cell 3 needs at least two space-separated
						// tokens.
						if (!string.IsNullOrEmpty(tableRow[3]))
						{
							var parsedString3 = tableRow[3].Replace("(", "〔").Replace(")", "〕").Split(' ');
							parsedString3_1 = parsedString3[0];
							parsedString3_2 = parsedString3[1];
						}

						// Column1 is the plain label in the light colour at default size. Columns
						// 2 and 4 stack characters above reading, and Column3 shows characters
						// only. All four columns are centred.
						var row = new TableRow {
                            Column1 = tableRow[0],
							Spans1 = new FormattedString{
								Spans =
								{
									new Span {
										Text = tableRow[0],
										TextColor = (Color)Application.Current.Resources["lightTextColor"],
										FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
									}
								}
							},
							Column2 = parsedString1[0] + " " + parsedString1[1],
							Spans2 = new FormattedString{
								Spans =
								{
									new Span {
										Text = parsedString1[0],
										TextColor = (Color)Application.Current.Resources["accentTextColor"],
										FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
										FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
									},
									new Span {
										Text = "\r\n" + parsedString1[1],
										TextColor = (Color)Application.Current.Resources["defaultTextColor"],
										FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
									}
								}
							},
							Column3 = parsedString2,
							Spans3 = new FormattedString{
								Spans =
								{
									new Span {
										Text = parsedString2,
										TextColor = (Color)Application.Current.Resources["accentTextColor"],
										FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
										FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
									}
								}
							},
							Column4 = parsedString3_1 + " " + parsedString3_2,
							Spans4 = new FormattedString{
								Spans =
								{
									new Span {
										Text = parsedString3_1,
										TextColor = (Color)Application.Current.Resources["accentTextColor"],
										FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
										FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
									},
									new Span {
										Text = "\r\n" + parsedString3_2,
										TextColor = (Color)Application.Current.Resources["defaultTextColor"],
										FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
									}
								}
							},
                            TextAlignment1 = TextAlignment.Center,
                            TextAlignment2 = TextAlignment.Center,
							TextAlignment3 = TextAlignment.Center,
                            TextAlignment4 = TextAlignment.Center,
						};

						// The header texts, sizes and column sizing below are applied on each
						// iteration and only take effect if the Numbers table has at least one
						// row.
						rows.Add(row);

						// Header titles come from the data class's Columns array, bold and large.
						// Column 0 is sized to its header with a width of 50, columns 1 to 3 size
						// to their cells, and columns 4 to 7 are hidden.
						dataGrid.HeaderRowHeight = headerRowHeight;
						dataGrid.Columns[0].HeaderText = Chinese.Parts.Reference.Classes.Numbers.Columns[0];
						dataGrid.Columns[0].HeaderFontAttribute = FontAttributes.Bold;
						dataGrid.Columns[0].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
						dataGrid.Columns[1].HeaderText = Chinese.Parts.Reference.Classes.Numbers.Columns[1];
						dataGrid.Columns[1].HeaderFontAttribute = FontAttributes.Bold;
						dataGrid.Columns[1].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
						dataGrid.Columns[2].HeaderText = Chinese.Parts.Reference.Classes.Numbers.Columns[2];
						dataGrid.Columns[2].HeaderFontAttribute = FontAttributes.Bold;
						dataGrid.Columns[2].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
						dataGrid.Columns[3].HeaderText = Chinese.Parts.Reference.Classes.Numbers.Columns[3];
						dataGrid.Columns[3].HeaderFontAttribute = FontAttributes.Bold;
						dataGrid.Columns[3].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
						dataGrid.Columns[0].ColumnSizer = ColumnSizer.SizeToHeader;
						dataGrid.Columns[0].Width = 50;
						dataGrid.Columns[1].ColumnSizer = ColumnSizer.SizeToCells;
						dataGrid.Columns[2].ColumnSizer = ColumnSizer.SizeToCells;
						dataGrid.Columns[3].ColumnSizer = ColumnSizer.SizeToCells;
						dataGrid.Columns[4].IsHidden = true;
						dataGrid.Columns[5].IsHidden = true;
						dataGrid.Columns[6].IsHidden = true;
						dataGrid.Columns[7].IsHidden = true;
					}

				}
				else if (referenceType == ReferenceType.Locatifs)
				{
					// Same header setup as the numbers table: the chrome is sized to
					// headerRowHeight and the header row is made visible.
					ShadowFrame2.HeightRequest = headerRowHeight;
					GridHeaderRow.HeightRequest = headerRowHeight;
					MainSeparator.Margin = new Thickness(0, headerRowHeight, 0, 0);
					GridHeaderRow.IsVisible = true;
					
					foreach (var tableRow in Locatives.Rows)
					{
						// Each locatives row has its own catch. A row whose non-empty cell lacks a
						// space-separated second token is logged with its first cell and skipped,
						// and the remaining rows still load.
						try
						{
							var parsedString1_1 = "";
							var parsedString1_2 = "";
							// Each of the six cells is handled the same way: an empty cell yields
							// two empty parts, and a non-empty one is split after the parenthesis
							// swap into characters ([0]) and reading ([1]). Tokens after the
							// second are dropped.
							if (!string.IsNullOrEmpty(tableRow[0]))
							{
								var parsedString1 = tableRow[0].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString1_1 = parsedString1[0];
								parsedString1_2 = parsedString1[1];
							}

							var parsedString2_1 = "";
							var parsedString2_2 = "";
							if (!string.IsNullOrEmpty(tableRow[1]))
							{
								var parsedString2 = tableRow[1].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString2_1 = parsedString2[0];
								parsedString2_2 = parsedString2[1];
							}

							var parsedString3_1 = "";
							var parsedString3_2 = "";
							if (!string.IsNullOrEmpty(tableRow[2]))
							{
								var parsedString3 = tableRow[2].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString3_1 = parsedString3[0];
								parsedString3_2 = parsedString3[1];
							}

							var parsedString4_1 = "";
							var parsedString4_2 = "";
							if (!string.IsNullOrEmpty(tableRow[3]))
							{
								var parsedString4 = tableRow[3].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString4_1 = parsedString4[0];
								parsedString4_2 = parsedString4[1];
							}

							var parsedString5_1 = "";
							var parsedString5_2 = "";
							if (!string.IsNullOrEmpty(tableRow[4]))
							{
								var parsedString5 = tableRow[4].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString5_1 = parsedString5[0];
								parsedString5_2 = parsedString5[1];
							}

							var parsedString6_1 = "";
							var parsedString6_2 = "";
							if (!string.IsNullOrEmpty(tableRow[5]))
							{
								var parsedString6 = tableRow[5].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString6_1 = parsedString6[0];
								parsedString6_2 = parsedString6[1];
							}

							// Columns 2 to 6 build their formatted text here so the reading line
							// can be left out on phones: the characters span is always added, and
							// the light-coloured reading span only when Utils.IsTablet() is true.
							var formattedString2 = new FormattedString();
							
							formattedString2.Spans.Add(new Span
							{
								Text = parsedString2_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							if (Utils.IsTablet())
							{
								formattedString2.Spans.Add(new Span
								{
									Text = "\r\n" + parsedString2_2,
									TextColor = (Color)Application.Current.Resources["lightTextColor"],
									FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
								});
							}

							var formattedString3 = new FormattedString();
							
							formattedString3.Spans.Add(new Span
							{
								Text = parsedString3_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							if (Utils.IsTablet())
							{
								formattedString3.Spans.Add(new Span
								{
									Text = "\r\n" + parsedString3_2,
									TextColor = (Color)Application.Current.Resources["lightTextColor"],
									FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
								});
							}

							var formattedString4 = new FormattedString();
							
							formattedString4.Spans.Add(new Span
							{
								Text = parsedString4_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							if (Utils.IsTablet())
							{
								formattedString4.Spans.Add(new Span
								{
									Text = "\r\n" + parsedString4_2,
									TextColor = (Color)Application.Current.Resources["lightTextColor"],
									FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
								});
							}

							var formattedString5 = new FormattedString();
							
							formattedString5.Spans.Add(new Span
							{
								Text = parsedString5_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							if (Utils.IsTablet())
							{
								formattedString5.Spans.Add(new Span
								{
									Text = "\r\n" + parsedString5_2,
									TextColor = (Color)Application.Current.Resources["lightTextColor"],
									FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
								});
							}

							var formattedString6 = new FormattedString();
							
							formattedString6.Spans.Add(new Span
							{
								Text = parsedString6_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							if (Utils.IsTablet())
							{
								formattedString6.Spans.Add(new Span
								{
									Text = "\r\n" + parsedString6_2,
									TextColor = (Color)Application.Current.Resources["lightTextColor"],
									FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
								});
							}

							// Column1 always shows both lines, even on phones, unlike columns 2 to
							// 6. Every plain ColumnN is "characters reading", so a row with an
							// empty cell gets a single space in that column.
							var row = new TableRow {
                                Column1 = parsedString1_1 + " " + parsedString1_2,
								Spans1 = new FormattedString{
									Spans =
									{
										new Span {
											Text = parsedString1_1,
											TextColor = (Color)Application.Current.Resources["accentTextColor"],
											FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
											FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
										},
										new Span {
											Text = "\r\n" + parsedString1_2,
											TextColor = (Color)Application.Current.Resources["defaultTextColor"],
											FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
										}
									}
								},
								Column2 = parsedString2_1 + " " + parsedString2_2,
								Spans2 = formattedString2,
								Column3 = parsedString3_1 + " " + parsedString3_2,
								Spans3 = formattedString3,
								Column4 = parsedString4_1 + " " + parsedString4_2,
								Spans4 = formattedString4,
								Column5 = parsedString5_1 + " " + parsedString5_2,
								Spans5 = formattedString5,
								Column6 = parsedString6_1 + " " + parsedString6_2,
								Spans6 = formattedString6,
								TextAlignment1 = TextAlignment.Center,
								TextAlignment2 = TextAlignment.Center,
								TextAlignment3 = TextAlignment.Center,
								TextAlignment4 = TextAlignment.Center,
								TextAlignment5 = TextAlignment.Center,
								TextAlignment6 = TextAlignment.Center
							};

							// The grid setup that follows runs inside the per-row try, after the
							// row has been added, so a row that throws earlier leaves it to the
							// next successful row.
							rows.Add(row);

							// Six titled columns: column 0 is sized to its header with a width of
							// 50, columns 1 to 5 size to their cells, and only columns 6 and 7 are
							// hidden.
							dataGrid.HeaderRowHeight = headerRowHeight;
							dataGrid.Columns[0].HeaderText = Chinese.Parts.Reference.Classes.Locatives.Columns[0];
							dataGrid.Columns[0].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[0].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[1].HeaderText = Chinese.Parts.Reference.Classes.Locatives.Columns[1];
							dataGrid.Columns[1].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[1].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[2].HeaderText = Chinese.Parts.Reference.Classes.Locatives.Columns[2];
							dataGrid.Columns[2].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[2].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[3].HeaderText = Chinese.Parts.Reference.Classes.Locatives.Columns[3];
							dataGrid.Columns[3].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[3].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[4].HeaderText = Chinese.Parts.Reference.Classes.Locatives.Columns[4];
							dataGrid.Columns[4].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[4].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[5].HeaderText = Chinese.Parts.Reference.Classes.Locatives.Columns[5];
							dataGrid.Columns[5].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[5].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[0].ColumnSizer = ColumnSizer.SizeToHeader;
							dataGrid.Columns[0].Width = 50;
							dataGrid.Columns[1].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[2].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[3].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[4].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[5].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[6].IsHidden = true;
							dataGrid.Columns[7].IsHidden = true;
						}
						catch
						{
							// The failing row's first cell is written to the console so the bad
							// entry can be found in the data, and the loop carries on with the
							// next row.
							System.Console.WriteLine("----------------------------" + tableRow[0]);
						}
					}
				}
				else if (referenceType == ReferenceType.DirectionalVerbs)
				{
					// Directional verbs use the same header chrome as numbers and locatives.
					ShadowFrame2.HeightRequest = headerRowHeight;
					GridHeaderRow.HeightRequest = headerRowHeight;
					MainSeparator.Margin = new Thickness(0, headerRowHeight, 0, 0);
					GridHeaderRow.IsVisible = true;
					
					foreach (var tableRow in Chinese.Parts.Reference.Classes.DirectionalVerbs.Rows)
					{
						// As with locatives, each row is parsed inside its own try so one
						// malformed row is logged and skipped without stopping the rest. Each
						// non-empty cell needs a space-separated second token.
						try
						{
							var parsedString1_1 = "";
							var parsedString1_2 = "";
							if (!string.IsNullOrEmpty(tableRow[0]))
							{
								var parsedString1 = tableRow[0].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString1_1 = parsedString1[0];
								parsedString1_2 = parsedString1[1];
							}

							var parsedString2_1 = "";
							var parsedString2_2 = "";
							if (!string.IsNullOrEmpty(tableRow[1]))
							{
								var parsedString2 = tableRow[1].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString2_1 = parsedString2[0];
								parsedString2_2 = parsedString2[1];
							}

							var parsedString3_1 = "";
							var parsedString3_2 = "";
							if (!string.IsNullOrEmpty(tableRow[2]))
							{
								var parsedString3 = tableRow[2].Replace("(", "〔").Replace(")", "〕").Split(' ');
								parsedString3_1 = parsedString3[0];
								parsedString3_2 = parsedString3[1];
							}

							// Unlike the locatives table, the reading span is added on every
							// device, not just on tablets.
							var formattedString2 = new FormattedString();
							
							formattedString2.Spans.Add(new Span
							{
								Text = parsedString2_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							formattedString2.Spans.Add(new Span
							{
								Text = "\r\n" + parsedString2_2,
								TextColor = (Color)Application.Current.Resources["lightTextColor"],
								FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
							});

							var formattedString3 = new FormattedString();
							
							formattedString3.Spans.Add(new Span
							{
								Text = parsedString3_1,
								TextColor = (Color)Application.Current.Resources["accentTextColor"],
								FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
								FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
							});

							formattedString3.Spans.Add(new Span
							{
								Text = "\r\n" + parsedString3_2,
								TextColor = (Color)Application.Current.Resources["lightTextColor"],
								FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
							});

							// Three centred columns, each with characters above reading. The first
							// uses the default colour for the reading line, and the other two use
							// the light colour.
							var row = new TableRow {
								Column1 = parsedString1_1 + " " + parsedString1_2,
								Spans1 = new FormattedString{
									Spans =
									{
										new Span {
											Text = parsedString1_1,
											TextColor = (Color)Application.Current.Resources["accentTextColor"],
											FontFamily = Application.Current.Resources["chineseFont"]?.ToString(),
											FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
										},
										new Span {
											Text = "\r\n" + parsedString1_2,
											TextColor = (Color)Application.Current.Resources["defaultTextColor"],
											FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
										}
									}
								},
								Column2 = parsedString2_1 + " " + parsedString2_2,
								Spans2 = formattedString2,
								Column3 = parsedString3_1 + " " + parsedString3_2,
								Spans3 = formattedString3,
								TextAlignment1 = TextAlignment.Center,
								TextAlignment2 = TextAlignment.Center,
								TextAlignment3 = TextAlignment.Center
							};

							rows.Add(row);

							// Three titled columns: column 0 is sized to its header with a width
							// of 50, columns 1 and 2 size to their cells, and columns 3 to 7 are
							// hidden.
							dataGrid.HeaderRowHeight = headerRowHeight;
							dataGrid.Columns[0].HeaderText = Chinese.Parts.Reference.Classes.DirectionalVerbs.Columns[0];
							dataGrid.Columns[0].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[0].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[1].HeaderText = Chinese.Parts.Reference.Classes.DirectionalVerbs.Columns[1];
							dataGrid.Columns[1].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[1].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[2].HeaderText = Chinese.Parts.Reference.Classes.DirectionalVerbs.Columns[2];
							dataGrid.Columns[2].HeaderFontAttribute = FontAttributes.Bold;
							dataGrid.Columns[2].HeaderCellTextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
							dataGrid.Columns[0].ColumnSizer = ColumnSizer.SizeToHeader;
							dataGrid.Columns[0].Width = 50;
							dataGrid.Columns[1].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[2].ColumnSizer = ColumnSizer.SizeToCells;
							dataGrid.Columns[3].IsHidden = true;
							dataGrid.Columns[4].IsHidden = true;
							dataGrid.Columns[5].IsHidden = true;
							dataGrid.Columns[6].IsHidden = true;
							dataGrid.Columns[7].IsHidden = true;
						}
						catch
						{
							// The failing row's first cell is logged, and the row is left out of
							// the grid.
							System.Console.WriteLine("----------------------------" + tableRow[0]);
						}
					}
				}
					
				// Bound once, after all branches. If referenceType matched no branch, the grid
				// gets an empty collection.
				dataGrid.ItemsSource = rows;
				
				// Only the three header tables need custom header rows. BeginInvokeOnMainThread
				// queues CreateHeaderRows on the UI thread instead of running it inline, so it
				// runs after the grid has received its items.
				if (referenceType == ReferenceType.Numbers || referenceType == ReferenceType.Locatifs || referenceType == ReferenceType.DirectionalVerbs)
					Device.BeginInvokeOnMainThread(() => { CreateHeaderRows(); });

				// Reached only when nothing above threw, so the loading indicator is hidden only
				// on success.
				ActivityIndicator.IsVisible = false;
			}
			catch (Exception ex)
			{
				// The exception is only written to the console. The grid keeps whatever source and
				// column settings it had before, and the indicator remains shown.
				Console.WriteLine("------------------------ " + ex);
			}
		}
	}
}

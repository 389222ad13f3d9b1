/*
 * Builds, in code, the columns of three grid views for the main calculator screen: a settings
 * table, an editable samples table and a read-only results table. When the control loads, it takes
 * its vmMain data context and reads the channel count, the mix count and the channel descriptions
 * to generate one column per channel, coloured by that channel's color code. Inside each channel
 * cell, one TextBox per mix is stacked vertically. Every TextBox in the samples table gets a
 * VisualTag of sample number, mix index and channel index, so that keyboard handlers can move
 * focus between cells, and paste is routed to the view model. The samples and results lists are
 * linked so that they scroll vertically together.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MethodicsCalculator.ViewModel;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;
using MethodicsCalculator.Helpers;
using MethodicsLib.Calculator;
using MethodicsLib.Calculator.Input;
using MethodicHelpers;
using System.Globalization;

namespace MethodicsCalculator.View
{
    /// <summary>
    /// Interaction logic for viewMain.xaml
    /// </summary>
    public partial class viewMain : UserControl
    {
        #region properties

        /// <summary>
        /// View model taken from DataContext in userControl_Loaded; every table builder and paste
        /// handler reads it, so it must be set before they run.
        /// </summary>
        vmMain _dc;
        /// <summary>
        /// Scroll viewers found inside the samples and results lists on the first mouse move; used
        /// only to mirror vertical offsets.
        /// </summary>
        ScrollViewer _samplesSw;
        ScrollViewer _resultsSw;

        /// <summary>
        /// Width given to every column after the index column in the samples and results tables.
        /// </summary>
        const int DEFAULT_COLUMN_WIDTH = 75;

        #endregion

        #region constructor

        public viewMain()
        {
            // Loads the XAML so that the named list views, grid views, tab control and browser
            // exist before Loaded fires.
            InitializeComponent();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Gets factory of the TextBox object
        /// </summary>
        /// <returns></returns>
        FrameworkElementFactory getTextBoxFactory()
        {
            // Base cell editor shared by all three tables; callers add the background, binding,
            // style and handlers for their own column.
            FrameworkElementFactory txtFactory = new FrameworkElementFactory(typeof(TextBox));
            txtFactory.SetValue(TextBox.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            txtFactory.SetValue(TextBox.VerticalAlignmentProperty, VerticalAlignment.Stretch);
            txtFactory.SetValue(TextBox.TextAlignmentProperty, TextAlignment.Center);
            // A zero border lets the grid lines act as the only cell borders.
            txtFactory.SetValue(TextBox.BorderThicknessProperty, new Thickness(0)); // Grid looks better
            txtFactory.SetValue(TextBox.FontSizeProperty, 12d);
            txtFactory.SetValue(TextBox.VerticalContentAlignmentProperty, VerticalAlignment.Center); // To place text vertically Centered

            return txtFactory;
        }

        /// <summary>
        /// Gets factory of the TextBlock object
        /// </summary>
        /// <returns></returns>
        FrameworkElementFactory getTextBlockFactory()
        {
            // Base read-only label used for the mix-number stacks and the results status column;
            // callers may override its size and colour.
            FrameworkElementFactory lblFactory = new FrameworkElementFactory(typeof(TextBlock));
            lblFactory.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            lblFactory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Stretch);
            lblFactory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            lblFactory.SetValue(TextBlock.FontSizeProperty, 12d);
            lblFactory.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
            lblFactory.SetValue(TextBlock.SnapsToDevicePixelsProperty, true);
            lblFactory.SetValue(TextBlock.MarginProperty, new Thickness(0.2));

            return lblFactory;
        }

        /// <summary>
        /// Creates visual table for the settings list
        /// </summary>
        void createSettingsTable()
        {
            // First column shows setting names through a XAML template; the per-channel value
            // columns follow in channel order.
            GridViewColumn namesColumn = new GridViewColumn()
            {
                Header = string.Empty,
                CellTemplate = Resources["RegularSettingsTempate"] as DataTemplate
            };
            settingsGridView.Columns.Add(namesColumn);

            // One editable column per channel; the binding path uses index i, so column i always
            // edits Values[i] of each settings row.
            for (int i = 0; i < _dc.Data.ChannelsCount; i++)
            {
                DataTemplate template = new DataTemplate();

                FrameworkElementFactory factory = getTextBoxFactory();
                // The channel's color code string is parsed into a brush, so every cell in the
                // column takes that channel's colour.
                factory.SetValue(TextBox.BackgroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(_dc.Data.Channels[i].ChannelColorCode)));

                // The Text binding lives in a style setter rather than directly on the factory, so
                // the style's triggers below can replace the text when they fire.
                Style style = new Style(typeof(TextBox));
                // Binding for the textbox
                Binding txtBinding = new Binding(string.Format("Values[{0}].Value", i))
                {
                    StringFormat = "{0:#.##}",
                    ConverterCulture = CultureInfo.CurrentCulture
                };
                // The binding shows values with up to two decimals in the current culture, and
                // InputValidationRule checks text typed back in.
                txtBinding.ValidationRules.Add(new InputValidationRule());
                style.Setters.Add(new Setter(TextBox.TextProperty, txtBinding));

                // The trigger to show a dash and stop entering values, if the value is not a number
                DataTrigger minTrigger = new DataTrigger()
                {
                    Binding = new Binding(string.Format("Values[{0}].Value", i)),
                    Value = double.NaN
                };
                // When the bound value is NaN, the cell becomes read-only and shows the dash
                // resource text instead of the number.
                minTrigger.Setters.Add(new Setter(TextBox.IsReadOnlyProperty, true));
                minTrigger.Setters.Add(new Setter(TextBox.TextProperty, Properties.Resources.DashText));

                // The trigger to show the value is determined
                DataTrigger maxTrigger = new DataTrigger()
                {
                    Binding = new Binding(string.Format("Values[{0}].Value", i)),
                    Value = InputParameters.DETERMINED_VALUE
                };
                // When the bound value equals InputParameters.DETERMINED_VALUE, the cell becomes
                // read-only and shows the determined text instead.
                maxTrigger.Setters.Add(new Setter(TextBox.IsReadOnlyProperty, true));
                maxTrigger.Setters.Add(new Setter(TextBox.TextProperty, Properties.Resources.DeterminedText));

                style.Triggers.Add(minTrigger);
                style.Triggers.Add(maxTrigger);

                factory.SetValue(FrameworkElement.StyleProperty, style);
                template.VisualTree = factory;

                // The header stacks the channel, its name and its mix signature on three lines;
                // the samples and results tables repeat the same format.
                GridViewColumn settingsColumn = new GridViewColumn()
                {
                    Header = string.Format("{0}\n{1}\n{2}",
                                            _dc.Data.Channels[i].Channel,
                                            _dc.Data.Channels[i].ChannelName,
                                            _dc.Data.Channels[i].MixesSignature),
                    CellTemplate = template
                };

                settingsGridView.Columns.Add(settingsColumn);
            }

            // Groups the settings rows by their GroupName property through the default collection
            // view of the list's ItemsSource.
            CollectionView settingsCollection = (CollectionView)CollectionViewSource.GetDefaultView(settingsListView.ItemsSource);
            PropertyGroupDescription settingsGroupDescription = new PropertyGroupDescription("GroupName");
            settingsCollection.GroupDescriptions.Add(settingsGroupDescription);
        }

        /// <summary>
        /// Creates visual table for the samples list
        /// </summary>
        void createSamplesTable()
        {
            GridViewColumn indexColumn = new GridViewColumn()
            {
                Header = Properties.Resources.NumText,
                CellTemplate = Resources["SamplesNumTemplate"] as DataTemplate
            };
            samplesGridView.Columns.Add(indexColumn);

            // Sample-name column: one TextBox bound to the sample's Name, with navigation, paste
            // and drag handlers attached below.
            DataTemplate sampleTemplate = new DataTemplate();

            FrameworkElementFactory sampleFactory = getTextBoxFactory();
            sampleFactory.SetBinding(TextBox.TextProperty, new Binding("Name"));

            sampleFactory.AddHandler(TextBox.LoadedEvent, new RoutedEventHandler((s, o) =>
            {
                TextBox tbx = (TextBox)s;
                InputSample sample = (InputSample)tbx.DataContext;
                // Tags the name box with int.MaxValue for both mix and channel; the channel cells'
                // Left key builds this same tag to return here from channel 0.
                tbx.Tag = new VisualTag(sample.Num, int.MaxValue, int.MaxValue);

                DataObject.AddPastingHandler(tbx, delegate (object s1, DataObjectPastingEventArgs o1)
                {
                    // The built-in paste is cancelled and, unless the paste comes from
                    // drag-and-drop, replaced by the view model's paste starting at sample Num -
                    // 1, channel 0, mix 0, with true as the last argument.
                    o1.CancelCommand();
                    if (o1.IsDragDrop) return;
                    InputSample sample1 = (InputSample)((TextBox)s1).DataContext;
                    _dc.PasteTextFromClipboard(sample1.Num - 1, 0, 0, true);
                });
            }));

            sampleFactory.AddHandler(TextBox.PreviewDragOverEvent, new DragEventHandler((s, args) =>
            {
                if (!(s is TextBox)) return;

                TextBox tbx = (TextBox)s;
                object data = args.Data.GetData(DataFormats.Text);
                if (data == null) return;
                // While text is dragged over the box, the box shows that text at once, before any
                // drop.
                tbx.Text = data.ToString();
            }));

            sampleFactory.AddHandler(TextBox.PreviewKeyDownEvent, new KeyEventHandler((s, args) =>
            {
                TextBox tbx = (TextBox)s;
                InputSample sample = (InputSample)tbx.DataContext;
                // Defaults of -1 and int.MaxValue stand for "no move"; keys not handled below
                // leave the target sample at -1.
                int nextSampleNum = -1;
                int nextMixIndex = int.MaxValue;
                int nextChannelIndex = int.MaxValue;

                if ((args.Key == Key.Return) || (args.Key == Key.Down))
                    nextSampleNum = sample.Num + 1;

                if (args.Key == Key.Up)
                    nextSampleNum = sample.Num - 1;

                // Right moves only when the caret is at the end of the text. It targets the first
                // mix of the first channel in the same sample, tag (Num, 0, 0).
                if ((args.Key == Key.Right) && (tbx.CaretIndex == tbx.Text.Length))
                {
                    nextSampleNum = sample.Num;
                    nextMixIndex = 0;
                    nextChannelIndex = 0;
                }

                TextBox next = VisualHelper.GetVisualChild<TextBox>(samplesListView,
                    new VisualTag(nextSampleNum, nextMixIndex, nextChannelIndex));
                // If VisualHelper returns no box for the built tag, for example above the first
                // row, focus stays where it is.
                if (next != null)
                {
                    next.CaretIndex = 0;
                    next.Focus();
                }
            }));

            // Style for the formula for calculated sample
            Style formulaStyle = new Style(typeof(TextBox));
            // Adds one trigger per name from NceNames and PceNames, upper-cased. Because Name also
            // passes through StringToUpperConverter, a sample whose name matches any of them in
            // any letter case is drawn blue and semibold.
            foreach (string name in MethodicsLib.MethodicInfo.Instance.NceNames.Concat(MethodicsLib.MethodicInfo.Instance.PceNames).Select(o => o.ToUpper()))
            {
                DataTrigger formulaTrigger = new DataTrigger()
                {
                    Binding = new Binding("Name")
                    {
                        Converter = new StringToUpperConverter()
                    },
                    Value = name
                };
                formulaTrigger.Setters.Add(new Setter(TextBox.ForegroundProperty, new SolidColorBrush(Colors.Blue)));
                formulaTrigger.Setters.Add(new Setter(TextBox.FontWeightProperty, FontWeights.SemiBold));
                formulaStyle.Triggers.Add(formulaTrigger);
            }
            sampleFactory.SetValue(TextBox.StyleProperty, formulaStyle);

            sampleTemplate.VisualTree = sampleFactory;

            GridViewColumn sampleColumn = new GridViewColumn()
            {
                Header = Properties.Resources.SampleText,
                CellTemplate = sampleTemplate
            };
            samplesGridView.Columns.Add(sampleColumn);

            // "№" column
            if (_dc.Data.ShowMixesNum)
            {
                // Optional column of gray labels 1..MixesCount, stacked to line up with the
                // per-mix TextBoxes of the channel columns.
                DataTemplate mixNumTemplate = new DataTemplate();

                FrameworkElementFactory mixNumFactory = new FrameworkElementFactory(typeof(StackPanel));
                for (int i = 0; i < _dc.Data.MixesCount; i++)
                {
                    FrameworkElementFactory txtFactory = getTextBlockFactory();
                    txtFactory.SetValue(TextBlock.FontSizeProperty, 14d);
                    txtFactory.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Gray));
                    txtFactory.SetValue(TextBlock.TextProperty, (i + 1).ToString());
                    mixNumFactory.AppendChild(txtFactory);
                }

                mixNumTemplate.VisualTree = mixNumFactory;

                GridViewColumn mixNumColumn = new GridViewColumn()
                {
                    Header = Properties.Resources.NumMixText,
                    CellTemplate = mixNumTemplate
                };
                samplesGridView.Columns.Add(mixNumColumn);
            }

            // Signal columns
            for (int i = 0; i < _dc.Data.ChannelsCount; i++)
            {
                DataTemplate csTemplate = new DataTemplate();

                // Each channel cell is a vertical StackPanel holding one TextBox per mix, top to
                // bottom in mix order.
                FrameworkElementFactory csStackPanel = new FrameworkElementFactory(typeof(StackPanel));
                csTemplate.VisualTree = csStackPanel;

                for (int j = 0; j < _dc.Data.MixesCount; j++)
                {

                    FrameworkElementFactory csFactory = getTextBoxFactory();

                    // A small margin separates the stacked boxes only when there is more than one
                    // mix per cell.
                    if (_dc.Data.MixesCount > 1) csFactory.SetValue(TextBox.MarginProperty, new Thickness(0.5));
                    // Binds to Mixes[j].ChannelValues[i]: the mix index comes first in the path
                    // and the channel index second, with text converted through
                    // StringToDoubleConverter.
                    csFactory.SetBinding(TextBox.TextProperty, new Binding(string.Format("Mixes[{0}].ChannelValues[{1}].Value", j, i))
                    {
                        Converter = new StringToDoubleConverter()
                    });
                    csFactory.SetValue(TextBox.BackgroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(_dc.Data.Channels[i].ChannelColorCode)));
                    // Copies of j and i for the lambdas below. C# for-loop variables are shared
                    // across iterations, so without these copies every handler would see the final
                    // loop values.
                    int mixNum = j;
                    int channelNum = i;
                    csFactory.AddHandler(TextBox.LoadedEvent, new RoutedEventHandler((s, o) =>
                    {
                        TextBox tbx = (TextBox)s;
                        InputSample sample = (InputSample)tbx.DataContext;
                        // This tag identifies the cell for keyboard navigation: for example,
                        // sample 4, mix 1, channel 2 is tagged (4, 1, 2).
                        tbx.Tag = new VisualTag(sample.Num, mixNum, channelNum);

                        DataObject.AddPastingHandler(tbx, delegate (object s1, DataObjectPastingEventArgs o1)
                        {
                            o1.CancelCommand();
                            if (o1.IsDragDrop) return;

                            InputSample sample1 = (InputSample)((TextBox)s1).DataContext;
                            // Paste is redirected the same way as in the name column, but with
                            // this cell's channel and mix and false as the last argument.
                            _dc.PasteTextFromClipboard(sample1.Num - 1, channelNum, mixNum, false);
                        });
                    }));

                    csFactory.AddHandler(TextBox.PreviewKeyDownEvent, new KeyEventHandler((s, args) =>
                    {
                        TextBox tbx = (TextBox)s;
                        InputSample sample = (InputSample)tbx.DataContext;
                        VisualTag next = null;

                        // With MixesCount = 3, Down from mix 0 or 1 goes to the next mix of the
                        // same sample; from mix 2 it goes to mix 0 of sample Num + 1, same
                        // channel.
                        if ((args.Key == Key.Return) || (args.Key == Key.Down))
                        {
                            next = new VisualTag(sample.Num + 1, 0, channelNum);
                            if (mixNum + 1 < _dc.Data.MixesCount)
                                next = new VisualTag(sample.Num, mixNum + 1, channelNum);
                        }

                        // Up reverses this: from mix 0 it wraps to the last mix, MixesCount - 1,
                        // of the previous sample.
                        if (args.Key == Key.Up)
                            next = mixNum > 0 ? new VisualTag(sample.Num, mixNum - 1, channelNum) : new VisualTag(sample.Num - 1, _dc.Data.MixesCount - 1, channelNum);

                        // Left at caret 0 moves to the same mix of the previous channel; from
                        // channel 0 it builds the sample-name tag (Num, MaxValue, MaxValue).
                        if ((args.Key == Key.Left) && (tbx.CaretIndex == 0))
                        {
                            next = new VisualTag(sample.Num,
                                                channelNum == 0 ? int.MaxValue : mixNum,
                                                channelNum == 0 ? int.MaxValue : channelNum - 1);
                        }

                        // Right at the end of the text targets channel + 1; past the last channel
                        // no box is found, so focus stays where it is.
                        if ((args.Key == Key.Right) && (tbx.CaretIndex == tbx.Text.Length))
                            next = new VisualTag(sample.Num, mixNum, channelNum + 1);

                        if (next != null)
                        {
                            TextBox nextTbx = VisualHelper.GetVisualChild<TextBox>(samplesListView, next);
                            if (nextTbx != null)
                            {
                                nextTbx.CaretIndex = 0;
                                nextTbx.Focus();
                            }
                        }
                    }));

                    // On leaving the box, text that does not parse as a number in the invariant
                    // culture sets the bound value for this mix and channel to 0.0.
                    csFactory.AddHandler(TextBox.LostFocusEvent, new RoutedEventHandler((s, args) =>
                    {
                        TextBox tbx = (TextBox)args.Source;
                        double val;
                        if (!double.TryParse(tbx.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                        {
                            InputSample sample = (InputSample)tbx.DataContext;
                            sample.Mixes[mixNum].ChannelValues[channelNum].Value = 0.0;
                        }
                    }));

                    // Dragged text replaces the box text during drag-over, but only when it parses
                    // as a double under the default, current-culture overload.
                    csFactory.AddHandler(TextBox.PreviewDragOverEvent, new DragEventHandler((s, args) =>
                    {
                        TextBox tbx = s as TextBox;
                        if (tbx == null) return;

                        double value;
                        object data = args.Data.GetData(DataFormats.Text);
                        if (data == null) return;
                        string str = data.ToString();
                        if (double.TryParse(str, out value))
                        {
                            tbx.Text = str;
                        }
                    }));

                    csStackPanel.AppendChild(csFactory);
                }

                GridViewColumn csColumn = new GridViewColumn()
                {
                    Header = string.Format("{0}\n{1}\n{2}",
                                            _dc.Data.Channels[i].Channel,
                                            _dc.Data.Channels[i].ChannelName,
                                            _dc.Data.Channels[i].MixesSignature),
                    CellTemplate = csTemplate
                };
                samplesGridView.Columns.Add(csColumn);
            }
        }

        void createResultsTable()
        {
            // Results table: an index column, an optional mix-number column, the visible channel
            // columns and a status column last.
            GridViewColumn indexColumn = new GridViewColumn()
            {
                Header = Properties.Resources.NumText,
                CellTemplate = Resources["SamplesNumTemplate"] as DataTemplate
            };
            resultsGridView.Columns.Add(indexColumn);

            if (_dc.Data.ShowMixesNum)
            {
                DataTemplate mixNumTemplate = new DataTemplate();

                FrameworkElementFactory mixNumFactory = new FrameworkElementFactory(typeof(StackPanel));
                for (int i = 0; i < _dc.Data.MixesCount; i++)
                {
                    FrameworkElementFactory txtFactory = getTextBlockFactory();
                    txtFactory.SetValue(TextBlock.FontSizeProperty, 14d);
                    txtFactory.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Gray));
                    txtFactory.SetValue(TextBlock.TextProperty, (i + 1).ToString());
                    mixNumFactory.AppendChild(txtFactory);
                }

                mixNumTemplate.VisualTree = mixNumFactory;

                GridViewColumn mixNumColumn = new GridViewColumn()
                {
                    Header = Properties.Resources.NumMixText,
                    CellTemplate = mixNumTemplate
                };
                resultsGridView.Columns.Add(mixNumColumn);
            }

            for (int i = 0; i < _dc.Data.ChannelsCount; i++)
            {
                // Channels whose ShowChannelInResults is false get no column, but the index i is
                // still used below, so bindings stay aligned with the full channel list.
                if (!_dc.Data.Channels[i].ShowChannelInResults) continue;
                DataTemplate csTemplate = new DataTemplate();
                FrameworkElementFactory csStackPanel = new FrameworkElementFactory(typeof(StackPanel));
                csTemplate.VisualTree = csStackPanel;

                for (int j = 0; j < _dc.Data.MixesCount; j++)
                {
                    FrameworkElementFactory csFactory = getTextBoxFactory();
                    if (_dc.Data.MixesCount > 1) csFactory.SetValue(TextBox.MarginProperty, new Thickness(0.5));
                    // ChannelMixResults is flat and channel-major: with MixesCount = 2, channel 1,
                    // mix 0 reads index 1*2+0 = 2, and channel 1, mix 1 reads index 3.
                    csFactory.SetBinding(TextBox.TextProperty,
                        new Binding(string.Format("ChannelMixResults[{0}]", i * _dc.Data.MixesCount + j)));
                    csFactory.SetValue(TextBox.BackgroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(_dc.Data.Channels[i].ChannelColorCode)));
                    // Results are display-only, so these boxes are read-only.
                    csFactory.SetValue(TextBox.IsReadOnlyProperty, true);

                    csStackPanel.AppendChild(csFactory);
                }

                GridViewColumn csColumn = new GridViewColumn()
                {
                    Header = string.Format("{0}\n{1}\n{2}",
                                            _dc.Data.Channels[i].Channel,
                                            _dc.Data.Channels[i].ChannelName,
                                            _dc.Data.Channels[i].MixesSignature),
                    CellTemplate = csTemplate
                };
                resultsGridView.Columns.Add(csColumn);
            }

            DataTemplate infoTemplate = new DataTemplate();
            FrameworkElementFactory infoFactory = getTextBlockFactory();
            // Status column showing each row's Result text.
            infoFactory.SetBinding(TextBlock.TextProperty, new Binding("Result"));
            infoTemplate.VisualTree = infoFactory;

            // The blank lines before and after the status text give this header three lines, the
            // same as the channel headers.
            GridViewColumn infoColumn = new GridViewColumn()
            {
                Header = $"\n{Properties.Resources.StatusText}\n ",
                CellTemplate = infoTemplate
            };
            resultsGridView.Columns.Add(infoColumn);
        }

        #endregion

        #region event handlers

        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast yields null if the DataContext is not a vmMain; the builders below
            // dereference _dc.
            _dc = this.DataContext as vmMain;

            // The tables are built before the size handlers run, because those handlers return
            // early while a grid has no columns.
            createSettingsTable();
            createSamplesTable();
            createResultsTable();

            // Resize columns
            settingsListView_SizeChanged(settingsListView, null);
            samplesListView_SizeChanged(samplesListView, null);
            samplesListView_SizeChanged(resultsListView, null);

            // The scroll viewers live inside the list templates, so they are looked up on the
            // first mouse move over either list.
            samplesListView.MouseMove += initScrolls;
            resultsListView.MouseMove += initScrolls;
        }

        /// <summary>
        /// Hooks the two scroll viewers together once, then detaches itself from both lists so it
        /// runs only on the first mouse move.
        /// </summary>
        void initScrolls(object sender, MouseEventArgs e)
        {
            _samplesSw = findScrollViewer(samplesListView);
            _resultsSw = findScrollViewer(resultsListView);
            _samplesSw.ScrollChanged += samplesSw_ScrollChanged;
            _resultsSw.ScrollChanged += resultsSw_ScrollChanged;
            samplesListView.MouseMove -= initScrolls;
            resultsListView.MouseMove -= initScrolls;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns d itself if it is a ScrollViewer,
        /// otherwise the first one among its descendants, or null if none is found.
        /// </summary>
        ScrollViewer findScrollViewer(DependencyObject d)
        {
            if (d is ScrollViewer) return d as ScrollViewer;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
            {
                ScrollViewer sw = findScrollViewer(VisualTreeHelper.GetChild(d, i));
                if (sw != null) return sw;
            }
            return null;
        }

        private void settingsListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Splits the width into Count + 2.3 units. The names column gets 3 units and each
            // channel column gets 1, so 2.3 - 2 = 0.3 of a unit stays free. For example, 700 px
            // and 5 columns give about 95.9 px per unit: a names column of about 287.7 px and
            // channels of about 95.9 px.
            double width = settingsListView.ActualWidth / (settingsGridView.Columns.Count + 2.3);
            if (!settingsGridView.Columns.Any()) return;

            settingsGridView.Columns[0].Width = width * 3;
            foreach (var col in settingsGridView.Columns.Skip(1))
            {
                col.Width = width;
            }
        }

        private void samplesListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fixed widths: 37 px for the index column and DEFAULT_COLUMN_WIDTH for every other
            // column, whatever the list's size.
            if (!samplesGridView.Columns.Any()) return;

            samplesGridView.Columns[0].Width = 37;
            foreach (var col in samplesGridView.Columns.Skip(1))
            {
                col.Width = DEFAULT_COLUMN_WIDTH;
            }
        }

        private void resultsListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!resultsGridView.Columns.Any()) return;
            resultsGridView.Columns[0].Width = 37;
            foreach (var col in resultsGridView.Columns.Skip(1))
            {
                col.Width = DEFAULT_COLUMN_WIDTH;
            }
            // Same fixed widths as the samples table, except that the last, status column gets NaN
            // so that GridView sizes it to its content.
            resultsGridView.Columns.Last().Width = double.NaN;
        }

        /// <summary>
        /// Copies the results list's vertical offset to the samples list, keeping their rows
        /// aligned.
        /// </summary>
        void resultsSw_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _samplesSw.ScrollToVerticalOffset(_resultsSw.VerticalOffset);
        }

        /// <summary>
        /// Copies the samples list's vertical offset to the results list.
        /// </summary>
        void samplesSw_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _resultsSw.ScrollToVerticalOffset(_samplesSw.VerticalOffset);
        }

        private void mainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting tab index 2 navigates the browser to Instruction.mht in the current
            // working directory, but only while the browser is not yet loaded.
            if (mainTab.SelectedIndex == 2 && !browser.IsLoaded)
            {
                Uri uri = new Uri(Environment.CurrentDirectory + @"/Instruction.mht");
                browser.Navigate(uri);
            }
        }

        /// <summary>
        /// Re-applies the results column widths, including the auto-sized status column, when a
        /// binding on the results list updates its target.
        /// </summary>
        private void resultsListView_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            resultsListView_SizeChanged(sender, null);
        }

        private void calculateButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs the calculation in the view model; the results table shows the values through
            // its bindings.
            _dc.Calculate();
        }

        #endregion
    }
}

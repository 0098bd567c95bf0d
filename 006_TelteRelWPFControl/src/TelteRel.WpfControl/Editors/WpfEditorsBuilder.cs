using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using TelteRel.Core.Editors;
using TelteRel.Core.Editors.CustomItems;
using TelteRel.Core.Editors.Pages;
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Core.Editors.ViewModels;
using TelteRel.Interface.Data;
using Orientation = System.Windows.Controls.Orientation;
using PageOrientation = TelteRel.Core.Editors.Pages.Orientation;

namespace TelteRel.WpfControl.Editors
{
    internal static class WpfEditorsBuilder
    {
        private const int TransferFunctionPointCount = 11;

        private static readonly Thickness ItemMargin = new Thickness(4);

        public static StyledWindow BuildEditorWindow(ChartControl chartControl, RenderDataEditorViewModel description)
        {
            var window = new StyledWindow
            {
                Title = description.Title,
                Owner = Window.GetWindow(chartControl),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            bool isClosedByDescription = false;
            description.CloseWindow += (sender, e) =>
            {
                isClosedByDescription = true;
                window.Close();
            };
            window.Closed += (sender, e) =>
            {
                if (!isClosedByDescription)
                {
                    description.WindowClosed();
                }
            };

            var okButton = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = ItemMargin };
            okButton.Click += (sender, e) => description.Apply();
            var cancelButton = new Button { Content = "Cancel", MinWidth = 75, Margin = ItemMargin };
            cancelButton.Click += (sender, e) => description.Cancel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(Build(description.Content));
            window.Content = root;
            return window;
        }

        private static FrameworkElement Build(BuildedItem item)
        {
            switch (item)
            {
                case PropertiesPage propertiesPage:
                    return BuildPropertiesPage(propertiesPage);
                case StackPage stackPage:
                    return BuildStackPage(stackPage);
                case TabsPage tabsPage:
                    return BuildTabsPage(tabsPage);
                case GroupPage groupPage:
                    return new GroupBox { Header = groupPage.Name, Content = Build(groupPage.Content), Margin = ItemMargin };
                case TransferFunctionItem transferFunctionItem:
                    return BuildTransferFunctionEditor(transferFunctionItem.TransferFunction1DOwner);
                case PropertyItem propertyItem:
                    return BuildPropertyEditor(propertyItem);
            }
            throw new NotSupportedException(item.GetType().FullName);
        }

        private static FrameworkElement BuildPropertiesPage(PropertiesPage page)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 160 });
            foreach (var item in page.Items)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                int row = grid.RowDefinitions.Count - 1;
                var editor = Build(item);
                Grid.SetRow(editor, row);
                if (item is PropertyItem propertyItem)
                {
                    var label = new TextBlock { Text = propertyItem.Title, Margin = ItemMargin, VerticalAlignment = VerticalAlignment.Center };
                    Grid.SetRow(label, row);
                    grid.Children.Add(label);
                    Grid.SetColumn(editor, 1);
                }
                else
                {
                    Grid.SetColumnSpan(editor, 2);
                }
                grid.Children.Add(editor);
            }
            return grid;
        }

        private static FrameworkElement BuildStackPage(StackPage page)
        {
            var panel = new StackPanel
            {
                Orientation = page.Orientation == PageOrientation.Horizontal ? Orientation.Horizontal : Orientation.Vertical
            };
            foreach (var item in page.Items)
            {
                panel.Children.Add(Build(item));
            }
            return panel;
        }

        private static FrameworkElement BuildTabsPage(TabsPage page)
        {
            var tabControl = new TabControl { Margin = ItemMargin };
            foreach (var groupPage in page.Items)
            {
                tabControl.Items.Add(new TabItem { Header = groupPage.Name, Content = Build(groupPage.Content) });
            }
            return tabControl;
        }

        private static FrameworkElement BuildPropertyEditor(PropertyItem item)
        {
            var info = item.BindingInfo;
            switch (item)
            {
                case BooleanItem _:
                    var checkBox = new CheckBox { IsEnabled = !info.IsReadOnly, Margin = ItemMargin, VerticalAlignment = VerticalAlignment.Center };
                    checkBox.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(info));
                    return checkBox;
                case EnumItem _:
                    var enumBox = new ComboBox
                    {
                        ItemsSource = EnumLocalizerHelper.GetEnumLocalizedNames(info.PropertyType),
                        DisplayMemberPath = nameof(LocalizedValue.Name),
                        SelectedValuePath = nameof(LocalizedValue.Value),
                        IsEnabled = !info.IsReadOnly,
                        Margin = ItemMargin
                    };
                    enumBox.SetBinding(Selector.SelectedValueProperty, CreateBinding(info));
                    return enumBox;
                case FontItem _:
                    var fontBox = new ComboBox
                    {
                        IsEditable = true,
                        ItemsSource = Fonts.SystemFontFamilies.Select(family => family.Source).OrderBy(name => name).ToArray(),
                        IsEnabled = !info.IsReadOnly,
                        Margin = ItemMargin
                    };
                    fontBox.SetBinding(ComboBox.TextProperty, CreateBinding(info));
                    return fontBox;
                case CustomConverterItem customItem:
                    return CreateTextBox(info, new SimpleValuesConverter(customItem.ConvertToString, customItem.ConvertFromString));
                case ColorItem _:
                    return CreateTextBox(info, new SimpleValuesConverter(
                        value => ((Color4)value).ToWpfColor().ToString(CultureInfo.InvariantCulture),
                        text => ((Color)ColorConverter.ConvertFromString(text)).ToColor4()));
                case IntNumericItem intItem:
                    return CreateTextBox(info, CreateNumericConverter(info, intItem.Min, intItem.Max, "G"));
                case FloatNumericItem floatItem:
                    return CreateTextBox(info, CreateNumericConverter(info, floatItem.Min, floatItem.Max, "F" + floatItem.NumberOfDigits));
                case RangeNumericItem rangeItem:
                    return CreateTextBox(info, CreateNumericConverter(info, rangeItem.Min, rangeItem.Max, "G"));
                case NullableRangeNumericItem nullableItem:
                    return CreateTextBox(info, CreateNumericConverter(info, nullableItem.Min, nullableItem.Max, "G"));
            }
            return CreateTextBox(info, null);
        }

        private static FrameworkElement BuildTransferFunctionEditor(ITransferFunction1DOwner owner)
        {
            var positions = new float[TransferFunctionPointCount];
            var values = new float[TransferFunctionPointCount];
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = ItemMargin };
            for (int i = 0; i < TransferFunctionPointCount; i++)
            {
                int index = i;
                positions[i] = i / (float)(TransferFunctionPointCount - 1);
                values[i] = owner.TransferFunction1D.SampleLinear(positions[i]);
                var slider = new Slider { Orientation = Orientation.Vertical, Minimum = 0, Maximum = 1, Height = 120, Value = values[i], Margin = new Thickness(2) };
                slider.ValueChanged += (sender, e) =>
                {
                    values[index] = (float)e.NewValue;
                    owner.TransferFunction1D = new TransferFunction1D((float[])positions.Clone(), (float[])values.Clone());
                };
                panel.Children.Add(slider);
            }
            return panel;
        }

        private static SimpleValuesConverter CreateNumericConverter(BindingInfo info, double min, double max, string format)
        {
            var type = Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType;
            bool isNullable = type != info.PropertyType;
            return new SimpleValuesConverter(
                value => value == null ? string.Empty : ((IFormattable)value).ToString(format, CultureInfo.CurrentCulture),
                text =>
                {
                    if (isNullable && string.IsNullOrWhiteSpace(text))
                    {
                        return null;
                    }
                    double number = double.Parse(text, CultureInfo.CurrentCulture);
                    if (number < min || number > max)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", min, max));
                    }
                    return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                });
        }

        private static TextBox CreateTextBox(BindingInfo info, SimpleValuesConverter converter)
        {
            var textBox = new TextBox { IsReadOnly = info.IsReadOnly, Margin = ItemMargin };
            var binding = CreateBinding(info);
            if (converter != null)
            {
                binding.Converter = converter;
                binding.ValidationRules.Add(converter);
            }
            textBox.SetBinding(TextBox.TextProperty, binding);
            return textBox;
        }

        private static Binding CreateBinding(BindingInfo info)
        {
            return new Binding(info.PropertyPath)
            {
                Source = info.Source,
                Mode = info.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
            };
        }
    }
}

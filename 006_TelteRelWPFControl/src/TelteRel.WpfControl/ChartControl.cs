using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EditorDialogs;
using ImageProviders;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Core.Interaction;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.WpfRendering;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.UtilityTypes;
using TelteRel.WpfControl.Legend;

namespace TelteRel.WpfControl
{
    [TemplatePart(Name = ImagePartName, Type = typeof(Image))]
    [TemplatePart(Name = LegendPartName, Type = typeof(LegendControl))]
    public class ChartControl : Control, IImageSourceInitializer, IColorMapOwner, ICollectionChangedListener<RenderData>, IDisposable
    {
        private const string ImagePartName = "PART_Image";
        private const string LegendPartName = "PART_Legend";

        private static readonly Cursor[] CursorMap =
        {
            Cursors.Arrow, Cursors.No, Cursors.AppStarting, Cursors.Cross, Cursors.Help, Cursors.IBeam, Cursors.SizeAll,
            Cursors.SizeNESW, Cursors.SizeNS, Cursors.SizeNWSE, Cursors.SizeWE, Cursors.UpArrow, Cursors.Wait, Cursors.Hand,
            Cursors.ScrollNS, Cursors.ScrollWE, Cursors.ScrollAll, Cursors.ScrollN, Cursors.ScrollS, Cursors.ScrollW,
            Cursors.ScrollE, Cursors.ScrollNW, Cursors.ScrollNE, Cursors.ScrollSW, Cursors.ScrollSE
        };

        public static readonly DependencyProperty DataSourceProperty;
        public static readonly DependencyProperty LegendPositionProperty;

        private readonly DataPresentationCore dataPresentationCore;
        private readonly WpfRenderingContext renderingContext;
        private readonly ActionController actionController;
        private readonly PickingContext pickingContext;
        private Image image;
        private LegendControl legend;
        private IImageProvider imageProvider;
        private bool isRedrawRequired;
        private bool isAttached;

        public event PropertyChangedEventHandler PropertyChanged;

        static ChartControl()
        {
            DataSourceProperty = DependencyProperty.Register(nameof(DataSource), typeof(object), typeof(ChartControl), new PropertyMetadata(null, OnDataSourceChanged));
            LegendPositionProperty = DependencyProperty.Register(nameof(LegendPosition), typeof(LegendPositions), typeof(ChartControl), new PropertyMetadata(LegendPositions.RightTop, OnLegendPositionChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChartControl), new FrameworkPropertyMetadata(typeof(ChartControl)));
            FocusableProperty.OverrideMetadata(typeof(ChartControl), new FrameworkPropertyMetadata(true));
        }

        public ChartControl()
        {
            LegendItems = new ObservableCollection<WpfLegendItem>();
            dataPresentationCore = new DataPresentationCore(ChartCoreManager.CreateCore());
            DrawingContextFactory.GetWpfDrawingContext(RequestRedraw, this, dataPresentationCore, out renderingContext, out actionController, out pickingContext);
            dataPresentationCore.DataSourceTracker.AddListener(this);
            dataPresentationCore.ColorMapContainer.PropertyChanged += OnColorMapContainerChanged;
            Loaded += (sender, e) => Attach();
            Unloaded += (sender, e) => Detach();
            SizeChanged += (sender, e) => RequestRedraw();
        }

        public object DataSource
        {
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public LegendPositions LegendPosition
        {
            get { return (LegendPositions)GetValue(LegendPositionProperty); }
            set { SetValue(LegendPositionProperty, value); }
        }

        public ObservableCollection<WpfLegendItem> LegendItems { get; }

        public ContextView View => renderingContext.View;

        public AxesSettings AxesSettings => dataPresentationCore.AxesSettings;

        public ColorMapContainer ColorMapContainer => dataPresentationCore.ColorMapContainer;

        public IActionController ActionController => actionController;

        public Snapshoter CreateSnapshoter()
        {
            return new Snapshoter(dataPresentationCore);
        }

        public void Dispose()
        {
            Detach();
            dataPresentationCore.DataSourceTracker.RemoveListener(this);
            dataPresentationCore.ColorMapContainer.PropertyChanged -= OnColorMapContainerChanged;
            ClearLegendItems();
            pickingContext.Dispose();
            renderingContext.Dispose();
            dataPresentationCore.Dispose();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            image = GetTemplateChild(ImagePartName) as Image;
            legend = GetTemplateChild(LegendPartName) as LegendControl;
            UpdateImageSource();
            UpdateLegendPosition();
        }

        ID3D9ImageSource IImageSourceInitializer.SetupHardwareSource()
        {
            var provider = new D3DImageProvider(OnFrontBufferAvailable);
            imageProvider = provider;
            UpdateImageSource();
            return provider;
        }

        ISoftwareImageSource IImageSourceInitializer.SetupSoftwareSource()
        {
            var provider = new SoftwareImageProvider(UpdateImageSource);
            imageProvider = provider;
            UpdateImageSource();
            return provider;
        }

        void ICollectionChangedListener<RenderData>.ItemsAdded(IReadOnlyList<RenderData> newItems)
        {
            AddLegendItems(newItems);
        }

        void ICollectionChangedListener<RenderData>.BeforeItemsRemove(IReadOnlyList<RenderData> itemsForRemoving)
        {
            RemoveLegendItems(itemsForRemoving);
        }

        void ICollectionChangedListener<RenderData>.ItemsClearedAndAdded(IReadOnlyList<RenderData> oldItems, IReadOnlyList<RenderData> newItems, bool wasSourceChanged)
        {
            ClearLegendItems();
            AddLegendItems(newItems);
        }

        void ICollectionChangedListener<RenderData>.ItemsInCollectionReplaced(IReadOnlyList<RenderData> oldItems, IReadOnlyList<RenderData> newItems)
        {
            RemoveLegendItems(oldItems);
            AddLegendItems(newItems);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (IsFromLegend(e))
            {
                return;
            }
            Focus();
            CaptureMouse();
            var arg = CreateEventArg();
            actionController.MouseDown(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (IsFromLegend(e))
            {
                return;
            }
            var arg = CreateEventArg();
            actionController.MouseUp(ref arg);
            ApplyCursor(arg);
            if (Mouse.LeftButton == MouseButtonState.Released && Mouse.RightButton == MouseButtonState.Released && Mouse.MiddleButton == MouseButtonState.Released)
            {
                ReleaseMouseCapture();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsFromLegend(e))
            {
                return;
            }
            var arg = CreateEventArg();
            actionController.MouseMove(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            var arg = CreateEventArg();
            actionController.MouseEnter(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            var arg = CreateEventArg();
            actionController.MouseLeave(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var legendItemControl = FindAncestor<LegendItemControl>((e.OriginalSource ?? e.Source) as DependencyObject);
            if (legendItemControl != null)
            {
                if (legendItemControl.LegendItem != null)
                {
                    e.Handled = EditorDialogLauncher.ShowEditorDialog(this, legendItemControl.LegendItem.RenderData);
                }
                return;
            }
            if (IsFromLegend(e))
            {
                return;
            }
            var arg = CreateEventArg();
            actionController.MouseDoubleClick(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (IsFromLegend(e))
            {
                return;
            }
            var arg = CreateEventArg();
            arg.WheelDelta = e.Delta;
            actionController.MouseWheel(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var arg = CreateEventArg();
            actionController.KeyDown(ref arg);
            ApplyCursor(arg);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            var arg = CreateEventArg();
            actionController.KeyUp(ref arg);
            ApplyCursor(arg);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChartControl)d).dataPresentationCore.DataSourceTracker.DataSource = e.NewValue;
        }

        private static void OnLegendPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChartControl)d).UpdateLegendPosition();
        }

        private void RequestRedraw()
        {
            isRedrawRequired = true;
        }

        private void Attach()
        {
            if (isAttached)
            {
                return;
            }
            renderingContext.UpdateBackend();
            CompositionTarget.Rendering += OnCompositionTargetRendering;
            isAttached = true;
            RequestRedraw();
        }

        private void Detach()
        {
            if (!isAttached)
            {
                return;
            }
            CompositionTarget.Rendering -= OnCompositionTargetRendering;
            renderingContext.ReleaseBackend();
            isAttached = false;
        }

        private void OnFrontBufferAvailable()
        {
            if (isAttached)
            {
                Detach();
                Attach();
            }
        }

        private void OnCompositionTargetRendering(object sender, EventArgs e)
        {
            if (!isRedrawRequired)
            {
                return;
            }
            isRedrawRequired = false;
            var dpi = VisualTreeHelper.GetDpi(this);
            int width = (int)Math.Round(ActualWidth * dpi.DpiScaleX);
            int height = (int)Math.Round(ActualHeight * dpi.DpiScaleY);
            if (width <= 0 || height <= 0)
            {
                return;
            }
            renderingContext.ObjectScaling = (float)dpi.DpiScaleX;
            if (renderingContext.RenderingOptions.TryReinit(new RenderTargetDescription(width, height, Multisampling.Middle4X, 1f)))
            {
                renderingContext.View.CurrentViewManager.UpdateViewRatio();
            }
            PictureDrawer.Draw(renderingContext, renderingContext.View);
            PictureDrawer.RedrawPickmapIfRequired(pickingContext, renderingContext.View, renderingContext);
        }

        private void UpdateImageSource()
        {
            if (image != null)
            {
                image.Source = imageProvider?.ImageSource;
            }
        }

        private void UpdateLegendPosition()
        {
            if (legend == null)
            {
                return;
            }
            int position = (int)LegendPosition;
            legend.HorizontalAlignment = position / 4 == 0 ? HorizontalAlignment.Left : position / 4 == 1 ? HorizontalAlignment.Center : HorizontalAlignment.Right;
            legend.VerticalAlignment = position % 4 == 0 ? VerticalAlignment.Top : position % 4 == 1 ? VerticalAlignment.Center : VerticalAlignment.Bottom;
        }

        private void OnColorMapContainerChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ColorMapContainer)));
        }

        private void AddLegendItems(IReadOnlyList<RenderData> items)
        {
            foreach (var renderData in items)
            {
                LegendItems.Add(new WpfLegendItem(renderData, PreviewTrackerResolver.GetPreviewTracker(renderData, this)));
            }
        }

        private void RemoveLegendItems(IReadOnlyList<RenderData> items)
        {
            foreach (var legendItem in LegendItems.Where(legendItem => items.Contains(legendItem.RenderData)).ToArray())
            {
                LegendItems.Remove(legendItem);
                legendItem.Dispose();
            }
        }

        private void ClearLegendItems()
        {
            foreach (var legendItem in LegendItems)
            {
                legendItem.Dispose();
            }
            LegendItems.Clear();
        }

        private InteractorEventArg CreateEventArg()
        {
            var position = Mouse.GetPosition(this);
            var dpi = VisualTreeHelper.GetDpi(this);
            float x = (float)(position.X * dpi.DpiScaleX);
            float y = (float)(position.Y * dpi.DpiScaleY);
            var area = renderingContext.ResultInfo.GetResultDataArea();
            var relativeLocation = new Vector2F(2f * (x - area.Left) / area.Width - 1f, 1f - 2f * (y - area.Top) / area.Height);
            bool isCursorOnChart = position.X >= 0 && position.Y >= 0 && position.X < ActualWidth && position.Y < ActualHeight;
            return new InteractorEventArg(relativeLocation, new Vector2Int((int)x, (int)y), GetMouseMask(), GetKeyboardMask(), isCursorOnChart);
        }

        private static MouseMask GetMouseMask()
        {
            var mask = MouseMask.None;
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                mask |= MouseMask.Left;
            }
            if (Mouse.RightButton == MouseButtonState.Pressed)
            {
                mask |= MouseMask.Right;
            }
            if (Mouse.MiddleButton == MouseButtonState.Pressed)
            {
                mask |= MouseMask.Middle;
            }
            return mask;
        }

        private static KeyboardMask GetKeyboardMask()
        {
            var mask = KeyboardMask.None;
            var modifiers = Keyboard.Modifiers;
            if ((modifiers & ModifierKeys.Control) != 0)
            {
                mask |= KeyboardMask.Ctrl;
            }
            if ((modifiers & ModifierKeys.Shift) != 0)
            {
                mask |= KeyboardMask.Shift;
            }
            if ((modifiers & ModifierKeys.Alt) != 0)
            {
                mask |= KeyboardMask.Alt;
            }
            return mask;
        }

        private void ApplyCursor(InteractorEventArg arg)
        {
            Cursor = CursorMap[(int)arg.CursorType];
        }

        private bool IsFromLegend(RoutedEventArgs e)
        {
            return FindAncestor<LegendControl>(e.OriginalSource as DependencyObject) != null;
        }

        private T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && element != this)
            {
                if (element is T result)
                {
                    return result;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }
    }
}

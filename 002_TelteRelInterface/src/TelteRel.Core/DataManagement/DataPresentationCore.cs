using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.UtilityTypes;
using AxesRendering;
using BoundsManagerHost;
using PresenterManagement;
using ScaleBarRendering;

namespace TelteRel.Core.DataManagement
{
	public class DataPresentationCore : IDataScalingOwner, IColorMapExtractor, IPresentationTracker, IDisposable
	{
		internal readonly ChartCore _directX;

		internal readonly List<RenderingContext> RenderingContextManager;

		internal readonly BoundsManager BoundsOwner;

		internal readonly PresenterCollectionListener DataPresentationContent;

		internal readonly DataRegistration DataRegistration;

		internal readonly AxesRenderer DataPrimitives;

		internal readonly SelectionRectangleRenderer SelectionPrimitives;

		internal readonly ScaleBarRenderer ScaleBarRenderer;

		public readonly AxesSettings AxesSettings;

		public readonly Light Light;

		public readonly DataSourceTracker<RenderData> DataSourceTracker;

		private Scales dataScales;

		private ColorMap engagedColorMap;

		private ColorMapSurrogate colorMapSurrogate;

		private AxesRendering2.AxesRenderer axesRenderer3D;

		private Image2DReader engagedEnvironmentImage;

		private Image2DReaderSurrogate environmentTexture;

		public DataPresentationCore(ChartCore chartCore)
		{
			_directX = chartCore;
			RenderingContextManager = new List<RenderingContext>();
			AxesSettings = new AxesSettings();
			AxesSettings.PropertyChanged += (sender, e) => PresentationChanged();
			Light = new Light();
			Light.Changed += (sender, e) => PresentationChanged();
			DataPrimitives = new AxesRenderer(chartCore, AxesSettings);
			SelectionPrimitives = new SelectionRectangleRenderer(chartCore.PrimitiveRenderer);
			ScaleBarRenderer = new ScaleBarRenderer(chartCore, AxesSettings.ScaleBar);
			ColorMapContainer = new ColorMapContainer { ColorMap = ColorMap.GetDefaultBright() };
			BoundsOwner = new BoundsManager(chartCore.ShaderAdaptersManager.ComputeShaderAdapter);
			DataSourceTracker = new DataSourceTracker<RenderData>();
			DataRegistration = new DataRegistration();
			DataPresentationContent = new PresenterCollectionListener(
				this,
				chartCore,
				DataRegistration,
				this,
				BoundsOwner,
				new PresenterSyncTarget(RenderingContextManager.Select(renderingContext => renderingContext.View), AxesSettings));
			DataSourceTracker.AddListener(DataPresentationContent);
		}

		internal ChartCore GraphicsResources => _directX;

		public ColorMapContainer ColorMapContainer { get; }

		public ColorMapSurrogate ColorMapSurrogate
		{
			get
			{
				var colorMap = ColorMapContainer.ColorMap;
				if (colorMap != engagedColorMap)
				{
					ReleaseColorMapSurrogate();
					if (colorMap != null)
					{
						colorMapSurrogate = _directX.SurrogateManager.EngageSurrogate<ColorMapSurrogate>(colorMap);
						engagedColorMap = colorMap;
					}
				}
				return colorMapSurrogate;
			}
		}

		public Image2DReader EnvironmentImage { get; set; }

		internal Image2DReaderSurrogate EnvironmentTexture
		{
			get
			{
				var image = EnvironmentImage;
				if (image != engagedEnvironmentImage)
				{
					ReleaseEnvironmentTexture();
					if (image != null)
					{
						environmentTexture = _directX.SurrogateManager.EngageSurrogate<Image2DReaderSurrogate>(image);
						engagedEnvironmentImage = image;
					}
				}
				return environmentTexture;
			}
		}

		public ref Scales DataScales3
		{
			get
			{
				dataScales = AxesSettings.Scales;
				return ref dataScales;
			}
		}

		internal Vector4<DataScale> DataScales
		{
			get
			{
				var scales = AxesSettings.Scales;
				return new Vector4<DataScale>(scales.X, scales.Y, scales.Z, DataScale.Linear);
			}
		}

		public void PresentationChanged()
		{
			foreach (var renderingContext in RenderingContextManager)
			{
				renderingContext.PresentationTracker.TryRaiseChanged();
			}
		}

		internal AxesRendering2.AxesRenderer OtherPrimitives()
		{
			return axesRenderer3D ?? (axesRenderer3D = new AxesRendering2.AxesRenderer(_directX, AxesSettings));
		}

		private void ReleaseEnvironmentTexture()
		{
			if (engagedEnvironmentImage != null)
			{
				_directX.SurrogateManager.ReleaseSurrogate(engagedEnvironmentImage);
				engagedEnvironmentImage = null;
				environmentTexture = null;
			}
		}

		private void ReleaseColorMapSurrogate()
		{
			if (engagedColorMap != null)
			{
				_directX.SurrogateManager.ReleaseSurrogate(engagedColorMap);
				engagedColorMap = null;
				colorMapSurrogate = null;
			}
		}

		public void Dispose()
		{
			DataSourceTracker.RemoveListener(DataPresentationContent);
			DataSourceTracker.Dispose();
			DataPresentationContent.Dispose();
			ReleaseColorMapSurrogate();
			ReleaseEnvironmentTexture();
			DataPrimitives.Dispose();
			axesRenderer3D?.Dispose();
			ChartCoreManager.ReleaseCore(_directX);
		}
	}
}

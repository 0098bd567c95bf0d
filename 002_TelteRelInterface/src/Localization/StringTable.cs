using System.Collections.Generic;

namespace Localization
{
	internal static class StringTable
	{
		private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
		{
			{ 122, "Color" },
			{ 136, "Thickness" },
			{ 158, "MarkerStyle" },
			{ 184, "MarkerSize" },
			{ 208, "PatternStyle" },
			{ 236, "MarkerColor" },
			{ 262, "RoiColor" },
			{ 282, "RoiType" },
			{ 764, "POSITION" },
			{ 784, "COLOR" },
			{ 900, "FullScreenPs" },
			{ 930, "FullScreenVs" },
			{ 962, "LabelPickingVs" },
			{ 994, "LabelPickingPs" },
			{ 1026, "LabelPickingGs" },
			{ 1058, "LabelTexturesVs" },
			{ 1092, "LabelTexturesPs" },
			{ 1126, "LabelTexturesPsOit" },
			{ 1166, "LabelTexturesGs" },
			{ 1200, "ScratchUavInitCs" },
			{ 1236, "ClearNormalsShader" },
			{ 1276, "IndexedNormalsComputeShader" },
			{ 1334, "NonIndexedNormalsComputeShader" },
			{ 5040, "Transform" },
			{ 5062, "IsVisible" },
			{ 5100, "Reader" },
			{ 5116, "License is not valid." },
			{ 5162, "PixelSize" },
			{ 5184, "MaxScaling" },
			{ 5208, "IsHitTestVisible" },
			{ 5242, "ContoursSource" },
			{ 5274, "DataSource" },
			{ 5298, "PickingAdditionalThickness" },
			{ 5354, "Contours" },
			{ 5374, "Level" },
			{ 5578, "Colors" },
			{ 5594, "Transforms" },
			{ 6196, "Text" },
			{ 6274, "Background" },
			{ 6324, "Border thickness" },
			{ 6592, "The B8G8R8A8 format is not supported." },
			{ 6670, "Microsoft Basic Render Driver" },
			{ 6732, "Description: " },
			{ 6762, "." },
			{ 6768, "DedicatedVideoMemory: {0} MB" },
			{ 6828, "DedicatedSystemMemory: {0} MB" },
			{ 6890, "SharedSystemMemory: {0} MB" },
			{ 8062, "Arial" },
			{ 8164, "Presentation type" },
			{ 8202, "Type" },
			{ 8214, "Primary thickness" },
			{ 8252, "Secondary thickness" },
			{ 8294, "Alpha coefficient" },
			{ 8332, "Font color" },
			{ 8356, "Border color" },
			{ 8384, "Marker color" },
			{ 8412, "Marker radius" },
			{ 8442, "Is vertical" },
			{ 8468, "Pattern style" },
			{ 8498, "Marker size" },
			{ 8524, "Marker style" },
			{ 8552, "First color" },
			{ 8578, "Second color" },
			{ 8606, "Interpolation type" },
			{ 8646, "Pixel size" },
			{ 8670, "ROI type" },
			{ 8690, "ROI color" },
			{ 8712, "Controller visible" },
			{ 8752, "Widget pixel size" }
		};

		public static string GetString(int id)
		{
			return Strings[id];
		}
	}
}

namespace ShaderContainers
{
	internal enum ShadersCsoFilename
	{
		Quad3DVertexTextureShader,
		Quad3DVertexBumpMappingShader,
		PatternVertexShader,
		NoPatternVertexShader,
		PatternGeometryShader,
		NoPatternGeometryShader,
		MarkerGeometryShader,
		PatternPixelShader,
		PatternOitPixelShader,
		NoPatternPixelShader,
		NoPatternOitPixelShader,
		MarkerPixelShader,
		MarkerOitPixelShader
	}
}

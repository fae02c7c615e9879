namespace ElnoRa
{
	/// <summary>
	/// MyHatchStyle:填充样式
	/// </summary>
	public enum MyHatchStyle
	{
		/// <summary>
		/// Numbered in sequence from None = 0, so inserting a member renumbers all later ones. The
		/// values do not match HatchStyle, where Horizontal is 0.
		/// </summary>
		None = 0 ,
		Horizontal, //Indicates horizontal hatching.
		Vertical, //Indicates vertical hatching.
		ForwardDiagonal, //Indicates forward diagonal hatching.
		BackwardDiagonal, //Indicates backward diagonal hatching.
		Cross, //Indicates cross hatching.
		DiagonalCross, //Indicates diagonal cross hatching.
		LightDownwardDiagonal, //Indicates a hatch that is 25 percent black and slants slightly in the downward direction.
		LightUpwardDiagonal, //Indicates a hatch that is 25 percent black and slants slightly in the upward direction.
		DarkDownwardDiagonal, //Indicates a hatch that is 75 percent black and slants slightly in the downward direction.
		DarkUpwardDiagonal, //Indicates a hatch that is 75 percent black and slants slightly in the upward direction.
		WideDownwardDiagonal, //Indicates a hatch that is 25 percent black and slants steeply in the downward direction.
		WideUpwardDiagonal, //Indicates a hatch that is 25 percent black and slants steeply in the upward direction.
		LightVertical, //Indicates a hatch like LightDownwardDiagonal rotated 90 degrees.
		LightHorizontal, //Indicates a hatch like LightUpwardDiagonal rotated 180 degrees.
		NarrowVertical, //Indicates narrow vertical hatching.
		NarrowHorizontal, //Indicates narrow horizontal hatching.
		DarkVertical, //Indicates vertical hatching that is thicker than NarrowVertical.
		DarkHorizontal, //Indicates horizontal hatching that is thicker than NarrowHorizontal
		DashedDownwardDiagonal, //Indicates a hatch that appears as dashed lines slanting slightly in the downward direction.
		DashedUpwardDiagonal, //Indicates a hatch that appears as dashed lines slanting slightly in the upward direction.
		DashedHorizontal, //Indicates horizontal hatching that appears as dashed lines.
		DashedVertical, //Indicates vertical hatching that appears as dashed lines.
		SmallConfetti, //Indicates a hatch that appears to be a confetti pattern with less width and height.
		LargeConfetti, //Indicates a hatch that appears to be a confetti pattern with more width and height.
		ZigZag, //Indicates a hatch that appears as a series of zigzags.
		Wave, //Indicates wavy hatching.
		DiagonalBrick, //Indicates hatching that appears as brick laid in a diagonal pattern.
		HorizontalBrick, //Indicates hatching that appears as brick laid in vertical rows.
		DottedGrid, //Indicates a hatch that appears as dots placed in a grid.
		DottedDiamond, //Indicates hatching that appears as dots placed in a diamond grid.
		Trellis, //Indicates a trellis hatch.
		SmallGrid, //Indicates evenly spaced cross hatching that is denser than Horizontal.
	}
    
	/// <summary>
	/// 显示位置
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// Shares its name with System.Windows.Forms.Orientation. Code outside this namespace that
		/// imports both must qualify it.
		/// </summary>
		Horizontal,
		Vertical
	}

	/// <summary>
	/// 度量单位
	/// </summary>
	public enum RulerUnits : uint
	{
		/// <summary>
		/// Backed by uint, with MM = 0 as the default value.
		/// </summary>
		MM,
		CM,
		INCH
	}

	/// <summary>
	/// 着色模式
	/// </summary>
	public enum ColorMode
	{
		/// <summary>
		/// Selects which colour a setting applies to: text, fill or line.
		/// </summary>
		Text,
		Fill,
		Line		
	}
}

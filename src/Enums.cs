/*
 * Flag and value enums that MyPanel reads to choose rounded corners, bordered sides and gradient
 * direction.
 */
using System;

namespace MyControls
{
	[Flags]
	public enum CornerCurveMode
	{
		None = 0,
		TopLeft = 1,
		TopRight = 2,
		BottomLeft = 4,
		BottomRight = 8,
		All = TopLeft | TopRight | BottomLeft | BottomRight
	}

	[Flags]
	public enum BorderMode
	{
		Top = 1,
		Left = 2,
		Right = 4,
		Bottom = 8,
		TopLeft = Top | Left,
		TopRight = Top | Right,
		BottomLeft = Bottom | Left,
		BottomRight = Bottom | Right,
		All = Top | Left | Right | Bottom
	}

	public enum LinearGradientMode
	{
		Horizontal = System.Drawing.Drawing2D.LinearGradientMode.Horizontal,
		Vertical = System.Drawing.Drawing2D.LinearGradientMode.Vertical,
		ForwardDiagonal = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal,
		BackwardDiagonal = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal,
		/// <summary>
		/// None has no drawing counterpart, so MyPanel checks for it first and fills with one
		/// colour instead of casting.
		/// </summary>
		None = -1
	}
}

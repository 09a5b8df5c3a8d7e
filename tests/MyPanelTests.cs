/*
 * xUnit tests that render MyPanel with DrawToBitmap and check sampled pixels, or the bounding box
 * of dark pixels, for gradients, borders, rounded corners and text placement. They also drive the
 * message log and the wheel handling directly. Colour checks allow a difference of up to 23 per
 * channel, since antialiasing and gradient interpolation shift the values near sampled points.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyControls;
using Xunit;

namespace MyControls.Tests
{
	public class MyPanelTests
	{
		#region "Helpers"
		/// <summary>
		/// Renders the panel at its current size through the normal paint path, without it being on
		/// screen.
		/// </summary>
		private static Bitmap Paint(MyPanel panel)
		{
			Bitmap bitmap = new Bitmap(panel.Width, panel.Height);
			panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
			return bitmap;
		}

		/// <summary>
		/// Passes when every ARGB channel differs by less than 24.
		/// </summary>
		private static void AssertNear(Color expected, Color actual)
		{
			Assert.True(Math.Abs(expected.A - actual.A) < 24 && Math.Abs(expected.R - actual.R) < 24 && Math.Abs(expected.G - actual.G) < 24 && Math.Abs(expected.B - actual.B) < 24, "expected " + expected + ", painted " + actual);
		}

		//The bounding box of the dark (text) pixels
		private static Rectangle Ink(Bitmap bitmap)
		{
			// The box starts inverted so that the min and max updates grow it. With no dark pixel,
			// the result has negative width and height.
			int left = bitmap.Width, top = bitmap.Height, right = -1, bottom = -1;
			for (int y = 0; y < bitmap.Height; y++)
			{
				for (int x = 0; x < bitmap.Width; x++)
				{
					// Dark means a red value below 128, so the tests use a white background with
					// black text or border.
					if (bitmap.GetPixel(x, y).R < 128)
					{
						left = Math.Min(left, x);
						top = Math.Min(top, y);
						right = Math.Max(right, x);
						bottom = Math.Max(bottom, y);
					}
				}
			}
			return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		/// <summary>
		/// Sends a message carrying the delta in the high word of wParam straight to WndProc.
		/// </summary>
		private class WheelPanel : MyPanel
		{
			public void Wheel(int delta)
			{
				Message m = Message.Create(Handle, 0x020A, (IntPtr)(delta << 16), IntPtr.Zero);
				WndProc(ref m);
			}
		}
		#endregion

		#region "Background"
		/// <summary>
		/// Each row names one pixel near where the gradient starts and one near where it ends for
		/// that direction; with None, both must be BackColor.
		/// </summary>
		[Theory]
		[InlineData(MyControls.LinearGradientMode.Horizontal, 1, 20, 98, 20)]
		[InlineData(MyControls.LinearGradientMode.Vertical, 50, 1, 50, 38)]
		[InlineData(MyControls.LinearGradientMode.ForwardDiagonal, 1, 1, 98, 38)]
		[InlineData(MyControls.LinearGradientMode.BackwardDiagonal, 98, 1, 1, 38)]
		[InlineData(MyControls.LinearGradientMode.None, 1, 1, 98, 38)]
		public void GradientRunsFromBackColorToBackColor2AlongGradientMode(MyControls.LinearGradientMode mode, int x1, int y1, int x2, int y2)
		{
			MyPanel panel = new MyPanel { Size = new Size(100, 40), BackColor = Color.Red, BackColor2 = Color.Blue, GradientMode = mode };

			Bitmap bitmap = Paint(panel);

			AssertNear(Color.Red, bitmap.GetPixel(x1, y1));
			AssertNear(mode == MyControls.LinearGradientMode.None ? Color.Red : Color.Blue, bitmap.GetPixel(x2, y2));
		}

		/// <summary>
		/// With position 0.25 and factor 1, the blend is fully BackColor2 from x 25 on, so x 30 is
		/// blue.
		/// </summary>
		[Fact]
		public void BlendPositionAndFactorMoveTheBlend()
		{
			MyPanel panel = new MyPanel { Size = new Size(100, 40), BackColor = Color.Red, BackColor2 = Color.Blue, GradientMode = MyControls.LinearGradientMode.Horizontal };
			panel.BlendPosition = 0.25f;
			panel.BlendFactor = 1;

			AssertNear(Color.Blue, Paint(panel).GetPixel(30, 20));
		}

		[Fact]
		public void DisabledPanelFadesItsColours()
		{
			// Expects the red fill at alpha 89, the fade applied to opaque colours when the panel
			// is disabled.
			MyPanel panel = new MyPanel { Size = new Size(100, 40), BackColor = Color.Red, Enabled = false };

			AssertNear(Color.FromArgb(256 * 35 / 100, Color.Red), Paint(panel).GetPixel(50, 20));
		}
		#endregion

		#region "Border"
		/// <summary>
		/// Samples the middle of each edge and checks that it is dark exactly when its letter
		/// appears in sides.
		/// </summary>
		[Theory]
		[InlineData(BorderMode.All, "LTRB")]
		[InlineData(BorderMode.Left, "L")]
		[InlineData(BorderMode.TopRight, "TR")]
		[InlineData(BorderMode.BottomLeft, "LB")]
		public void SingleBorderIsDrawnOnTheSidesOfBorderMode(BorderMode mode, string sides)
		{
			MyPanel panel = new MyPanel { Size = new Size(40, 30), BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle, BorderColor = Color.Black, BorderMode = mode };

			Bitmap bitmap = Paint(panel);

			Assert.Equal(sides.Contains("L"), bitmap.GetPixel(0, 15).R < 128);
			Assert.Equal(sides.Contains("T"), bitmap.GetPixel(20, 0).R < 128);
			Assert.Equal(sides.Contains("R"), bitmap.GetPixel(39, 15).R < 128);
			Assert.Equal(sides.Contains("B"), bitmap.GetPixel(20, 29).R < 128);
		}

		[Fact]
		public void BorderWidthWidensTheBorderInwards()
		{
			// At width 1 the border is a single pixel. Width 4 gives an inset of 2 and a pen
			// covering x 0 to 4, so x 3 turns dark.
			MyPanel panel = new MyPanel { Size = new Size(40, 30), BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle, BorderColor = Color.Black };
			Assert.True(Paint(panel).GetPixel(3, 15).R > 128);

			panel.BorderWidth = 4;

			Assert.True(Paint(panel).GetPixel(3, 15).R < 128);
		}

		[Fact]
		public void Fixed3DBorderIsDarkTopLeftAndLightBottomRight()
		{
			// The sampled pixels lie on the outer left, inner top, inner right and outer bottom
			// lines of DrawBorder3D.
			MyPanel panel = new MyPanel { Size = new Size(40, 30), BackColor = Color.Red, BorderStyle = BorderStyle.Fixed3D };

			Bitmap bitmap = Paint(panel);

			Assert.Equal(SystemColors.ControlDark.ToArgb(), bitmap.GetPixel(0, 15).ToArgb());
			Assert.Equal(SystemColors.ControlDarkDark.ToArgb(), bitmap.GetPixel(20, 1).ToArgb());
			Assert.Equal(SystemColors.ControlLight.ToArgb(), bitmap.GetPixel(38, 15).ToArgb());
			Assert.Equal(SystemColors.ControlLightLight.ToArgb(), bitmap.GetPixel(20, 29).ToArgb());
		}
		#endregion

		#region "Corners"
		[Theory]
		[InlineData(CornerCurveMode.All, "TL TR BL BR")]
		[InlineData(CornerCurveMode.TopLeft, "TL")]
		[InlineData(CornerCurveMode.None, "")]
		public void CurvatureRoundsTheCornersOfCurveMode(CornerCurveMode mode, string rounded)
		{
			// Pixels one in from each corner are transparent only where a radius of 10 cuts that
			// corner, because the base background is Transparent.
			MyPanel panel = new MyPanel { Size = new Size(40, 30), BackColor = Color.Red, Curvature = 10, CurveMode = mode };

			Bitmap bitmap = Paint(panel);

			Assert.Equal(rounded.Contains("TL"), bitmap.GetPixel(1, 1).A < 128);
			Assert.Equal(rounded.Contains("TR"), bitmap.GetPixel(37, 1).A < 128);
			Assert.Equal(rounded.Contains("BL"), bitmap.GetPixel(1, 28).A < 128);
			Assert.Equal(rounded.Contains("BR"), bitmap.GetPixel(37, 28).A < 128);
		}

		[Fact]
		public void CurvatureIsHeldToHalfTheWidthAndHeight()
		{
			// On a 40×30 panel, both 15 and 1000 clamp to a radius of 15, so the two renders must
			// match pixel for pixel.
			MyPanel panel = new MyPanel { Size = new Size(40, 30), BackColor = Color.Red, Curvature = 15 };
			Bitmap half = Paint(panel);

			panel.Curvature = 1000;
			Bitmap bitmap = Paint(panel);

			for (int y = 0; y < 30; y++)
			{
				for (int x = 0; x < 40; x++)
				{
					Assert.Equal(half.GetPixel(x, y), bitmap.GetPixel(x, y));
				}
			}
		}
		#endregion

		#region "Text"
		[Theory]
		[InlineData(ContentAlignment.TopLeft, 0, 0)]
		[InlineData(ContentAlignment.TopCenter, 1, 0)]
		[InlineData(ContentAlignment.TopRight, 2, 0)]
		[InlineData(ContentAlignment.MiddleLeft, 0, 1)]
		[InlineData(ContentAlignment.MiddleCenter, 1, 1)]
		[InlineData(ContentAlignment.MiddleRight, 2, 1)]
		[InlineData(ContentAlignment.BottomLeft, 0, 2)]
		[InlineData(ContentAlignment.BottomCenter, 1, 2)]
		[InlineData(ContentAlignment.BottomRight, 2, 2)]
		public void TextLinesArePaintedInForeColorAtTextAlign(ContentAlignment align, int column, int row)
		{
			// The 150×120 panel is cut into a 3×3 grid of 50×40 cells. The centre of the ink must
			// fall in the cell for the alignment, and its height must span more than one line.
			MyPanel panel = new MyPanel { Size = new Size(150, 120), BackColor = Color.White, ForeColor = Color.Black, Text = "Xy\nXy", TextAlign = align };

			Rectangle ink = Ink(Paint(panel));

			Assert.Equal(column, (ink.Left + ink.Right) / 2 / 50);
			Assert.Equal(row, (ink.Top + ink.Bottom) / 2 / 40);
			Assert.True(ink.Height > panel.Font.Height, "two lines");
		}

		[Theory]
		[InlineData(ContentAlignment.TopLeft, 1, 1)]
		[InlineData(ContentAlignment.MiddleCenter, 1, 1)]
		[InlineData(ContentAlignment.BottomRight, -1, -1)]
		public void TextMarginsMoveTheText(ContentAlignment align, int signX, int signY)
		{
			// Margins shift the ink right and down for TopLeft and MiddleCenter, and left and up
			// for BottomRight, within one pixel.
			MyPanel panel = new MyPanel { Size = new Size(150, 120), BackColor = Color.White, ForeColor = Color.Black, Text = "Xy\nXy", TextAlign = align };
			Rectangle ink = Ink(Paint(panel));

			panel.TextMarginHorizontal = 20;
			panel.TextMarginVertical = 10;
			Rectangle moved = Ink(Paint(panel));

			Assert.InRange(moved.Left - ink.Left, 20 * signX - 1, 20 * signX + 1);
			Assert.InRange(moved.Top - ink.Top, 10 * signY - 1, 10 * signY + 1);
		}
		#endregion

		#region "Message log"
		[Fact]
		public void MessageLogAddsAppendsReplacesRemovesAndClears()
		{
			// Each step checks one log operation. The two ReplaceLine calls show the remembered
			// line following each replacement, and the calls after Clear show RemoveLine and
			// ReplaceLine doing nothing.
			MyPanel panel = new MyPanel { Size = new Size(150, 120) };

			panel.AddLine("one b");
			panel.AddLine("b");
			Assert.Equal("one b\r\nb\r\n", panel.Text);
			panel.AppendToLine("c");
			Assert.Equal("one b\r\nbc\r\n", panel.Text);
			Assert.Equal("bc", panel.LastLine);
			panel.ReplaceLine("b");
			panel.ReplaceLine("two");
			Assert.Equal("one b\r\ntwo\r\n", panel.Text);
			Assert.Equal("two", panel.LastLine);
			panel.RemoveLine();
			Assert.Equal("one b\r\n", panel.Text);
			Assert.Equal("", panel.LastLine);
			panel.AddLine("three");
			panel.Clear();
			Assert.Equal("", panel.Text);
			panel.RemoveLine();
			panel.ReplaceLine("four");
			Assert.Equal("", panel.Text);
		}

		[Fact]
		public void AddLineDropsTheOldestLineOnceThePanelIsFull()
		{
			MyPanel panel = new MyPanel();
			// Capacity is 4, so three lines are kept. Halving the font raises the capacity, so
			// adding 6 keeps all four lines.
			panel.Height = 10 + 4 * panel.Font.Height;

			for (int i = 1; i <= 5; i++)
			{
				panel.AddLine(i.ToString());
			}
			Assert.Equal("3\r\n4\r\n5\r\n", panel.Text);

			panel.Font = new Font(panel.Font.FontFamily, panel.Font.Size / 2);
			panel.AddLine("6");
			Assert.Equal("3\r\n4\r\n5\r\n6\r\n", panel.Text);
		}

		[Fact]
		public void AddedLinesArePaintedOneLineApart()
		{
			MyPanel panel = new MyPanel { Size = new Size(150, 120), BackColor = Color.White, ForeColor = Color.Black };

			panel.AddLine("X");
			panel.AddLine("X");

			// Two lines one line apart give an ink height between one and two font heights.
			Assert.InRange(Ink(Paint(panel)).Height, panel.Font.Height, 2 * panel.Font.Height);
		}

		[Fact]
		public void TextChangedIsRaisedWhenTheTextChanges()
		{
			MyPanel panel = new MyPanel();
			object sender = null;
			// Subscribes through a MyPanel-typed reference, which reaches the hiding event.
			panel.TextChanged += delegate(object s, EventArgs e) { sender = s; };

			panel.AddLine("one");

			Assert.Same(panel, sender);
		}
		#endregion

		#region "Mouse wheel"
		[Theory]
		[InlineData(false, 100)]
		[InlineData(true, 0)]
		public void PreventMouseWheelScrollKeepsAScrollingPanelStill(bool prevent, int scrolled)
		{
			// A button 1000 pixels tall makes the AutoScroll panel scrollable, and the form is
			// shown so the panel has a handle for the message. A delta of -120 is expected to
			// scroll to 100 unless the wheel is blocked.
			WheelPanel panel = new WheelPanel { Size = new Size(100, 100), AutoScroll = true, PreventMouseWheelScroll = prevent };
			panel.Controls.Add(new Button { Size = new Size(50, 1000) });
			using (Form form = new Form())
			{
				form.Controls.Add(panel);
				form.Show();

				panel.Wheel(-120);

				Assert.Equal(scrolled, panel.VerticalScroll.Value);
			}
		}
		#endregion
	}
}

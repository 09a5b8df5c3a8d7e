/*
 * A Panel that paints its own background. OnPaintBackground fills a path from GetPath with a
 * two-colour gradient, draws a single or 3D border, then draws Text line by line at TextAlign plus
 * the margins. The path and the border both read adjustedCurve, so the rounding of the fill and of
 * the outline stays consistent for Curvature, CurveMode and BorderMode. A small message log edits
 * Text as CRLF-terminated lines and remembers the last line it wrote. CalculateLines keeps a line
 * capacity in step with Height and Font so that AddLine can drop the oldest line.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;

namespace MyControls
{
	[ToolboxBitmap(typeof(System.Windows.Forms.Panel))]
	public class MyPanel : Panel
	{
		#region "Designer"
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.PictureBox pctRight;
		internal System.Windows.Forms.PictureBox pctTop;
		internal System.Windows.Forms.PictureBox pctLeft;
		internal System.Windows.Forms.PictureBox PictureBox1;

		/// <summary>
		/// Disposes the designer component container only when called from Dispose rather than a
		/// finalizer, then lets Panel release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyPanel));
			this.pctRight = new System.Windows.Forms.PictureBox();
			this.pctTop = new System.Windows.Forms.PictureBox();
			this.pctLeft = new System.Windows.Forms.PictureBox();
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pctRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pctTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pctLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// pctRight
			//
			this.pctRight.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.pctRight.BackgroundImage = (System.Drawing.Image)resources.GetObject("pctRight.BackgroundImage");
			this.pctRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pctRight.Location = new System.Drawing.Point(84, 0);
			this.pctRight.Name = "pctRight";
			this.pctRight.Size = new System.Drawing.Size(2, 337);
			this.pctRight.TabIndex = 0;
			this.pctRight.TabStop = false;
			//
			// pctTop
			//
			this.pctTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pctTop.BackgroundImage = (System.Drawing.Image)resources.GetObject("pctTop.BackgroundImage");
			this.pctTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pctTop.Location = new System.Drawing.Point(1, 0);
			this.pctTop.Name = "pctTop";
			this.pctTop.Size = new System.Drawing.Size(83, 1);
			this.pctTop.TabIndex = 1;
			this.pctTop.TabStop = false;
			//
			// pctLeft
			//
			this.pctLeft.BackgroundImage = (System.Drawing.Image)resources.GetObject("pctLeft.BackgroundImage");
			this.pctLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.pctLeft.Location = new System.Drawing.Point(0, 0);
			this.pctLeft.Name = "pctLeft";
			this.pctLeft.Size = new System.Drawing.Size(1, 337);
			this.pctLeft.TabIndex = 2;
			this.pctLeft.TabStop = false;
			//
			// PictureBox1
			//
			this.PictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.PictureBox1.BackgroundImage = (System.Drawing.Image)resources.GetObject("PictureBox1.BackgroundImage");
			this.PictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PictureBox1.Location = new System.Drawing.Point(1, 335);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new System.Drawing.Size(83, 2);
			this.PictureBox1.TabIndex = 3;
			this.PictureBox1.TabStop = false;
			//
			// MyPanel
			//
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.pctLeft);
			this.Controls.Add(this.pctTop);
			this.Controls.Add(this.pctRight);
			this.Name = "MyPanel";
			this.Size = new System.Drawing.Size(86, 337);
			((System.ComponentModel.ISupportInitialize)(this.pctRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pctTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pctLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region "Fields"
		/// <summary>
		/// Backing fields for the appearance properties below. Painting reads them directly, and
		/// the constructor gives them the values that the DefaultValue attributes advertise.
		/// </summary>
		private Color _BackColour1;
		private Color _BackColour2;
		private LinearGradientMode _GradientMode;
		private System.Windows.Forms.BorderStyle _BorderStyle;
		private Color _BorderColour;
		private float _BorderWidth;
		private int _Curvature;
		private CornerCurveMode _CurveMode;
		private ContentAlignment _TextAlign;
		private BorderMode _BorderMode;
		private int _TextMarginHorizontal;
		private int _TextMarginVertical;
		/// <summary>
		/// A BlendPosition of 0.5 together with a BlendFactor of 1 is the pair that makes painting
		/// skip the custom Blend.
		/// </summary>
		private float _BlendPosition;
		private float _BlendFactor;
		private bool _PreventMouseWheelScroll;
		#endregion

		public MyPanel()
		{
			_BackColour1 = SystemColors.Window;
			_BackColour2 = SystemColors.Window;
			_GradientMode = LinearGradientMode.None;
			_BorderStyle = System.Windows.Forms.BorderStyle.None;
			_BorderColour = SystemColors.WindowFrame;
			_BorderWidth = 1;
			_Curvature = 0;
			_CurveMode = CornerCurveMode.All;
			_TextAlign = ContentAlignment.TopLeft;
			_BorderMode = BorderMode.All;
			_TextMarginHorizontal = 0;
			_TextMarginVertical = 0;
			_BlendPosition = 0.5f;
			_BlendFactor = 1;
			_PreventMouseWheelScroll = false;

			// Styles must be set first, because customInitialization assigns a Transparent base
			// BackColor, which Windows Forms accepts only once SupportsTransparentBackColor is on.
			SetDefaultControlStyles();
			customInitialization();

		}

		#region "Properties"

		/// <summary>
		/// Hides Control.BackColor: the value feeds only the gradient, while the real base colour
		/// stays Transparent.
		/// </summary>
		[Category("Appearance"), Description("The primary background color used to display text and graphics in the control."), DefaultValueAttribute(typeof(Color), "Window")]
		new public Color BackColor
		{
			get
			{
				return _BackColour1;
			}
			set
			{
				_BackColour1 = value;
				// At run time no repaint is requested here, so the new value shows at the next
				// paint; the same holds for every setter below that checks DesignMode.
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		[Category("Appearance"), Description("The secondary background color used to paint the control."), DefaultValueAttribute(typeof(Color), "Window")]
		public Color BackColor2
		{
			get
			{
				return _BackColour2;
			}
			set
			{
				_BackColour2 = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		[Category("Appearance"), DefaultValueAttribute(typeof(BorderMode), "All")]
		public BorderMode BorderMode
		{
			get
			{
				return _BorderMode;
			}
			set
			{
				_BorderMode = value;
				Invalidate();
			}
		}
		[Category("Appearance"), Description("The gradient direction used to paint the control."), DefaultValueAttribute(typeof(LinearGradientMode), "None")]
		public LinearGradientMode GradientMode
		{
			get
			{
				return _GradientMode;
			}
			set
			{
				_GradientMode = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		/// <summary>
		/// Hides Panel.BorderStyle so the base never draws its own frame; the value only steers
		/// GetPath and the border step of painting.
		/// </summary>
		[Category("Appearance"), Description("The border style used to paint the control."), DefaultValueAttribute(typeof(BorderStyle), "None")]
		new public BorderStyle BorderStyle
		{
			get
			{
				return _BorderStyle;
			}
			set
			{
				_BorderStyle = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		[Category("Appearance"), Description("The border color used to paint the control."), DefaultValueAttribute(typeof(Color), "WindowFrame")]
		public Color BorderColor
		{
			get
			{
				return _BorderColour;
			}
			set
			{
				_BorderColour = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		/// <summary>
		/// Widths above 1 move the outline inward by half the width, in both GetPath and
		/// DrawSingleBorder.
		/// </summary>
		[Category("Appearance"), Description("The width of the border used to paint the control."), DefaultValueAttribute(1)]
		public float BorderWidth
		{
			get
			{
				return _BorderWidth;
			}
			set
			{
				_BorderWidth = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		/// <summary>
		/// A radius in pixels; adjustedCurve clamps it to half the client width and height before
		/// it is used.
		/// </summary>
		[Category("Appearance"), Description("The radius of the curve used to paint the corners of the control."), DefaultValueAttribute(0)]
		public int Curvature
		{
			get
			{
				return _Curvature;
			}
			set
			{
				_Curvature = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}
		[Category("Appearance"), Description("The style of the curves to be drawn on the control."), DefaultValueAttribute(CornerCurveMode.All)]
		public CornerCurveMode CurveMode
		{
			get
			{
				return _CurveMode;
			}
			set
			{
				_CurveMode = value;
				if (this.DesignMode)
				{
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Read by OnMouseWheel.
		/// </summary>
		public bool PreventMouseWheelScroll
		{
			get
			{
				return _PreventMouseWheelScroll;
			}
			set
			{
				_PreventMouseWheelScroll = value;
			}
		}

		/// <summary>
		/// Hides Control.Text to add a multiline editor in the designer and to repaint on every
		/// change, which the message-log methods depend on.
		/// </summary>
		[Browsable(true), EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		new public string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				Invalidate();
			}
		}
		public ContentAlignment TextAlign
		{
			get
			{
				return _TextAlign;
			}
			set
			{
				_TextAlign = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Added to the left edge for left and centre alignment, and subtracted from the right edge
		/// for right alignment.
		/// </summary>
		public int TextMarginHorizontal
		{
			get
			{
				return _TextMarginHorizontal;
			}
			set
			{
				_TextMarginHorizontal = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Added for top and middle alignment, and subtracted from the bottom edge for bottom
		/// alignment.
		/// </summary>
		public int TextMarginVertical
		{
			get
			{
				return _TextMarginVertical;
			}
			set
			{
				_TextMarginVertical = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Position along the gradient, from 0 to 1, at which BlendFactor applies.
		/// </summary>
		public float BlendPosition
		{
			get
			{
				return _BlendPosition;
			}
			set
			{
				_BlendPosition = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Share of BackColor2 reached at BlendPosition, from 0 (all BackColor) to 1 (all
		/// BackColor2).
		/// </summary>
		public float BlendFactor
		{
			get
			{
				return _BlendFactor;
			}
			set
			{
				_BlendFactor = value;
				Invalidate();
			}
		}

		#endregion

		#region "Private properties"
		/// <summary>
		/// Clamps Curvature to half the client width and then to half the height, so opposite arcs
		/// never overlap; the result is 0 when CurveMode is None. Example: a 40×30 panel with
		/// Curvature 1000 gives 20 after the width check and 15 after the height check.
		/// </summary>
		private int adjustedCurve
		{
			get
			{
				int adjustedCurve = 0;
				if (_CurveMode != CornerCurveMode.None)
				{
					if (_Curvature > (this.ClientRectangle.Width / 2))
					{
						// DoubleToInt floors, so a width of 45 gives 22.
						adjustedCurve = DoubleToInt(this.ClientRectangle.Width / 2d);
					}
					else
					{
						adjustedCurve = _Curvature;
					}
					if (adjustedCurve > (this.ClientRectangle.Height / 2))
					{
						adjustedCurve = DoubleToInt(this.ClientRectangle.Height / 2d);
					}
				}

				return adjustedCurve;
			}
		}
		#endregion

		#region "Methods"
		/// <summary>
		/// Double buffering keeps the layered fill, border and text from flickering. ResizeRedraw
		/// repaints the whole control on resize, since the gradient and corners depend on size.
		/// UserPaint makes the overridden paint methods run.
		/// </summary>
		private void SetDefaultControlStyles()
		{
			base.SetStyle(ControlStyles.DoubleBuffer, true);
			base.SetStyle(ControlStyles.AllPaintingInWmPaint, false);
			base.SetStyle(ControlStyles.ResizeRedraw, true);
			base.SetStyle(ControlStyles.UserPaint, true);
			base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Makes the base background Transparent so that only the path painted later is visible,
		/// and the cut-off corners show what lies behind. It then sizes the line capacity from the
		/// starting Height and Font.
		/// </summary>
		private void customInitialization()
		{
			this.SuspendLayout();
			base.BackColor = System.Drawing.Color.Transparent;
			BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ResumeLayout(false);
			CalculateLines();
		}

		/// <summary>
		/// Read when the window handle is created. It adds an extended style bit only when the
		/// primary BackColor is Transparent, so changing BackColor afterwards does not alter an
		/// existing handle here.
		/// </summary>
		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				if (BackColor == Color.Transparent)
				{
					CreateParams cp = base.CreateParams;
					cp.ExStyle |= 0x20;
					return cp;
				}
				else
				{
					return base.CreateParams;
				}
			}
		}
		/// <summary>
		/// When PreventMouseWheelScroll is set, this marks the wheel event handled and skips the
		/// base call, so an AutoScroll panel keeps its scroll position.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (_PreventMouseWheelScroll)
			{
				if (e is HandledMouseEventArgs)
				{
					((HandledMouseEventArgs)e).Handled = true;
				}
				return;
			}
			base.OnMouseWheel(e);
		}
		/// <summary>
		/// Runs the base handlers first, then raises the hiding TextChanged event, which is the one
		/// reached through a MyPanel-typed reference. The sender is the panel and the arguments are
		/// always empty.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			TextChangedEventHandler evTextChanged = TextChanged;
			if (evTextChanged != null)
			{
				evTextChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// All custom painting, text included, happens here, and only when no BackgroundImage is
		/// set; with an image, only base painting runs.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			if (BackgroundImage == null)
			{
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				//The main Panel path
				GraphicsPath gPath = GetPath();
				LinearGradientBrush gradient;
				//gradient background
				Rectangle rect = ClientRectangle;
				// A gradient brush cannot be built on an empty rectangle, so a zero width or
				// height is widened to 1.
				if (ClientRectangle.Width == 0)
					rect.Width += 1;
				if (ClientRectangle.Height == 0)
					rect.Height += 1;

				// Integer arithmetic gives disabled panels an alpha of 256 * 35 / 100 = 89.
				int alpha = 255;
				if (!Enabled)
					alpha = 256 * 35 / 100;

				//check not transparent, and if alpha channel is present (go with it), else (if it is opaque)
				//apply alpha to existing alpha
				Color c1 = Color.Empty;
				// Only fully opaque colours take the fade. Transparent and translucent colours
				// keep their own alpha.
				if ((_BackColour1 != Color.Transparent) & (_BackColour1.A == 255))
				{
					c1 = Color.FromArgb(alpha, _BackColour1);
				}
				else
				{
					c1 = _BackColour1;
				}
				Color c2 = Color.Empty;
				if ((_BackColour2 != Color.Transparent) & (_BackColour2.A == 255))
				{
					c2 = Color.FromArgb(alpha, _BackColour2);
				}
				else
				{
					c2 = _BackColour2;
				}

				// With no gradient, both ends use BackColor and BackColor2 is ignored; the
				// direction then makes no visible difference.
				if (_GradientMode == LinearGradientMode.None)
				{
					gradient = new LinearGradientBrush(rect, c1, c1, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				}
				else
				{
					// The cast relies on these enum values matching
					// System.Drawing.Drawing2D.LinearGradientMode.
					gradient = new LinearGradientBrush(rect, c1, c2, (System.Drawing.Drawing2D.LinearGradientMode)_GradientMode);
				}
				// The default pair leaves the brush's linear blend untouched. Otherwise a
				// three-point Blend reaches BlendFactor at BlendPosition. For example, position
				// 0.25 with factor 1 paints pure BackColor2 from a quarter of the way along
				// onwards.
				if ((_BlendPosition != 0.5) | (_BlendFactor != 1))
				{
					Blend myBlend = new Blend(3);
					myBlend.Factors = new float[] { 0, _BlendFactor, 1 };
					myBlend.Positions = new float[] { 0, _BlendPosition, 1 };
					gradient.Blend = myBlend;
				}

				e.Graphics.FillPath(gradient, gPath);
				gradient.Dispose();

				//paint the border
				switch (_BorderStyle)
				{
					case BorderStyle.FixedSingle:
						Pen p = new Pen(_BorderColour, _BorderWidth);
						DrawSingleBorder(e.Graphics, p);
						p.Dispose();
						break;
					case BorderStyle.Fixed3D:
						DrawBorder3D(e.Graphics, this.ClientRectangle);
						break;
					case BorderStyle.None:
						//do nothing
						break;
				}
				//Paint the text
				string[] lines = Text.Replace("\r\n", "\n").Split('\n');
				int[] x = new int[lines.Length];
				int[] y = new int[lines.Length];
				int lineHeight = 0;
				// Line spacing comes from the first line's measured height, while textHeight
				// measures the whole text, so middle and bottom alignment place the full block.
				if (lines.Length != 0)
					lineHeight = (int)Math.Round(e.Graphics.MeasureString(lines[0], Font, Width).Height);
				int textHeight = (int)Math.Round(e.Graphics.MeasureString(Text, Font, Width).Height);

				//position text and apply text margin
				switch (_TextAlign)
				{
					case ContentAlignment.TopLeft:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = _TextMarginHorizontal;
							y[i] = _TextMarginVertical + (lineHeight * i);
						}
						break;
					case ContentAlignment.TopCenter:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = (int)Math.Round(_TextMarginHorizontal + ((Width - e.Graphics.MeasureString(lines[i], Font, Width).Width) / 2));
							y[i] = _TextMarginVertical + (lineHeight * i);
						}
						break;
					case ContentAlignment.TopRight:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = (int)Math.Round((Width - _TextMarginHorizontal) - e.Graphics.MeasureString(lines[i], Font, Width).Width);
							y[i] = _TextMarginVertical + (lineHeight * i);
						}
						break;
					case ContentAlignment.MiddleLeft:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = _TextMarginHorizontal;
							// For example, Height 120, textHeight 30 and lineHeight 15 put two
							// lines at y 45 and y 60.
							y[i] = (int)Math.Round((Height - textHeight) / 2d + (lineHeight * i));
							if (_TextMarginVertical != 0)
							{
								y[i] += _TextMarginVertical;
							}
						}
						break;
					case ContentAlignment.MiddleCenter:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = (int)Math.Round(_TextMarginHorizontal + ((Width - e.Graphics.MeasureString(lines[i], Font, Width).Width) / 2));
							y[i] = (int)Math.Round((Height - textHeight) / 2d + (lineHeight * i));
							if (_TextMarginVertical != 0)
							{
								y[i] += _TextMarginVertical;
							}
						}
						break;
					case ContentAlignment.MiddleRight:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = (int)Math.Round((Width - _TextMarginHorizontal) - e.Graphics.MeasureString(lines[i], Font, Width).Width);
							y[i] = (int)Math.Round((Height - textHeight) / 2d + (lineHeight * i));
							if (_TextMarginVertical != 0)
							{
								y[i] += _TextMarginVertical;
							}
						}
						break;
					case ContentAlignment.BottomLeft:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = _TextMarginHorizontal;
							y[i] = this.Height - _TextMarginVertical - textHeight + (lineHeight * i);
						}
						break;
					case ContentAlignment.BottomCenter:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = (int)Math.Round(_TextMarginHorizontal + ((Width - e.Graphics.MeasureString(lines[i], Font, Width).Width) / 2));
							y[i] = this.Height - _TextMarginVertical - textHeight + (lineHeight * i);
						}
						break;
					case ContentAlignment.BottomRight:
						for (int i = 0; i <= x.Length - 1; i++)
						{
							x[i] = (int)Math.Round((Width - _TextMarginHorizontal) - e.Graphics.MeasureString(lines[i], Font, Width).Width);
							y[i] = this.Height - _TextMarginVertical - textHeight + (lineHeight * i);
						}
						break;
				}

				Color c;
				// ForeColor takes the same fade as the background, and only when it is fully
				// opaque.
				if (ForeColor.A == 255)
				{
					c = Color.FromArgb(alpha, ForeColor);
				}
				else
				{
					c = ForeColor;
				}
				SolidBrush textBrush = new SolidBrush(c);
				for (int i = 0; i <= x.Length - 1; i++)
				{
					// Each line is drawn from a single point, so it is neither wrapped nor clipped
					// to the panel.
					e.Graphics.DrawString(lines[i], Font, textBrush, x[i], y[i]);
				}
				textBrush.Dispose();

				gradient.Dispose();
				gPath.Dispose();
			}
		}

		/// <summary>
		/// Builds the fill outline. Fixed3D uses the plain client rectangle. Otherwise the outline
		/// is a rectangle or four corner arcs traced clockwise from the top right; corners in
		/// CurveMode get a diameter of twice adjustedCurve and the rest a diameter of 1, so those
		/// look square. Any exception falls back to the client rectangle.
		/// </summary>
		protected GraphicsPath GetPath()
		{
			GraphicsPath gPath = new GraphicsPath();

			if (_BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
			{
				gPath.AddRectangle(ClientRectangle);
			}
			else
			{
				try
				{
					int offsetX = 0;
					RectangleF rect = ClientRectangle;
					float offsetWidth = 0;

					switch (_BorderStyle)
					{
						case System.Windows.Forms.BorderStyle.FixedSingle:
							// Thick borders pull the outline in by half the pen width.
							if (_BorderWidth > 1)
							{
								offsetWidth = BorderWidth / 2;
							}
							offsetX = adjustedCurve;
							break;
						case System.Windows.Forms.BorderStyle.None:
							offsetX = adjustedCurve;
							break;
						case System.Windows.Forms.BorderStyle.Fixed3D:
							break;
					}
					//If no curve, then add a simple rectangle
					if (offsetX == 0)
					{
						if (offsetWidth > 0)
						{
							gPath.AddRectangle(RectangleF.Inflate(rect, -offsetWidth, -offsetWidth));
						}
						else
						{
							// Without an inset, the rectangle is grown one pixel up and left, so
							// it covers from -1 to Width and Height.
							gPath.AddRectangle(new RectangleF(rect.X - 1, rect.Y - 1, rect.Width + 1, rect.Height + 1));
						}
					}
					else
					{
						float offsetW = rect.Width - (offsetWidth);
						// This puts the fill's right edge at the same x where DrawSingleBorder
						// draws the right side, Width - 1 - offsetWidth.
						if ((_BorderMode & BorderMode.Right) != 0)
						{
							offsetW -= 1;
						}
						float offsetH = (rect.Height - 1) - offsetWidth;
						int diam = 1;
						if ((_CurveMode & CornerCurveMode.TopRight) != 0)
						{
							diam = offsetX * 2;
						}
						else
						{
							diam = 1;
						}
						// Angles run clockwise from the positive x axis: 270 starts the top-right
						// corner, then 0, 90 and 180 for bottom right, bottom left and top left.
						// The path links each arc to the next with a straight side, and
						// CloseFigure adds the top side.
						gPath.AddArc(offsetW - diam, offsetWidth, diam, diam, 270, 90);
						if ((_CurveMode & CornerCurveMode.BottomRight) != 0)
						{
							diam = offsetX * 2;
						}
						else
						{
							diam = 1;
						}
						gPath.AddArc(offsetW - diam, offsetH - diam, diam, diam, 0, 90.0f);
						if ((_CurveMode & CornerCurveMode.BottomLeft) != 0)
						{
							diam = offsetX * 2;
						}
						else
						{
							diam = 1;
						}
						gPath.AddArc(offsetWidth, offsetH - diam, diam, diam, 90.0f, 90.0f);
						if ((_CurveMode & CornerCurveMode.TopLeft) != 0)
						{
							diam = offsetX * 2;
						}
						else
						{
							diam = 1;
						}
						gPath.AddArc(offsetWidth, offsetWidth, diam, diam, 180, 90);
						gPath.CloseFigure();
					}
				}
				catch (Exception)
				{
					gPath.AddRectangle(ClientRectangle);
				}
			}

			return gPath;
		}
		/// <summary>
		/// Draws the FixedSingle outline with the caller's pen as up to four corner arcs and four
		/// straight sides. An arc is drawn only when both sides meeting at its corner are in
		/// BorderMode. A side runs between the ends of its corner curves, or from 1 where a corner
		/// is not curved. Any exception draws a plain rectangle instead.
		/// </summary>
		protected void DrawSingleBorder(Graphics gr, Pen pen)
		{
			//Paint the border
			// Draw outer curves
			try
			{
				float adjCurve = 0;
				RectangleF rect = ClientRectangle;

				float offsetWidth = 0;
				if (_BorderWidth > 1)
				{
					offsetWidth = BorderWidth / 2;
				}
				adjCurve = adjustedCurve;
				float offsetW = rect.Width - 1 - offsetWidth;
				float offsetH = (rect.Height - 1) - offsetWidth;
				float diam = 1;
				if ((_CurveMode & CornerCurveMode.TopRight) != 0)
				{
					diam = adjCurve * 2;
				}
				else
				{
					diam = 1;
				}

				// With no curvature the diameter would be zero, so it is raised to 1, which gives
				// a one-pixel arc.
				if (diam == 0)
					diam = 1;
				// TopRight is Top | Right, so the equality test needs both flags, not just one.
				if ((_BorderMode & BorderMode.TopRight) == BorderMode.TopRight)
				{
					gr.DrawArc(pen, offsetW - diam, offsetWidth, diam, diam, 270, 90);
				}
				if ((_CurveMode & CornerCurveMode.BottomRight) != 0)
				{
					diam = adjCurve * 2;
				}
				else
				{
					diam = 1;
				}
				if (diam == 0)
					diam = 1;
				if ((_BorderMode & BorderMode.BottomRight) == BorderMode.BottomRight)
				{
					gr.DrawArc(pen, offsetW - diam, offsetH - diam, diam, diam, 0, 90);
				}
				if ((_CurveMode & CornerCurveMode.BottomLeft) != 0)
				{
					diam = adjCurve * 2;
				}
				else
				{
					diam = 1;
				}
				if (diam == 0)
					diam = 1;
				if ((_BorderMode & BorderMode.BottomLeft) == BorderMode.BottomLeft)
				{
					gr.DrawArc(pen, offsetWidth, offsetH - diam, diam, diam, 90, 90);
				}
				if ((_CurveMode & CornerCurveMode.TopLeft) != 0)
				{
					diam = adjCurve * 2;
				}
				else
				{
					diam = 1;
				}
				if (diam == 0)
					diam = 1;
				if ((_BorderMode & BorderMode.TopLeft) == BorderMode.TopLeft)
				{
					gr.DrawArc(pen, offsetWidth, offsetWidth, diam, diam, 180, 90);
				}

				//Draw straight lines
				int startCurve = 0;
				int endCurve = 0;

				if ((_BorderMode & BorderMode.Left) != 0)
				{
					if ((_CurveMode & CornerCurveMode.TopLeft) != 0)
					{
						startCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						startCurve = 1;
					}
					if ((_CurveMode & CornerCurveMode.BottomLeft) != 0)
					{
						endCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						endCurve = 1;
					}
					// Sides start at the corner radius so they meet the arcs. For example, with
					// radius 10 on a 40×30 panel and width 1, the left side runs from y 10 to (29
					// + 1) - 10 = 20.
					gr.DrawLine(pen, //Left border
								offsetWidth,
								startCurve,
								offsetWidth,
								(offsetH + 1) - endCurve);
				}
				if ((_BorderMode & BorderMode.Top) != 0)
				{
					if ((_CurveMode & CornerCurveMode.TopLeft) != 0)
					{
						startCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						startCurve = 1;
					}
					if ((_CurveMode & CornerCurveMode.TopRight) != 0)
					{
						endCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						endCurve = 1;
					}
					gr.DrawLine(pen, //Top border
								startCurve,
								offsetWidth,
								(offsetW + 1) - endCurve,
								offsetWidth);
				}
				if ((_BorderMode & BorderMode.Right) != 0)
				{
					if ((_CurveMode & CornerCurveMode.TopRight) != 0)
					{
						startCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						startCurve = 1;
					}
					if ((_CurveMode & CornerCurveMode.BottomRight) != 0)
					{
						endCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						endCurve = 1;
					}
					gr.DrawLine(pen, // Right border
								offsetW,
								startCurve,
								offsetW,
								(offsetH + 1) - endCurve);
				}
				if ((_BorderMode & BorderMode.Bottom) != 0)
				{
					if ((_CurveMode & CornerCurveMode.BottomLeft) != 0)
					{
						startCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						startCurve = 1;
					}
					if ((_CurveMode & CornerCurveMode.BottomRight) != 0)
					{
						endCurve = (int)Math.Round(adjCurve);
					}
					else
					{
						endCurve = 1;
					}
					gr.DrawLine(pen, // Bottom border
								startCurve,
								offsetH,
								(offsetW + 1) - endCurve,
								offsetH);
				}
			}
			catch (Exception)
			{
				gr.DrawRectangle(pen, ClientRectangle);
			}
		}
		/// <summary>
		/// Draws a two-pixel sunken frame in system colours, dark on the top and left and lighter
		/// on the bottom and right. The far edges come from Width and Height directly, so they
		/// match the true edges only when X and Y are 0, as with ClientRectangle.
		/// </summary>
		public static void DrawBorder3D(Graphics graphics, Rectangle rectangle)
		{
			// Antialiasing is turned off so the one-pixel lines land on whole pixels; the setting
			// stays on the Graphics after return.
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
			graphics.DrawLine(SystemPens.ControlDark, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Y);
			graphics.DrawLine(SystemPens.ControlDark, rectangle.X, rectangle.Y, rectangle.X, rectangle.Height - 1);
			graphics.DrawLine(SystemPens.ControlDarkDark, rectangle.X + 1, rectangle.Y + 1, rectangle.Width - 1, rectangle.Y + 1);
			graphics.DrawLine(SystemPens.ControlDarkDark, rectangle.X + 1, rectangle.Y + 1, rectangle.X + 1, rectangle.Height - 1);
			graphics.DrawLine(SystemPens.ControlLight, rectangle.X + 1, rectangle.Height - 2, rectangle.Width - 2, rectangle.Height - 2);
			graphics.DrawLine(SystemPens.ControlLight, rectangle.Width - 2, rectangle.Y + 1, rectangle.Width - 2, rectangle.Height - 2);
			graphics.DrawLine(SystemPens.ControlLightLight, rectangle.X, rectangle.Height - 1, rectangle.Width - 1, rectangle.Height - 1);
			graphics.DrawLine(SystemPens.ControlLightLight, rectangle.Width - 1, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
		}
		/// <summary>
		/// Rounds toward negative infinity by way of the value's string form: 22.5 gives 22, and
		/// -0.5 gives -1.
		/// </summary>
		public static int DoubleToInt(double value)
		{
			return decimal.ToInt32(decimal.Floor(decimal.Parse(value.ToString())));
		}

		#endregion
		#region "Message"
		#region "Variables"
		/// <summary>
		/// lLines is the line capacity from CalculateLines. lLastLine is the text of the last line
		/// written by the log methods, and is null or empty when there is none.
		/// </summary>
		private int lLines;
		private string lLastLine;
		#endregion
		#region "Private methods"
		private void CalculateLines()
		{
			// Capacity is the height less 10 pixels divided by the font height, rounded; a Height
			// of 10 + 4 × Font.Height gives 4.
			lLines = (int)Math.Round((double)(Height - 10) / Font.Height);
		}
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			CalculateLines();
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			CalculateLines();
		}
		#endregion
		#region "Public methods and properties"	
		public string LastLine
		{
			get
			{
				return lLastLine;
			}
		}
		public void AddLine(string Line)
		{
			// Splitting on CR gives one more piece than there are CRLF-terminated lines, so the
			// oldest line goes once lLines - 1 lines are present, and at most lLines - 1 lines are
			// kept. Example with lLines 4: "1\r\n2\r\n3\r\n" splits into 4 pieces, so adding 4
			// gives "2\r\n3\r\n4\r\n".
			if ((this.Text.Split('\r').Length >= lLines) & base.Text.Contains("\r\n"))
			{
				// Removes everything up to and including the first CRLF.
				this.Text = base.Text.Substring(base.Text.IndexOf("\r\n") + 2) + Line + "\r\n";
			}
			else
			{
				this.Text = base.Text + Line + "\r\n";
			}
			this.Invalidate();
			lLastLine = Line;
		}
		public void Clear()
		{
			this.Text = "";
			this.Invalidate();
			lLastLine = "";
		}
		/// <summary>
		/// Swaps the last occurrence of lLastLine in Text for NewLine. Nothing happens when no last
		/// line is remembered, as after Clear or RemoveLine.
		/// </summary>
		public void ReplaceLine(string NewLine)
		{
			if (string.IsNullOrEmpty(lLastLine))
			{
				return;
			}
			int i;
			i = this.Text.LastIndexOf(lLastLine);
			this.Text = this.Text.Remove(i, lLastLine.Length);
			this.Text = this.Text.Insert(i, NewLine);
			this.Invalidate();
			lLastLine = NewLine;
		}
		/// <summary>
		/// Extends the final line in place by removing the trailing CRLF, appending s and restoring
		/// CRLF, so "b\r\n" plus "c" becomes "bc\r\n". lLastLine grows the same way.
		/// </summary>
		public void AppendToLine(string s)
		{
			if (base.Text.EndsWith("\r\n"))
			{
				this.Text = base.Text.Remove(base.Text.Length - 2);
			}
			this.Text = base.Text + s + "\r\n";
			this.Invalidate();
			lLastLine += s;
		}
		/// <summary>
		/// Cuts Text from the last occurrence of lLastLine to the end, taking its CRLF with it.
		/// Afterwards no last line is remembered, so a second call does nothing.
		/// </summary>
		public void RemoveLine()
		{
			if (!string.IsNullOrEmpty(lLastLine))
			{
				int i;
				i = this.Text.LastIndexOf(lLastLine);
				this.Text = this.Text.Remove(i);
				this.Invalidate();
				lLastLine = "";
			}
		}
		#endregion
		#region "Events"

		/// <summary>
		/// Hides Control.TextChanged and is raised from OnTextChanged.
		/// </summary>
		new public event TextChangedEventHandler TextChanged;
		public delegate void TextChangedEventHandler(object sender, EventArgs e);


		#endregion
		#endregion

	}
}

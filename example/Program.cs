/*
 * Builds a demo window with two MyPanel instances and a button. One panel is a rounded, vertically
 * shaded banner with a border and centred two-line text. The other is a bordered log panel that
 * the button fills with one numbered line per click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyControls;

namespace Example
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "MyPanel example";
			form.ClientSize = new Size(420, 200);

			MyPanel banner = new MyPanel();
			banner.Location = new Point(10, 10);
			banner.Size = new Size(190, 180);
			banner.BackColor = Color.LightSkyBlue;
			banner.BackColor2 = Color.Navy;
			banner.GradientMode = MyControls.LinearGradientMode.Vertical;
			banner.BorderStyle = BorderStyle.FixedSingle;
			banner.BorderColor = Color.DarkOrange;
			banner.BorderWidth = 3;
			banner.Curvature = 20;
			banner.ForeColor = Color.White;
			banner.TextAlign = ContentAlignment.MiddleCenter;
			banner.Text = "MyPanel\nrounded gradient";

			MyPanel log = new MyPanel();
			log.Location = new Point(210, 10);
			log.Size = new Size(200, 140);
			log.BorderStyle = BorderStyle.FixedSingle;

			int count = 0;
			Button add = new Button();
			add.Location = new Point(210, 160);
			add.Size = new Size(200, 30);
			add.Text = "Add line";
			// The handler captures the local count, so the numbering keeps rising across clicks.
			// AddLine drops the oldest line once the log is full.
			add.Click += delegate(object sender, EventArgs e)
			{
				count++;
				log.AddLine("Line " + count);
			};

			form.Controls.Add(banner);
			form.Controls.Add(log);
			form.Controls.Add(add);
			Application.Run(form);
		}
	}
}

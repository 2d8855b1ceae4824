/*
 * Draws a ring chart inside a user control. A label on top shows the title, and the picture box
 * below is painted with a light-gray circle filled by one colored slice per content entry, each
 * sized by its share of the summed values. Setting or reading Contents marks the cached sum stale.
 * Each paint recomputes the sum, then lays the slices clockwise from the top using a shared angle
 * field, which is reset afterwards.
 */
namespace mytimer
{
	 using System.Drawing;
	 using System.ComponentModel;
	 using System.Windows.Forms;
	 public class circle : System.Windows.Forms.UserControl
	 {
	 	 private System.Windows.Forms.Label titlebox;
	 	 private System.Windows.Forms.PictureBox mainbox;
		
		 private System.ComponentModel.Container components = null;
		 private void InitializeComponent()
		 {
			 this.titlebox = new System.Windows.Forms.Label();
			 this.mainbox = new System.Windows.Forms.PictureBox();
			 this.SuspendLayout();


			 this.titlebox.Anchor = ((System.Windows.Forms.AnchorStyles) (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			 this.titlebox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			 this.titlebox.Location = new System.Drawing.Point(0,0);
			 this.titlebox.Name = "titlebox";
			 this.titlebox.Size = new System.Drawing.Size(82, 20);
			 this.titlebox.TabIndex = 0;
			 this.titlebox.Text = "title";
			 this.titlebox.TextAlign = ContentAlignment.MiddleCenter;
				
			 this.mainbox.Anchor = ((System.Windows.Forms.AnchorStyles) (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			 this.mainbox.BackColor = System.Drawing.SystemColors.Control;
			 this.mainbox.Cursor = System.Windows.Forms.Cursors.Default;
			 this.mainbox.Location = new System.Drawing.Point(0, 24);
			 this.mainbox.Name = "mainbox";
			 this.mainbox.Size = new System.Drawing.Size(80, 80);
			 this.mainbox.TabIndex = 1;
			 this.mainbox.TabStop = false;
			 this.mainbox.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);

			 this.Controls.Add(this.mainbox);
			 this.Controls.Add(this.titlebox);
			 this.Name = "circle";
			 this.Size = new System.Drawing.Size(80,100);

			 this.ResumeLayout(false);
		 }
	 	
		 protected content[] contents = new content[]{new content(1, Color.Navy)};
		 protected bool check = false;
		 public content[] Contents{
		 	 get{
		 	 	 // Reading also marks the sum stale, because callers can change entries of the
		 	 	 // returned array in place.
		 	 	 check = true;
		 	 	 return contents;
		 	 }
		 	 set{
		 	 	 check = true;
		 	 	 contents = value;
		 	 }
		 }
		 
		 protected int total_;
		 /// <summary>
		 /// Sums value_ over contents only when check is set and otherwise reuses total_; for
		 /// example, values 1 and 2 give 3.
		 /// </summary>
		 private int total{
		 	 get{
		 	 	 if(check)
		 	 	 {
		 	 	 	 total_ = 0;
		 	 	 	 for(int i=0; i<contents.Length; ++i)
		 	 	 	 {
		 	 	 	 	 total_ += contents[i].value_;
		 	 	 	 }
		 	 	 	 check = false;
		 	 	 	 if(total_ == 0)
		 	 	 	 {
		 	 	 	 	 return 1;
		 	 	 	 }
		 	 	 	 return total_;
		 	 	 }
		 	 	 else
		 	 	 {
		 	 	 	 if(total_ == 0)
		 	 	 	 {
		 	 	 	 	 return 1;
		 	 	 	 }
		 	 	 	 return total_;
		 	 	 }
		 	 }
        }
		
		 private Color frame_color = Color.LightGray;
		 private Color Frame_Color{
		 	 get{
		 	 	 return frame_color;
		 	 }
		 	 set{
		 	 	 frame_color = value;
		 	 }
		 }
		
		 private Color back_color = Color.LightGray;
		 private Color Back_color{
		 	 get{
		 	 	 return back_color;
		 	 }
		 	 set{
		 	 	 back_color = value;
		 	 }
		 }
		
		 public string title{
		 	 get{
		 	 	 return this.titlebox.Text;
		 	 }
		 	 set{
		 	 	 this.titlebox.Text = value;
		 	 }
		 }
		
		 protected bool visible_ = true;
		 public bool visible{
			 get{
				 return visible_;
			 }
			 set{
			   visible_ = value;
			   this.Refresh();
			 }
		 }

		 public circle()
		 {
			 InitializeComponent();
		 }
		 protected override void Dispose( bool disposing )
		 {
			 if( disposing && components != null )
			 {
				 components.Dispose();
			 }
			 base.Dispose( disposing );
		 }
		
		 private int angle = 270;
		 private void OnPaint(object sender, PaintEventArgs e)
		 {
			 // When hidden, the picture box shows only its background color.
			 if(!visible_)
			 {
				 return;
			 } 
			
			 float width = 3.0f;
			 using(Pen pen = new Pen(frame_color))
			 e.Graphics.DrawEllipse(pen, width, width, 
			 	 74f, 
			 	 74f);
			 	 
			 // Recomputes the cached sum once per paint; get_sweep_angle divides by total_, and the
			 // getter never yields zero, so an all-zero list gives zero-degree slices instead of a
			 // division error.
			 total_ = total;
			 // A single entry is drawn as a full disk, skipping the slice math.
			 if(contents.Length == 1)
			 {
			 	 using(SolidBrush brush = new SolidBrush(contents[0].color))
			 	 e.Graphics.FillEllipse(brush,
			 	 	 width+1, width+1,
			 	 	 72f,
			 	 	 72f);
			 	 return;
			 }
			 // C# evaluates arguments left to right, so each slice reads its start angle before
			 // get_sweep_angle advances angle. Values 1 and 2 give slices from 270 to 30 (120
			 // degrees) and from 30 to 270 (240 degrees).
			 for(int i=0; i<contents.Length; ++i)
			 {
			 	 using(SolidBrush brush = new SolidBrush(contents[i].color))
			 	 e.Graphics.FillPie(brush,
			   	   width+1, width+1, 
			   	   72f,
			   	   72f,
			   	   get_start_angle(), get_sweep_angle(i));
			 }
			 // Restores the top-of-circle start so the next paint begins in the same place.
			 angle = 270;
		 }
		
		 private int get_start_angle()
		 {
		 	 return angle%360;
		 }
		 private int get_sweep_angle(int x)
		 {
		 	 // Integer arithmetic truncates: with a total of 7 and a value of 1, the slice spans
		 	 // 51 degrees.
		 	 int ret = 360 * contents[x].value_/total_;
		 	 angle += ret;
		 	 return ret;
		 }
	 }
	 
	 public class content{
	 	 public int value_;
	 	 public Color color;
	 	 public content(int v, Color c)
	 	 {
	 	 	 value_ = v;
	 	 	 color = c;
	 	 	}
	 }
}

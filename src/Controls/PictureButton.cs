using System.Drawing;
using System.Windows.Forms;

namespace SolbeVio.Tiers.Controls
{
	/// <summary>
	/// A button drawn as its image; it raises Click like any control.
	/// </summary>
	public class PictureButton : Control
	{
		private Image image;

		public Image Image { set { image = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (image != null)
			{
				e.Graphics.DrawImage(image, ClientRectangle);
			}
			base.OnPaint(e);
		}
	}
}

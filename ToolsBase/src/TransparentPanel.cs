using System.Windows.Forms;

namespace ToolsBase
{
	/// <summary>
	/// A see-through panel: it paints no background of its own, so what lies under it shows.
	/// </summary>
	public class TransparentPanel : Panel
	{
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				createParams.ExStyle |= 0x20; // WS_EX_TRANSPARENT
				return createParams;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}

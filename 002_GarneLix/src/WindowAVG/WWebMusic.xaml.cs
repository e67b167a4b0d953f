/*
 * A dialog for choosing a music item from the embedded res control. The constructor hides the
 * control's left column, sets isMain to false and subscribes to its onChange. A selected
 * OneMusicItem is kept in selectMusic and shown as a path. OK and Cancel close the dialog by
 * setting DialogResult.
 */
using garneLix.ContrlAVG;
using GarneLix.window;
using System.Windows;
using OneMusicItem = garneLix._selviza.OneMusic.OneMusicItem;
namespace garneLix.WindowAVG
{
	public partial class WWebMusic : WToolsBase
	{
		public OneMusicItem selectMusic ;
		public WWebMusic()
		{
			this.InitializeComponent();
			this.res.leftBlock.Width = new System.Windows.GridLength(0);
			this.res.isMain = false;
			this.res.onChange += this.Res_onChange;
		}

		private void Res_onChange(object obj)
		{
			// Null selections and objects that are not a OneMusicItem are ignored, and the
			// previous selection is kept.
			if (obj == null)
			{
				return;
			}
			if (obj is OneMusicItem)
			{
				this.selectMusic = obj as OneMusicItem;
				// The path is albumName + "\Resources\" + itemId + ".mp3". For example, albumName
				// "A" with itemId "12" gives "A\Resources\12.mp3".
				this.musicPath.Text = this.selectMusic.albumName + "\\Resources\\";
                this.musicPath.Text+=this.selectMusic.itemId;
                this.musicPath.Text+=".mp3";
			}
		}

		private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
		{
			this.res.res7.IsChecked = true;
		}

		private void okBtn_Click(object sender, RoutedEventArgs e)
		{
			// In a window shown with ShowDialog, setting DialogResult closes it. The caller can
			// then read selectMusic.
			this.DialogResult = true;
		}

		private void cancelBtn_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
	}
}

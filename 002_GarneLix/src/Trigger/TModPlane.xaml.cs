/*
 * Shows a mod project's name and one button per trigger in the `pl` panel. Clicking a button turns
 * that trigger into an event and passes it to `onSelelct`. A trigger with arguments first opens a
 * `TWMod` dialog: its data is passed on if confirmed, and null is passed if cancelled. A trigger
 * without arguments becomes an `EvtMod` event at once.
 */
using System.Windows;
using System.Windows.Controls;
using garneLix.mod;

namespace garneLix.Trigger {
	/// <summary>
	/// TModPlane.xaml 的交互逻辑
	/// </summary>
	public partial class TModPlane : UserControl {
		/// <summary>
		/// Set by the constructor and read both when the control loads and on every button click.
		/// </summary>
		Data.DMods.Mod mod;
		public TModPlane(Data.DMods.Mod mod) {
			InitializeComponent();
			this.mod = mod;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			name.Text = mod.project.name;
			for (int i = 0; i < mod.project.triggers.Count; i++) {
				Button b = new Button();
				b.Content = mod.project.triggers[i].name;
				b.Width = 180;
				b.Height = 25;
				b.Style = FindResource("iF_2_Button_02") as Style;
				b.Margin = new Thickness(5, 5, 5, 5);
				b.Click += Button_Click;
				// The `Tag` carries the trigger itself, so `Button_Click` can recover it from the
				// sender without a lookup.
				b.Tag = mod.project.triggers[i];
				pl.Children.Add(b);
			}
		}

		public delegate void iFDelegate(GarneLix.Data.DEvent evt);
		/// <summary>
		/// Subscribers receive either the built event or null, which means the argument dialog was
		/// cancelled.
		/// </summary>
		public event iFDelegate onSelelct;

		private void Button_Click(object sender, RoutedEventArgs e) {
			//有参数 没参数 直接回调对应对象。
			Button b = sender as Button;
			DModTrigger t = b.Tag as DModTrigger;
			// Only triggers with arguments need the dialog to collect values; the others go
			// straight to the `else` branch.
			if (t.args.Count > 0) {
				TWMod twm = new TWMod(mod.key, t, null);
				twm.Owner = Window.GetWindow(this);
				if (twm.ShowDialog() == true) {
					if (onSelelct != null) {
						onSelelct(twm.data);
					}
				} else {
					if (onSelelct != null) {
						onSelelct(null);
					}
				}
			} else {
				// Argument format is the mod key, "Φ", then the trigger key, e.g. mod "m1"
				// and trigger "t2" give "m1Φt2".
				GarneLix.Data.DEvent evt = new GarneLix.Data.DEvent(null, false);
				evt.code = (int)EventType.EvtMod;
				evt.args = new string[] { mod.key + "Φ" + t.key };
				onSelelct(evt);
			}
		}
	}
}

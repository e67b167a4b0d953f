using System.Globalization;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A number field. Value follows what the user types; OnValueChanged is raised whenever Value changes, by the
    /// user or by code (callers ignore it while they fill their fields, and rely on it when they force a value).
    /// Text that is no number leaves Value as it was.
    /// </summary>
    public class iFNumberBox : UserControl
    {
        public delegate void iFDelegate(iFNumberBox sender);

        public event iFDelegate OnValueChanged;

        private TextBox box = new TextBox();
        private decimal value;
        private bool setting;

        public iFNumberBox()
        {
            box.Text = "0";
            box.TextChanged += Box_TextChanged;
            Content = box;
        }

        public decimal Value
        {
            get { return value; }
            set
            {
                bool changed = this.value != value;
                this.value = value;
                setting = true;
                box.Text = value.ToString(CultureInfo.InvariantCulture);
                setting = false;
                if (changed && OnValueChanged != null)
                    OnValueChanged(this);
            }
        }

        private void Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (setting)
                return;
            decimal v;
            if (!decimal.TryParse(box.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out v) || v == value)
                return;
            value = v;
            if (OnValueChanged != null)
                OnValueChanged(this);
        }
    }
}

/*
 * A dialog that lets the user pick a date on a calendar and type an hour, minute and second. The
 * constructor seeds these fields from a stored time, or from the current date when the time is 0.
 * TextChanged handlers clamp each box while the user types. The isInit flag stops those handlers
 * from rewriting text that the code itself sets. OK combines the date and the boxes into
 * selectTime and closes with DialogResult.
 */
using GarneLix.Root;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.CodeDom.Compiler;
using GarneLix.window;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace GarneLix._selviza
{
    /// <summary>
    /// OneWTime.xaml 的交互逻辑
    /// </summary>
    public partial class OneWTime : WToolsBase
    {

        public DateTime selectTime;
        /// <summary>
        /// While true, the TextChanged handlers skip clamping, so text set by the code is left as
        /// it is.
        /// </summary>
        bool isInit;
        public OneWTime(long time)
        {
            isInit = true;
            InitializeComponent();
            // A time of 0 means nothing is stored. Only the date is set, and the time boxes keep
            // their markup values.
            if (time == 0)
            {
                selectTime = DateTime.Now;
                calendarCtl.SelectedDate = selectTime;
            }
            else
            {
                selectTime = RF.GetTimeText(time);
                calendarCtl.SelectedDate = selectTime;
                H.Text = string.Format("{0:D}", selectTime.Hour);
                M.Text = string.Format("{0:D}", selectTime.Minute);
                S.Text = string.Format("{0:D}", selectTime.Second);
            }
            isInit = false;
        }

        private void calendarCtl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void H_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed text that contains a non-digit is rejected, so minus signs and letters
            // never reach the boxes.
            Regex re = new Regex("[^0-9]+");//输入[0-9]数字
            if (re.IsMatch(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (calendarCtl.SelectedDate != null)
            {
                var date = (DateTime)calendarCtl.SelectedDate;
                // int.Parse reads the boxes as they stand, after clamping and focus-loss
                // formatting.
                selectTime = new DateTime(date.Year, date.Month, date.Day, int.Parse(H.Text), int.Parse(M.Text), int.Parse(S.Text));
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        private void H_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (H.Text.Length > 0)
            {
                if (!isInit)
                {
                    // Typing "75" gives 23. Writing the text back also drops leading zeros, so
                    // "05" becomes "5". That write raises TextChanged again, and the same value is
                    // written.
                    int.TryParse(H.Text, out int value);
                    if (value < 0)
                    {
                        value = 0;
                    }
                    else if (value > 23)
                    {
                        value = 23;
                    }
                    H.Text = value + "";
                }
            }
        }

        private void H_LostFocus(object sender, RoutedEventArgs e)
        {
            // The flag stops the reformat below from passing through the clamping handlers.
            isInit = true;
            int value;
            // An empty or unparsable box falls back to 0 because TryParse leaves value at 0 on
            // failure.
            int.TryParse(((TextBox)sender).Text, out value);
            ((TextBox)sender).Text = string.Format("{0:D}", value);
            isInit = false;
        }

        /// <summary>
        /// Works on whichever box raised the event, clamping it to 0–59. For example, "75" becomes
        /// "59".
        /// </summary>
        private void M_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (((TextBox)sender).Text.Length > 0)
            {
                if (!isInit)
                {
                    int.TryParse(((TextBox)sender).Text, out int value);
                    if (value < 0)
                    {
                        value = 0;
                    }
                    else if (value > 59)
                    {
                        value = 59;
                    }
                    ((TextBox)sender).Text = value + "";
                }
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A field that shows a chosen value, story or time as text. A click raises onClick when it has a handler;
    /// otherwise it opens a list to choose from: the project's stories when init was given a DMapSelect, else its
    /// variables (only those of type listType, or all when listType is -1). A choice sets tag and the text and
    /// raises onSelect with it.
    /// </summary>
    public class iFEventLogic : UserControl
    {
        public delegate void iFDelegate(object obj);

        public event iFDelegate onClick;
        public event iFDelegate onSelect;

        public int listType = -1;
        public object tag;
        public TextBlock text = new TextBlock();

        private bool isStory;

        public iFEventLogic()
        {
            text.Margin = new Thickness(4, 2, 4, 2);
            text.TextTrimming = TextTrimming.CharacterEllipsis;
            Content = new Border
            {
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Gray,
                Background = Brushes.Transparent,
                MinHeight = 22,
                Cursor = Cursors.Hand,
                Child = text
            };
            MouseLeftButtonUp += IFEventLogic_MouseLeftButtonUp;
        }

        /// <summary>
        /// Shows data (a DValue, a DMapSelect or null) as the current choice.
        /// </summary>
        public void init(object data)
        {
            isStory = data is DMapSelect;
            tag = data;
            if (data == null)
                text.Text = "";
            else if (data is DValue)
                text.Text = DValue.showText(data as DValue);
            else
                text.Text = data.ToString();
        }

        public void setText(string t)
        {
            text.Text = t;
        }

        private void IFEventLogic_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsEnabled)
                return;
            if (onClick != null)
            {
                onClick(tag);
                return;
            }
            if (RV.NowProject == null)
                return;
            ContextMenu menu = new ContextMenu();
            if (isStory)
            {
                foreach (DStory s in RV.NowProject.storys)
                {
                    DMapSelect ms = new DMapSelect(s.id);
                    menu.Items.Add(choice(ms.ToString(), ms));
                }
            }
            else
            {
                foreach (DValue v in RV.NowProject.values)
                {
                    if (listType == -1 || v.type == listType)
                        menu.Items.Add(choice(DValue.showText(v), v));
                }
            }
            if (menu.Items.Count == 0)
                return;
            menu.PlacementTarget = this;
            menu.IsOpen = true;
        }

        private MenuItem choice(string header, object value)
        {
            MenuItem mi = new MenuItem { Header = header };
            mi.Click += (s, e) =>
            {
                tag = value;
                text.Text = header;
                if (onSelect != null)
                    onSelect(value);
            };
            return mi;
        }
    }
}

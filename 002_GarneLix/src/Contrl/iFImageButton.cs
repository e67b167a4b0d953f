using System;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The editor's tool and close buttons. Their pictures are not part of the project, so a button without content
    /// shows its tool tip text, and each keeps a clickable size.
    /// </summary>
    public class iFImageButton : Button
    {
        public iFImageButton()
        {
            MinWidth = 24;
            MinHeight = 24;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (Content == null && ToolTip is string)
                Content = ToolTip;
        }
    }
}

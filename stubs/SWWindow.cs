// Stand-in for the HuyaFX framework's window (HuyaFX.UI.Wnd.SWWindow): a borderless window with a title
// row (HeaderTitleBar, minimize and close buttons) above the content that the XAML gives it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HuyaFX.UI.Wnd
{
    public class SWWindow : Window
    {
        readonly DockPanel m_root = new DockPanel();
        readonly Grid m_body = new Grid();

        public Panel HeaderTitleBar { get; } = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };

        public SWWindow()
        {
            Width = 1000;
            Height = 640;
            WindowStyle = WindowStyle.None;

            var minimize = new Button { Content = "—", Width = 40 };
            minimize.Click += (s, e) => OnMinimizeButtonClicked();
            var close = new Button { Content = "✕", Width = 40 };
            close.Click += (s, e) => OnCloseButtonClicked();

            var row = new DockPanel { Height = 32, Background = Brushes.WhiteSmoke };
            DockPanel.SetDock(close, Dock.Right);
            DockPanel.SetDock(minimize, Dock.Right);
            row.Children.Add(close);
            row.Children.Add(minimize);
            row.Children.Add(HeaderTitleBar);
            // Dragging the title row moves the window; the buttons handle their own clicks.
            row.MouseLeftButtonDown += (s, e) => DragMove();

            DockPanel.SetDock(row, Dock.Top);
            m_root.Children.Add(row);
            m_root.Children.Add(m_body);
            Content = m_root;
        }

        // The XAML sets the window's content; it is moved below the title row.
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (newContent == m_root || newContent is not UIElement element) return;
            Content = m_root;
            m_body.Children.Clear();
            m_body.Children.Add(element);
        }

        protected virtual void OnMinimizeButtonClicked()
        {
            WindowState = WindowState.Minimized;
        }

        protected virtual void OnCloseButtonClicked()
        {
            Close();
        }
    }
}

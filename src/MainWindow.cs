/*
 * Hosts the anchor page in a custom window. On first load it centres the window with a small
 * offset, adds the title bar, lets the static plugin build the page content and then calls
 * App.Init to set up identity and signalling. Closing is intercepted, so each close goes through
 * OnCloseButtonClicked. That method refuses while a live broadcast is on and otherwise ends the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using HuyaFX.UI.Service;
using HuyaFX.Plugin;
using Huya.AnchorPage;
using HuyaFX.MsgBox;
using LocalAnchorTaf;
using Wup;
using HuyaFX.Log;
using HuyaFX.Net;
using Huya.AnchorPage.ViewModel;
using HuyaFX;
using HuyaFX.UI.Wnd;

namespace BrataTro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : SWWindow
    {
        private Huya.AnchorPage.TitleBar.TitleView m_titleView;

        public MainWindow()
        {
            this.Loaded += MainWindow_Loaded;
            InitializeComponent();
        }
        /// <summary>
        /// One plugin instance shared across MainWindow instances; it builds the page controls into
        /// baseItem.
        /// </summary>
        static Huya.AnchorPage.PluginImpl impl = new Huya.AnchorPage.PluginImpl();
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            double width = System.Windows.SystemParameters.PrimaryScreenWidth;
            double height = System.Windows.SystemParameters.PrimaryScreenHeight;
            // Centred on the primary screen, then moved 30 right and 20 down; for a 1920x1080
            // screen and a 1000x600 window, Left = 490 and Top = 260.
            this.Left = (width - this.Width) / 2 + 30;
            this.Top = (height - this.Height) / 2 + 20;
            try
            {
                if (m_titleView == null)
                {
                    m_titleView = new Huya.AnchorPage.TitleBar.TitleView();
                    HeaderTitleBar.Children.Add(m_titleView);
                }

                // An empty baseItem marks the first load, so the page is built and App.Init is
                // called once even if Loaded fires again.
                if (baseItem.Children.Count == 0)
                {
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    d.Add("args", App.ins.sStartParam);
                    ((HuyaFX.Plugin.Interface.IModulePlugin)impl).CreateElement(this.baseItem.Children, d);
                    // Called after CreateElement, so the page controls exist before identity and
                    // signalling are set up.
                    App.ins.Init();
                }

            }
            catch (Exception ex)
            {
                LogUtils.Error("Anchor", $"主窗口加载失败: {ex.Message}");
            }

        }

        protected override void OnCloseButtonClicked()
        {
            try
            {
                if (AnchorPageVM.Instance.bLivingState)
                {
                    try
                    {
                        MsgBoxService.ShowSync(new MsgBoxOption()
                        {
                            MsgText = "当前在直播中，请退出直播后重试！",
                            CancelVisible = false
                        });
                    }
                    catch
                    {

                    }
                    // Leaves the window open while the broadcast is live.
                    return;
                }
                this.Hide();
                // Exit ends the whole process directly instead of closing the window, which
                // OnClosing would cancel.
                System.Environment.Exit(0);
            }
            catch
            {

            }
        }
        protected override void OnMinimizeButtonClicked()
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch
            {

            }
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling here and routing to OnCloseButtonClicked means WPF never closes the
            // window itself; the process either ends through Environment.Exit or stays open.
            e.Cancel = true;
            this.OnCloseButtonClicked();
        }

    }
}

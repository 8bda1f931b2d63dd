// Stand-in for the anchor page module (Huya.AnchorPage): a plain page with a live toggle, its title
// element and its view model.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Huya.AnchorPage.ViewModel;
using HuyaFX.Log;
using HuyaFX.Plugin.Interface;
using HuyaFX.UI.Service;

namespace Huya.AnchorPage
{
    public class PluginImpl : IModulePlugin
    {
        public void CreateElement(UIElementCollection children, Dictionary<string, object> args)
        {
            var live = new ToggleButton { Content = "开始直播", Width = 120, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Left };
            live.Click += (s, e) =>
            {
                AnchorPageVM.Instance.bLivingState = live.IsChecked == true;
                live.Content = AnchorPageVM.Instance.bLivingState ? "结束直播" : "开始直播";
            };
            var page = new StackPanel { Margin = new Thickness(20) };
            page.Children.Add(new TextBlock { Text = $"args: {args["args"]}" });
            page.Children.Add(live);
            children.Add(page);
        }
    }
}

namespace Huya.AnchorPage.TitleBar
{
    public class TitleView : TextBlock
    {
        public TitleView()
        {
            Text = "主播";
            Margin = new Thickness(12, 0, 0, 0);
        }
    }
}

namespace Huya.AnchorPage.ViewModel
{
    public class AnchorPageVM
    {
        public static AnchorPageVM Instance { get; } = new AnchorPageVM();

        public bool bLivingState { get; set; }

        public void ReqPresenterInfoProfile()
        {
            LogUtils.Log("AnchorPage", $"请求主播资料 lUid={FXService.Instance.UserId().lUid}");
        }
    }
}

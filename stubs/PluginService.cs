// Stand-in for the HuyaFX framework's plugin loader (HuyaFX.Plugin) and its module interface.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using HuyaFX.Log;
using HuyaFX.Plugin.Interface;

namespace HuyaFX.Plugin.Interface
{
    public interface IModulePlugin
    {
        void CreateElement(UIElementCollection children, Dictionary<string, object> args);
    }
}

namespace HuyaFX.Plugin
{
    public class PluginService
    {
        public static PluginService Instance { get; } = new PluginService();

        readonly List<IModulePlugin> m_plugins = new List<IModulePlugin>();

        /// <summary>Loads sFile from the program's folder and keeps an instance of each IModulePlugin
        /// class in it. A failure is logged, not thrown.</summary>
        public void LoadPlugin(string sFile)
        {
            try
            {
                var assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, sFile));
                foreach (var type in assembly.GetTypes())
                {
                    if (typeof(IModulePlugin).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                        m_plugins.Add((IModulePlugin)Activator.CreateInstance(type)!);
                }
                LogUtils.Log("Plugin", $"已加载插件 {sFile}");
            }
            catch (Exception ex)
            {
                LogUtils.Error("Plugin", $"加载插件 {sFile} 失败: {ex.Message}");
            }
        }
    }
}

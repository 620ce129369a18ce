using System.Collections.Generic;

namespace PluginInterface
{
    /// <summary>
    /// A plugin: a C# file in CustomScripts that the console compiles and runs.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Runs the plugin. <paramref name="input"/> holds the open variables (and Text, Url, … of the event);
        /// what the plugin leaves in it comes back as variables. Returns the exit code (0: success).
        /// </summary>
        int Main(Dictionary<string, string> input, App app);
    }
}

namespace MultiDocWebView
{
    /// <summary>What a saved layout keeps of an API chat tab.</summary>
    public class ChatAPIPersistData
    {
        public string ConfigurationName { get; set; }
        public bool? ChannelSwitch { get; set; }
        public bool? ChatToggle { get; set; }
    }
}

namespace MultiDocWebView.ApplicationClasses.WebContentClasses
{
    /// <summary>
    /// What a web tab keeps in a saved state: its caption, address, profile and toggles.
    /// </summary>
    public class WebContentPersistData
    {
        public string Text { get; set; }
        public string Url { get; set; }
        public string ProfileName { get; set; }
        public string ID { get; set; }
        public bool? ChannelSwitch { get; set; }
        public bool? ChatToggle { get; set; }
        public bool CreatedByProgram { get; set; }
    }
}

namespace MultiDocWebView.ApplicationClasses
{
    /// <summary>
    /// What a chat prompt panel saves with the layout (ChatPromptContent.GetPersistString) and what a duplicate starts from.
    /// </summary>
    public class ChatPromptPersistData
    {
        public string Title { get; set; }
        public string Chat { get; set; }
        public string Instruction { get; set; }
        public string DefaultSend { get; set; }
        public bool? ChannelSwitch { get; set; }
        public bool? ToggleClear { get; set; }
    }
}

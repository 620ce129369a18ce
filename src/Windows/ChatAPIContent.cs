using ApplicationClasses;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using MultiDocWebView.ApplicationClasses;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    /// <summary>
    /// A tab that chats with an AI API (an entry of api_configs.json) in the built-in chat page.
    /// </summary>
    public partial class ChatAPIContent : DockContent
    {
        private static Task<CoreWebView2Environment> _environment;

        private readonly ApiService _apiService = new ApiService();
        private readonly ApiConfiguration _configuration;
        private readonly string _configurationName;
        private string _conversationId;
        private bool _bottomPanelVisible = true;
        private WebView2 _webView;
        private Uri _pageUri;

        public ChatAPIContent(ApiConfiguration configuration = null, ChatAPIPersistData persistData = null)
        {
            InitializeComponent();

            if (configuration != null)
            {
                _configuration = configuration;
                _configurationName = configuration.Name;
            }
            else if (persistData != null)
            {
                _configurationName = persistData.ConfigurationName;
                _configuration = GlobalVariable.LoadApiConfiguration().FirstOrDefault(x => x.Name == _configurationName);
                channelSwitchCheckBox.Checked = persistData.ChannelSwitch ?? false;
                chatToggleButton.Checked = persistData.ChatToggle ?? true;
            }

            TabText = _configurationName ?? "API Chat";
            _conversationId = _apiService.CreateConversation();

            _webView = new WebView2 { Dock = DockStyle.Fill };
            panelWebView.Controls.Add(_webView);
            _ = InitializeWebViewAsync();
        }

        public bool IsChatChecked => chatToggleButton.Checked;

        public bool IsChannelSwitchChecked => channelSwitchCheckBox.Checked;

        /// <summary>Shows or hides the prompt box and the send button (kept apart from Control.Visible, which is
        /// false while the tab itself is not shown).</summary>
        public bool BottomPanelVisible
        {
            get => _bottomPanelVisible;
            set
            {
                _bottomPanelVisible = value;
                bottomPanel.Visible = value;
            }
        }

        /// <summary>Starts a new conversation on a fresh chat page.</summary>
        public void RefreshWebView()
        {
            _apiService.ClearConversationHistory(_conversationId);
            _conversationId = _apiService.CreateConversation();
            _webView.CoreWebView2?.Reload();
        }

        #region Chat page

        private async Task InitializeWebViewAsync()
        {
            try
            {
                _pageUri = new Uri(WriteChatPage());
                _environment ??= CoreWebView2Environment.CreateAsync(null, Path.Combine(GlobalVariable.BRIRIBEXTempDir, "ApiChat", "Profile"), null);
                await _webView.EnsureCoreWebView2Async(await _environment);
                _webView.CoreWebView2.Navigate(_pageUri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to initialize the API chat page: " + ex.Message);
                DarkMessageBox.Show("Failed to initialize the API chat page: " + ex.Message, "API Chat",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Writes the chat page with its chat.css and chat.js beside it; returns the page's path.</summary>
        private static string WriteChatPage()
        {
            string folder = Path.Combine(GlobalVariable.BRIRIBEXTempDir, "ApiChat");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "chat.css"), Resources.ChatCss, Encoding.UTF8);
            File.WriteAllText(Path.Combine(folder, "chat.js"), Resources.ChatJs, Encoding.UTF8);
            string page = Path.Combine(folder, "chat.html");
            File.WriteAllText(page, Resources.ChatHtml, Encoding.UTF8);
            return page;
        }

        /// <summary>A JavaScript string literal of the text.</summary>
        private static string ToJs(string text) => JsonConvert.SerializeObject(text);

        private async void buttonSend_Click(object sender, EventArgs e)
        {
            var page = _webView.CoreWebView2;
            string prompt = textBoxPrompt.Text;
            if (page == null || string.IsNullOrWhiteSpace(prompt)) return;

            string conversationId = _conversationId;
            textBoxPrompt.Clear();
            buttonSend.Enabled = false;
            try
            {
                await page.ExecuteScriptAsync($"addUserMessage({ToJs(prompt)});");
                string progressId = await page.ExecuteScriptAsync(
                    $"startProgress({{ containerId: 'chat-messages', message: {ToJs("Waiting for " + _configurationName + "...")} }});");

                ApiResponse response;
                try
                {
                    response = await _apiService.SendRequestToApiAsync(prompt, _configuration, conversationId);
                }
                catch (ArgumentException ex)
                {
                    // A configuration ApiService refuses (no key, model or url; or none found by this name)
                    response = new ApiResponse { IsSuccessful = false, Error = ex.Message };
                }

                await page.ExecuteScriptAsync($"stopProgress({progressId});");

                // The page was refreshed meanwhile: the reply belongs to the old conversation
                if (conversationId != _conversationId) return;

                if (response.IsSuccessful)
                    await page.ExecuteScriptAsync($"addAssistantMessage({ToJs(response.Content)});");
                else
                    await page.ExecuteScriptAsync($"addSystemMessage({ToJs("Error: " + response.Error)});");
            }
            finally
            {
                buttonSend.Enabled = true;
            }
        }

        #endregion Chat page

        #region Persistence

        protected override string GetPersistString()
        {
            string json = JsonConvert.SerializeObject(GetData());
            return GetType().FullName + "|" + json;
        }

        public ChatAPIPersistData GetData()
        {
            return new ChatAPIPersistData
            {
                ConfigurationName = _configurationName,
                ChannelSwitch = channelSwitchCheckBox.Checked,
                ChatToggle = chatToggleButton.Checked
            };
        }

        #endregion Persistence
    }
}

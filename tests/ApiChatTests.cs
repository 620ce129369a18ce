/*
 * Drives MainForm end to end against an ApiTests.ApiListener on loopback. Each test opens a
 * ChatAPIContent tab, either from a saved ApiConfiguration, from one built in the test, or from
 * its own saved layout data. It waits until the tab's WebView2 shows chat.html, types into
 * textBoxPrompt and clicks buttonSend. It then reads the scripts the tab handed its page through
 * ExecutedScripts. EchoOpenAI answers like an OpenAI chat endpoint, echoing the last message and
 * the message count, so each expected script shows both how the prompt was escaped and how much of
 * the conversation each request carried.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ApplicationClasses;
using Microsoft.Web.WebView2.WinForms;
using MultiDocWebView;
using MultiDocWebView.ApplicationClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BRIRIBEX.Tests
{
    /// <summary>The API chat jobs, through MainForm and the API chat tab (helpers and the listener in ApiTests).</summary>
    public class ApiChatTests
    {
        [Fact]
        public void ApiMenuOpensAChatTabThatKeepsTheConversation()
        {
            using var server = new ApiTests.ApiListener(EchoOpenAI);
            // The configuration is saved before MainForm is created, and the test expects the API
            // menu to list it under its tag "Local" with its name "Local GPT" beneath.
            GlobalVariable.SaveApiConfiguration(new List<ApiConfiguration>
            {
                ApiTests.Configuration("Local GPT", "OpenAI", server.Url + "openai/v1/chat/completions", "good", "Local"),
            });
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var api = ApiMenu(form);
                api.ShowDropDown();
                var tag = api.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Local");
                tag.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Local GPT").PerformClick();
                api.HideDropDown();

                // After the click, the new tab is the panel's active content, and its tab text is
                // the configuration's name, not its tag.
                var content = Assert.IsType<ChatAPIContent>(form.DockPanel.ActiveContent);
                Assert.Equal("Local GPT", content.TabText);
                var page = WaitForPage(content);

                // The prompt holds quotes and a newline so the scripts checked below show them
                // reaching the page JSON-escaped, as \" and \n, inside addUserMessage and
                // addAssistantMessage.
                Send(content, "first \"quoted\"\nline");
                // The first reply must arrive before the second send, so the second request is
                // built from a history that already holds the first answer.
                Assert.True(Ui.WaitUntil(() => Scripts(page).Any(s => s.StartsWith("addAssistantMessage"))));
                Send(content, "second");
                Assert.True(Ui.WaitUntil(() => Scripts(page).Count(s => s.StartsWith("addAssistantMessage")) == 2));

                var scripts = Scripts(page);
                Assert.Contains("addUserMessage(\"first \\\"quoted\\\"\\nline\");", scripts);
                Assert.Contains("addAssistantMessage(\"You said: first \\\"quoted\\\"\\nline (1 messages)\");", scripts);
                // Worked count: the first request carries only the user prompt, so the reply reads
                // 1 message. The second carries user, assistant and user, so it reads 3, which
                // shows the tab keeps the conversation between sends.
                Assert.Contains("addAssistantMessage(\"You said: second (3 messages)\");", scripts);
                // Each send is bracketed by one startProgress and one stopProgress call, so two
                // sends give two of each.
                Assert.Equal(2, scripts.Count(s => s.StartsWith("startProgress(")));
                Assert.Equal(2, scripts.Count(s => s.StartsWith("stopProgress(")));
                // Requests[1] is the second POST, and its messages must equal the conversation so
                // far, in order.
                ApiTests.AssertMessages(server.Requests[1].Body["messages"], "role", "content",
                    ("user", "first \"quoted\"\nline"), ("assistant", "You said: first \"quoted\"\nline (1 messages)"), ("user", "second"));
            });
        }

        [Fact]
        public void WrongKeyOrUnreachableUrlShowsApiServiceErrorInThePage()
        {
            using var server = new ApiTests.ApiListener(EchoOpenAI);
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // One tab sends key "bad", which EchoOpenAI refuses with 401. The other targets a
                // port from FreePort on which nothing is listening, so its connection fails.
                var wrongKey = form.CreateChatAPIContent(ApiTests.Configuration("Wrong key", "OpenAI", server.Url + "openai/v1/chat/completions", "bad"));
                var unreachable = form.CreateChatAPIContent(ApiTests.Configuration("Nowhere", "OpenAI", $"http://127.0.0.1:{ApiTests.FreePort()}/v1/chat/completions", "good"));

                var wrongKeyPage = WaitForPage(wrongKey);
                var unreachablePage = WaitForPage(unreachable);
                wrongKey.Activate();
                Send(wrongKey, "hello");
                unreachable.Activate();
                Send(unreachable, "hello");
                // A 20000 timeout is passed for the failing connection. If the wait runs out, the
                // assertion message lists every script of both pages.
                Assert.True(Ui.WaitUntil(() => Scripts(wrongKeyPage).Any(s => s.StartsWith("addSystemMessage"))
                                            && Scripts(unreachablePage).Any(s => s.StartsWith("addSystemMessage")), 20000), string.Join("\n", Scripts(wrongKeyPage).Concat(Scripts(unreachablePage))));

                // The text of the 401 body's error.message reaches the page with an "Error: "
                // prefix.
                Assert.Contains("addSystemMessage(\"Error: Incorrect API key provided: bad.\");", Scripts(wrongKeyPage));
                // Only the fixed prefix is checked, because the rest of this message comes from
                // the connection failure.
                Assert.Contains(Scripts(unreachablePage), s => s.StartsWith("addSystemMessage(\"Error: An error occurred: "));
                // Neither failure may produce an assistant message.
                Assert.DoesNotContain(Scripts(wrongKeyPage).Concat(Scripts(unreachablePage)), s => s.StartsWith("addAssistantMessage"));
            });
        }

        [Fact]
        public void LayoutDataRecreatesTheTabWithItsConfigurationAndToggles()
        {
            using var server = new ApiTests.ApiListener(EchoOpenAI);
            GlobalVariable.SaveApiConfiguration(new List<ApiConfiguration>
            {
                ApiTests.Configuration("Saved", "OpenAI", server.Url + "openai/v1/chat/completions", "good"),
            });
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                var first = form.CreateChatAPIContent(GlobalVariable.LoadApiConfiguration()[0]);
                ((CheckBox)first.Controls.Find("channelSwitchCheckBox", true)[0]).Checked = true;
                ((CheckBox)first.Controls.Find("chatToggleButton", true)[0]).Checked = false;

                // SaveAsXml writes each content's PersistString in the form "<full type
                // name>|<ChatAPIPersistData as JSON>", and the code below splits it at the first
                // '|'.
                string layout = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                form.DockPanel.SaveAsXml(layout);
                string persist = XDocument.Load(layout).Root.Elements("Content")
                    .Select(c => (string)c.Attribute("PersistString")).Single(p => p.StartsWith(typeof(ChatAPIContent).FullName + "|"));
                File.Delete(layout);
                int bar = persist.IndexOf('|');
                Assert.Equal(typeof(ChatAPIContent).FullName, persist.Substring(0, bar));
                // A null configuration means the new tab is built from the persisted data alone.
                var again = form.CreateChatAPIContent(null, JsonConvert.DeserializeObject<ChatAPIPersistData>(persist.Substring(bar + 1)));

                Assert.Equal("Saved", again.TabText);
                Assert.True(again.IsChannelSwitchChecked);
                Assert.False(again.IsChatChecked);
                var page = WaitForPage(again);
                Send(again, "hi");
                // "(1 messages)" shows that the recreated tab sends its first request with only
                // its own prompt. The 200 reply shows that the persisted data still leads to this
                // server with key "good".
                Assert.True(Ui.WaitUntil(() => Scripts(page).Contains("addAssistantMessage(\"You said: hi (1 messages)\");")));
            });
        }

        // ---- helpers ----

        /// <summary>OpenAI's reply computed from the request, as stubs/apiserver does; its error for a key other than "good".</summary>
        private static (int, string) EchoOpenAI(ApiTests.ApiRequest request)
        {
            // A missing Authorization header reads as null from the NameValueCollection, so it
            // also gets the 401.
            if (request.Headers["Authorization"] != "Bearer good")
                return (401, @"{""error"":{""message"":""Incorrect API key provided: bad."",""type"":""invalid_request_error"",""code"":""invalid_api_key""}}");
            var messages = (JArray)request.Body["messages"];
            // Worked example: messages [{user, "hi"}] gives "You said: hi (1 messages)". JValue's
            // ToString yields the bare string, without quotes.
            string text = $"You said: {messages.Last["content"]} ({messages.Count} messages)";
            return (200, JsonConvert.SerializeObject(new { choices = new[] { new { index = 0, message = new { role = "assistant", content = text } } } }));
        }

        private static ToolStripMenuItem ApiMenu(MainForm form)
        {
            // The menu is looked up by control name, since its text could change.
            var api = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SingleOrDefault(i => i.Name == "apiToolStripMenuItem");
            if (api != null) return api;
            // Until MainForm's constructor calls InitializeApiMenu
            typeof(MainForm).GetMethod("InitializeApiMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
            return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "apiToolStripMenuItem");
        }

        private static Microsoft.Web.WebView2.Core.CoreWebView2 WaitForPage(ChatAPIContent content)
        {
            // The tab's WebView2 is the only WebView2 directly inside panelWebView.
            var webView = content.Controls.Find("panelWebView", true)[0].Controls.OfType<WebView2>().Single();
            Assert.True(Ui.WaitUntil(() => webView.CoreWebView2?.Source.EndsWith("/chat.html") == true));
            // LocalPath turns the file URL of chat.html into a folder path. chat.css and chat.js
            // must sit beside it with exactly the resource text.
            string folder = Path.GetDirectoryName(new Uri(webView.CoreWebView2.Source).LocalPath);
            Assert.Equal(Resources.ChatCss, File.ReadAllText(Path.Combine(folder, "chat.css")));
            Assert.Equal(Resources.ChatJs, File.ReadAllText(Path.Combine(folder, "chat.js")));
            return webView.CoreWebView2;
        }

        private static void Send(ChatAPIContent content, string prompt)
        {
            // PerformClick raises the button's Click as a user click would.
            content.Controls.Find("textBoxPrompt", true)[0].Text = prompt;
            ((Button)content.Controls.Find("buttonSend", true)[0]).PerformClick();
        }

        private static List<string> Scripts(Microsoft.Web.WebView2.Core.CoreWebView2 page)
        {
            // The copy is made under the same lock ExecuteScriptAsync takes, so callers can
            // enumerate a snapshot while replies keep adding scripts.
            lock (page.ExecutedScripts) return page.ExecutedScripts.ToList();
        }
    }
}

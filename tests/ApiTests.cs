/*
 * Tests ApiService against a local HttpListener that records every request and answers it with a
 * function. For each platform, Converse runs the same script: two prompts in one conversation with
 * key "good", then one prompt with key "bad". The second recorded request therefore shows how
 * history, headers and settings are sent, and the third reply shows how that platform's error body
 * is read. A last test sends 40 requests at once, alternating OpenAI and Anthropic, to check that
 * each carries only its own key. ApiChatTests reuses Configuration, AssertMessages, FreePort and
 * ApiListener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ApplicationClasses;
using MultiDocWebView.ApplicationClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class ApiTests
    {
        // ---- ApiService: each platform's request body and headers, its reply and its error ----

        [Fact]
        public async Task OpenAISendsBearerKeyAndTheConversationAndReadsChoicesAndError()
        {
            var (requests, replies, error) = await Converse("OpenAI", "v1/chat/completions",
                @"{""choices"":[{""index"":0,""message"":{""role"":""assistant"",""content"":""reply""}}]}",
                401, @"{""error"":{""message"":""Incorrect API key provided: bad."",""type"":""invalid_request_error"",""code"":""invalid_api_key""}}");

            // requests[1] is the second prompt, the first request that carries history.
            var second = requests[1];
            Assert.Equal("Bearer good", second.Headers["Authorization"]);
            Assert.Equal("m1", (string)second.Body["model"]);
            AssertMessages(second.Body["messages"], "role", "content", ("user", "first"), ("assistant", "reply"), ("user", "second"));
            // Configuration sets none of these sampling values, so they come from defaults
            // supplied elsewhere. user is the configuration's UserId "u1".
            Assert.Equal(0.7m, (decimal)second.Body["temperature"]);
            Assert.Equal(64000, (int)second.Body["max_tokens"]);
            Assert.Equal(1.0m, (decimal)second.Body["top_p"]);
            Assert.Equal(0m, (decimal)second.Body["frequency_penalty"]);
            Assert.Equal(0m, (decimal)second.Body["presence_penalty"]);
            Assert.Equal("u1", (string)second.Body["user"]);
            // Both good replies read choices[0].message.content. The error reply takes
            // error.message and keeps the 401 status.
            Assert.Equal(new[] { "reply", "reply" }, replies.Select(r => r.Content));
            Assert.Equal("Incorrect API key provided: bad.", error.Error);
            Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
        }

        [Fact]
        public async Task AnthropicSendsApiKeyAndVersionHeadersAndReadsContentTextAndError()
        {
            var (requests, replies, error) = await Converse("Anthropic", "v1/messages",
                @"{""type"":""message"",""role"":""assistant"",""content"":[{""type"":""text"",""text"":""reply""}]}",
                401, @"{""type"":""error"",""error"":{""type"":""authentication_error"",""message"":""invalid x-api-key""}}");

            var second = requests[1];
            // Anthropic gets the key in x-api-key plus an anthropic-version header, and no
            // Authorization header at all.
            Assert.Equal("good", second.Headers["x-api-key"]);
            Assert.Equal("2023-06-01", second.Headers["anthropic-version"]);
            Assert.Null(second.Headers["Authorization"]);
            Assert.Equal("m1", (string)second.Body["model"]);
            AssertMessages(second.Body["messages"], "role", "content", ("user", "first"), ("assistant", "reply"), ("user", "second"));
            Assert.Equal(64000, (int)second.Body["max_tokens"]);
            // system is sent even when empty, as "".
            Assert.Equal("", (string)second.Body["system"]);
            Assert.Equal("reply", replies[1].Content);
            Assert.Equal("invalid x-api-key", error.Error);
        }

        [Fact]
        public async Task GeminiSendsKeyInTheQueryAndContentsAndReadsCandidatesAndError()
        {
            // The model name "m1" is part of the path given here, since Converse does not build
            // it.
            var (requests, replies, error) = await Converse("Gemini", "v1beta/models/m1:generateContent",
                @"{""candidates"":[{""content"":{""parts"":[{""text"":""reply""}],""role"":""model""},""finishReason"":""STOP""}]}",
                400, @"{""error"":{""code"":400,""message"":""API key not valid. Please pass a valid API key."",""status"":""INVALID_ARGUMENT""}}");

            var second = requests[1];
            // Gemini carries the key in the query string. Query includes the leading "?".
            Assert.Equal("?key=good", second.Query);
            Assert.Null(second.Headers["Authorization"]);
            var contents = (JArray)second.Body["contents"];
            // Gemini names the assistant role "model" and puts each text under parts[0].text.
            Assert.Equal(new[] { "user", "model", "user" }, contents.Select(c => (string)c["role"]));
            Assert.Equal(new[] { "first", "reply", "second" }, contents.Select(c => (string)c["parts"][0]["text"]));
            var generation = second.Body["generationConfig"];
            Assert.Equal(0.7m, (decimal)generation["temperature"]);
            Assert.Equal(64000, (int)generation["maxOutputTokens"]);
            // Settings go inside generationConfig, with maxOutputTokens and topK 40.
            Assert.Equal(40, (int)generation["topK"]);
            Assert.Equal("reply", replies[1].Content);
            Assert.Equal("API key not valid. Please pass a valid API key.", error.Error);
        }

        [Fact]
        public async Task MistralSendsBearerKeyAndTheConversationAndReadsChoicesAndError()
        {
            var (requests, replies, error) = await Converse("Mistral", "v1/chat/completions",
                @"{""choices"":[{""index"":0,""message"":{""role"":""assistant"",""content"":""reply""}}]}",
                401, @"{""message"":""Unauthorized"",""request_id"":""r1""}");

            var second = requests[1];
            Assert.Equal("Bearer good", second.Headers["Authorization"]);
            AssertMessages(second.Body["messages"], "role", "content", ("user", "first"), ("assistant", "reply"), ("user", "second"));
            // The body must hold exactly these five properties in this order. Sequence equality is
            // ordered, so an extra field such as user or a penalty fails the test.
            Assert.Equal(new[] { "model", "messages", "temperature", "max_tokens", "top_p" },
                ((JObject)second.Body).Properties().Select(p => p.Name));
            Assert.Equal("reply", replies[1].Content);
            // Mistral's error text is the top-level "message", not an "error" object.
            Assert.Equal("Unauthorized", error.Error);
        }

        [Fact]
        public async Task CohereSendsTheLastMessageApartFromTheHistoryAndReadsTextAndError()
        {
            var (requests, replies, error) = await Converse("Cohere", "v1/chat",
                @"{""response_id"":""r"",""text"":""reply"",""finish_reason"":""COMPLETE""}",
                401, @"{""message"":""invalid api token""}");

            var second = requests[1];
            Assert.Equal("Bearer good", second.Headers["Authorization"]);
            // Cohere sends the newest prompt alone in message, and earlier turns in chat_history
            // with USER/CHATBOT roles under a "message" field.
            Assert.Equal("second", (string)second.Body["message"]);
            AssertMessages(second.Body["chat_history"], "role", "message", ("USER", "first"), ("CHATBOT", "reply"));
            // Sampling is sent as p = 1.0 and k = 40.
            Assert.Equal(1.0m, (decimal)second.Body["p"]);
            Assert.Equal(40, (int)second.Body["k"]);
            Assert.Equal("reply", replies[1].Content);
            Assert.Equal("invalid api token", error.Error);
        }

        [Fact]
        public async Task RequestsSentAtOnceWithOtherPlatformsAndKeysEachCarryTheirOwnKey()
        {
            using var server = new ApiListener(r => (200, @"{""choices"":[{""index"":0,""message"":{""role"":""assistant"",""content"":""reply""}}]}"));
            using var service = new ApiService();
            // For even i the request goes to OpenAI at /openai, for odd i to Anthropic at
            // /anthropic. The prompt and the key are both "key"+i, so every recorded request can
            // be matched to its own key. All 40 share one ApiService and pass no conversation.
            var replies = await Task.WhenAll(Enumerable.Range(0, 40).Select(i => Task.Run(() => service.SendRequestToApiAsync(
                "key" + i, Configuration("c", i % 2 == 0 ? "OpenAI" : "Anthropic", server.Url + (i % 2 == 0 ? "openai" : "anthropic"), "key" + i)))));

            Assert.All(replies, r => Assert.True(r.IsSuccessful, r.Error));
            Assert.Equal(40, server.Requests.Count);
            Assert.All(server.Requests, r =>
            {
                // With no conversation, messages[0] is the prompt itself, which is the key that
                // request should carry.
                string key = (string)r.Body["messages"][0]["content"];
                // Worked example: i = 3 gives Anthropic, so (null, "key3") is expected. A key
                // carried over from another request changes the tuple and fails.
                Assert.Equal(r.Path == "/openai" ? ("Bearer " + key, null) : (null, key), (r.Headers["Authorization"], r.Headers["x-api-key"]));
            });
        }

        // ---- helpers ----

        internal static ApiConfiguration Configuration(string name, string platform, string url, string key, string tag = null) =>
            new ApiConfiguration { Name = name, Platform = platform, Model = "m1", Url = url, ApiKey = key, UserId = "u1", TagName = tag };

        /// <summary>Two prompts with the right key, then one with a wrong key, against a listener that answers
        /// the given reply to key "good" and the given error to any other.</summary>
        private static async Task<(List<ApiRequest>, ApiResponse[], ApiResponse)> Converse(
            string platform, string path, string reply, int errorStatus, string errorReply)
        {
            // The listener accepts "good" in any of the three places a platform puts its key, so
            // one answer function serves every platform.
            using var server = new ApiListener(r =>
                r.Headers["Authorization"] == "Bearer good" || r.Headers["x-api-key"] == "good" || r.Query == "?key=good"
                    ? (200, reply) : (errorStatus, errorReply));
            using var service = new ApiService();
            var good = Configuration(platform, platform, server.Url + path, "good");
            // The first two calls share this conversation id. The third passes none and uses a
            // configuration with key "bad".
            string conversation = service.CreateConversation();

            var replies = new[]
            {
                await service.SendRequestToApiAsync("first", good, conversation),
                await service.SendRequestToApiAsync("second", good, conversation),
            };
            var error = await service.SendRequestToApiAsync("third", Configuration(platform, platform, server.Url + path, "bad"));

            Assert.All(replies, r => Assert.True(r.IsSuccessful, r.Error));
            Assert.False(error.IsSuccessful);
            Assert.Equal(3, server.Requests.Count);
            // Split('?') drops any query from the given path. The recorded AbsolutePath starts
            // with "/" and carries no query.
            Assert.All(server.Requests, r => Assert.Equal("/" + path.Split('?')[0], r.Path));
            return (server.Requests, replies, error);
        }

        internal static void AssertMessages(JToken messages, string roleName, string textName, params (string role, string text)[] expected)
        {
            // Tuples are compared in order. roleName and textName differ by platform, such as
            // "message" for Cohere's history.
            Assert.Equal(expected, ((JArray)messages).Select(m => ((string)m[roleName], (string)m[textName])));
        }

        internal static int FreePort()
        {
            // Port 0 lets the system pick a free port. The probe is stopped at once so that port
            // can be bound by the caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// One recorded request. Body is the parsed JSON object of the request.
        /// </summary>
        internal sealed class ApiRequest
        {
            public string Path;
            public string Query;
            public NameValueCollection Headers;
            public JObject Body;
        }

        /// <summary>An HTTP listener on 127.0.0.1 that keeps each request and answers it with the given function.</summary>
        internal sealed class ApiListener : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// Maps each recorded request to the status and JSON body to send back.
            /// </summary>
            private readonly Func<ApiRequest, (int status, string body)> _answer;
            private readonly List<ApiRequest> _requests = new List<ApiRequest>();

            public ApiListener(Func<ApiRequest, (int, string)> answer)
            {
                _answer = answer;
                // HttpListener prefixes must end in "/", and Url keeps that slash so callers can
                // append a path.
                Url = $"http://127.0.0.1:{FreePort()}/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // The serve loop runs in the background for the listener's whole life.
                _ = Task.Run(ServeAsync);
            }

            public string Url { get; }

            public List<ApiRequest> Requests
            {
                // ServeAsync adds from another thread, so a copy is taken under the lock.
                get { lock (_requests) return _requests.ToList(); }
            }

            private async Task ServeAsync()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once Dispose stops the listener, which ends the loop.
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }

                    // Requests are served one at a time, and each body is read whole and parsed as
                    // a JSON object.
                    using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
                    var request = new ApiRequest
                    {
                        Path = context.Request.Url.AbsolutePath,
                        Query = context.Request.Url.Query,
                        Headers = context.Request.Headers,
                        Body = JObject.Parse(reader.ReadToEnd()),
                    };
                    // Each request is recorded before it is answered, so Requests already holds it
                    // when the client sees the reply.
                    lock (_requests) _requests.Add(request);

                    var (status, body) = _answer(request);
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    // The length is set before the body is written.
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Close sends the response and ends that exchange.
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                // Stop ends GetContextAsync in ServeAsync, and Close frees the port.
                _listener.Stop();
                _listener.Close();
            }
        }
    }
}

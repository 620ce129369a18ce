using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MultiDocWebView.ApplicationClasses
{
    /// <summary>
    /// Service for interacting with AI APIs (OpenAI, Anthropic, Gemini, etc.)
    /// Supports conversation management, multiple platforms, and scalable request handling
    /// </summary>
    public class ApiService : IDisposable
    {
        private readonly HttpClient _httpClient;
        private readonly ConcurrentDictionary<string, List<MessageDto>> _conversationHistory;
        private SemaphoreSlim _rateLimitingSemaphore;
        private int _maxConcurrentRequests = 10;
        private readonly bool _ownsHttpClient;
        private bool _disposed;

        /// <summary>
        /// Maximum number of concurrent API requests allowed (for rate limiting)
        /// </summary>
        public int MaxConcurrentRequests
        {
            get => _maxConcurrentRequests;
            set
            {
                // SemaphoreSlim throws ArgumentOutOfRangeException for zero or a negative value.
                _maxConcurrentRequests = value;
                // Requests under way release the semaphore they took; the next ones wait on one of the new size
                _rateLimitingSemaphore = new SemaphoreSlim(value, value);
            }
        }

        /// <summary>
        /// Creates a new API service instance
        /// </summary>
        public ApiService()
        {
            _httpClient = new HttpClient();
            _ownsHttpClient = true;
            _conversationHistory = new ConcurrentDictionary<string, List<MessageDto>>();
            _rateLimitingSemaphore = new SemaphoreSlim(_maxConcurrentRequests, _maxConcurrentRequests);

            // Configure the HttpClient
            ConfigureHttpClient();
        }

        /// <summary>
        /// Gets the number of active conversations in memory
        /// </summary>
        public int ConversationCount => _conversationHistory.Count;

        /// <summary>
        /// Gets or sets the timeout for HTTP requests
        /// </summary>
        public TimeSpan RequestTimeout
        {
            get => _httpClient.Timeout;
            // HttpClient throws InvalidOperationException if Timeout is changed after its first
            // request, so set this before the first SendRequestToApiAsync. The value applies to
            // every conversation.
            set => _httpClient.Timeout = value;
        }

        /// <summary>
        /// Creates a new conversation and returns its ID
        /// </summary>
        /// <param name="initialSystemMessage">Optional system message to start the conversation with</param>
        /// <returns>The unique conversation ID</returns>
        public string CreateConversation(string initialSystemMessage = null)
        {
            string conversationId = Guid.NewGuid().ToString();
            var messages = new List<MessageDto>();

            // An empty string adds no system message, the same as null.
            if (!string.IsNullOrEmpty(initialSystemMessage))
            {
                messages.Add(new MessageDto { Role = "system", Content = initialSystemMessage });
            }

            // The indexer overwrites any entry with the same ID.
            _conversationHistory[conversationId] = messages;
            return conversationId;
        }

        /// <summary>
        /// Sends a request to an AI API and returns the response
        /// </summary>
        /// <param name="prompt">The user message/prompt to send</param>
        /// <param name="config">API configuration (key, model, url, etc)</param>
        /// <param name="conversationId">Optional conversation ID for maintaining history</param>
        /// <returns>API response containing the model's reply</returns>
        public async Task<ApiResponse> SendRequestToApiAsync(
            string prompt, 
            ApiConfiguration config, 
            string conversationId = null)
        {
            // Argument and configuration errors are thrown to the caller. Once the stopwatch
            // starts, every failure comes back as an unsuccessful ApiResponse instead, including
            // the NotSupportedException for an unknown platform.
            if (string.IsNullOrEmpty(prompt))
                throw new ArgumentException("Prompt cannot be empty", nameof(prompt));
            
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            // Validate configuration
            ValidateConfiguration(config);

            var stopwatch = Stopwatch.StartNew();
            
            try
            {
                // Create a new conversation if one isn't specified
                if (string.IsNullOrEmpty(conversationId))
                {
                    // An empty ID starts a new conversation. A non-empty ID that is not known is
                    // created under that ID by the next step rather than rejected.
                    conversationId = CreateConversation();
                }

                // Get or create the conversation
                var conversation = _conversationHistory.GetOrAdd(conversationId, _ => new List<MessageDto>());

                // Add the user message to conversation history
                var userMessage = new MessageDto { Role = "user", Content = prompt };
                // The history list is shared by every concurrent call on the same conversation ID,
                // and List is not thread-safe, so each read and write takes its lock. The prompt
                // is added before waiting on the semaphore, so another call on the same
                // conversation that builds its body in the meantime can include it.
                lock (conversation)
                {
                    conversation.Add(userMessage);
                }

                // Apply rate limiting
                var rateLimitingSemaphore = _rateLimitingSemaphore;
                // The semaphore is read once into a local so that Release in the finally goes to
                // the instance this call waited on, even if MaxConcurrentRequests swaps in a new
                // one in the meantime.
                await rateLimitingSemaphore.WaitAsync();

                ApiResponse result = null;
                try
                {
                    // Prepare request body and parameters
                    string requestBody;
                    // The body is built under the lock because serializing enumerates the list,
                    // which throws if another call adds to it at the same time.
                    lock (conversation)
                    {
                        requestBody = CreateRequestBody(conversation, config);
                    }
                    var content = new StringContent(
                        requestBody,
                        Encoding.UTF8,
                        "application/json");

                    var requestUrl = PrepareRequestUrl(config);
                    
                    // Send request, with the headers of its platform on the request itself (the client is shared)
                    var request = new HttpRequestMessage(HttpMethod.Post, requestUrl) { Content = content };
                    ConfigureRequestHeaders(request.Headers, config.Platform, config.ApiKey);
                    var response = await _httpClient.SendAsync(request);
                    var responseContent = await response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        // Returning here still runs the finally, which removes the prompt and
                        // releases the semaphore.
                        return CreateErrorResponse(response.StatusCode, responseContent, conversationId);
                    }

                    // Process and extract the model's response
                    result = ProcessSuccessfulResponse(responseContent, config.Platform, conversation, conversationId);
                    
                    stopwatch.Stop();
                    result.ResponseTime = stopwatch.ElapsedMilliseconds;
                    
                    return result;
                }
                finally
                {
                    // A prompt that got no reply leaves the history, so that a retry does not send it twice
                    if (result?.IsSuccessful != true)
                    {
                        // Removal goes by reference, since MessageDto does not override Equals, so
                        // an identical prompt added by another call on the same conversation
                        // stays. This branch runs for a non-success status, for a response that
                        // failed to parse, and for any exception, because result is null or
                        // unsuccessful in each of those cases.
                        lock (conversation)
                        {
                            conversation.Remove(userMessage);
                        }
                    }

                    // Release the semaphore for rate limiting
                    rateLimitingSemaphore.Release();
                }
            }
            catch (OperationCanceledException)
            {
                // HttpClient reports its Timeout as a TaskCanceledException, which derives from
                // OperationCanceledException, so a request that exceeds RequestTimeout ends here.
                return new ApiResponse
                {
                    IsSuccessful = false,
                    Error = "Request was cancelled",
                    ConversationId = conversationId,
                    ResponseTime = stopwatch.ElapsedMilliseconds
                };
            }
            catch (Exception ex)
            {
                return new ApiResponse
                {
                    IsSuccessful = false,
                    Error = $"An error occurred: {ex.Message}",
                    ConversationId = conversationId,
                    ResponseTime = stopwatch.ElapsedMilliseconds
                };
            }
        }

        /// <summary>
        /// Gets the conversation history for a specific conversation ID
        /// </summary>
        /// <param name="conversationId">The conversation ID</param>
        /// <returns>List of messages in the conversation</returns>
        public List<MessageDto> GetConversationHistory(string conversationId)
        {
            if (string.IsNullOrEmpty(conversationId))
                throw new ArgumentException("Conversation ID cannot be empty", nameof(conversationId));

            if (!_conversationHistory.TryGetValue(conversationId, out var history))
                return new List<MessageDto>();

            lock (history)
            {
                // The list is new, but the MessageDto instances are the ones held in history, so
                // editing one changes the stored conversation.
                return history.ToList(); // Return a copy to prevent modification
            }
        }

        /// <summary>
        /// Clears the conversation history for a specific conversation ID
        /// </summary>
        /// <param name="conversationId">The conversation ID to clear</param>
        /// <returns>True if conversation was found and cleared; otherwise, false</returns>
        public bool ClearConversationHistory(string conversationId)
        {
            if (string.IsNullOrEmpty(conversationId))
                throw new ArgumentException("Conversation ID cannot be empty", nameof(conversationId));

            // A request already in flight keeps writing to the removed list. A later
            // SendRequestToApiAsync with this ID starts an empty history under it.
            return _conversationHistory.TryRemove(conversationId, out _);
        }

        /// <summary>
        /// Adds a system message to the specified conversation
        /// </summary>
        /// <param name="conversationId">The conversation ID</param>
        /// <param name="systemMessage">The system message to add</param>
        /// <returns>True if message was added; otherwise, false</returns>
        public bool AddSystemMessage(string conversationId, string systemMessage)
        {
            if (string.IsNullOrEmpty(conversationId))
                throw new ArgumentException("Conversation ID cannot be empty", nameof(conversationId));
            
            if (string.IsNullOrEmpty(systemMessage))
                throw new ArgumentException("System message cannot be empty", nameof(systemMessage));

            if (!_conversationHistory.TryGetValue(conversationId, out var messages))
                return false;

            lock (messages)
            {
                // Appended after all existing messages. CreateClaudeRequest sends only the first
                // system message and CreateGeminiRequest only a leading one, so a message added
                // here after the conversation has begun does not reach those platforms.
                messages.Add(new MessageDto { Role = "system", Content = systemMessage });
            }

            return true;
        }

        /// <summary>
        /// Trims a conversation to fit within token limits
        /// </summary>
        /// <param name="conversationId">The conversation ID</param>
        /// <param name="maxTokens">Maximum tokens to keep in the conversation</param>
        /// <param name="preserveSystemMessages">Whether to preserve system messages</param>
        /// <returns>Number of messages removed</returns>
        public int PruneConversationHistory(string conversationId, int maxTokens = 4000, bool preserveSystemMessages = true)
        {
            if (string.IsNullOrEmpty(conversationId))
                throw new ArgumentException("Conversation ID cannot be empty", nameof(conversationId));

            if (!_conversationHistory.TryGetValue(conversationId, out var messages))
                return 0;

            lock (messages)
            {
                // Two or fewer messages are never pruned, whatever their size.
                if (messages.Count <= 2) // Short conversations are left untouched
                    return 0;

                // Estimate token count (very roughly - 1 token is about 4 characters in English)
                int totalTokens = messages.Sum(m => EstimateTokenCount(m.Content));
                
                if (totalTokens <= maxTokens)
                    return 0;

                // Remove older messages until we're under the token limit
                int messagesRemoved = 0;
                
                // Messages that may be removed (all, or all but system messages)
                var removableMessages = preserveSystemMessages 
                    ? messages.Where(m => m.Role != "system").ToList()
                    : messages.ToList();
                
                // Messages go oldest first in list order until the estimate is at or below
                // maxTokens or nothing removable is left. With preserveSystemMessages the result
                // can therefore still exceed maxTokens, and the newest prompt can be removed too.
                // Example with maxTokens 100: system 10, user 40, assistant 40 and user 40 tokens
                // total 130; removing the first user message leaves 90, so 1 is returned.
                while (totalTokens > maxTokens && removableMessages.Count > 0)
                {
                    var oldestMessageInHistory = removableMessages[0];
                    removableMessages.RemoveAt(0);
                    
                    // Subtract from our token count
                    int messageTokens = EstimateTokenCount(oldestMessageInHistory.Content);
                    totalTokens -= messageTokens;
                    
                    // Remove from the original list
                    messages.Remove(oldestMessageInHistory);
                    messagesRemoved++;
                }
                
                return messagesRemoved;
            }
        }

        /// <summary>
        /// Dispose method to clean up resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    if (_ownsHttpClient)
                    {
                        // Only a client this instance created is disposed.
                        _httpClient?.Dispose();
                    }
                    _rateLimitingSemaphore?.Dispose();
                }
                
                _disposed = true;
            }
        }

        #region Private Methods

        private void ConfigureHttpClient()
        {
            // Set default headers
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
            
            // Set a reasonable timeout (2 minutes)
            _httpClient.Timeout = TimeSpan.FromSeconds(120);
            
            // Add user agent
            _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("ApiService/1.0");
        }

        private void ValidateConfiguration(ApiConfiguration config)
        {
            if (string.IsNullOrEmpty(config.Platform))
                throw new ArgumentException("Platform cannot be empty", nameof(config.Platform));
            
            if (string.IsNullOrEmpty(config.Model))
                throw new ArgumentException("Model cannot be empty", nameof(config.Model));
            
            if (string.IsNullOrEmpty(config.Url))
                throw new ArgumentException("API Url cannot be empty", nameof(config.Url));
            
            if (string.IsNullOrEmpty(config.ApiKey))
                throw new ArgumentException($"API Key is required for {config.Platform}", nameof(config.ApiKey));
        }

        private void ConfigureRequestHeaders(HttpRequestHeaders headers, string platform, string apiKey)
        {
            headers.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            // Platform names match case-insensitively, the same way as in CreateRequestBody and
            // ProcessSuccessfulResponse.
            switch (platform.ToLowerInvariant())
            {
                case "openai":
                    headers.Authorization =
                        new AuthenticationHeaderValue("Bearer", apiKey);
                    break;

                case "claude":
                case "anthropic":
                    // Clear empties only this request's own headers and removes the Accept added
                    // above, which is why it is added again below.
                    headers.Clear();
                    headers.Add("x-api-key", apiKey);
                    headers.Add("anthropic-version", "2023-06-01");
                    headers.Accept.Add(
                        new MediaTypeWithQualityHeaderValue("application/json"));
                    break;

                case "gemini":
                case "google":
                    // Gemini uses API key as a URL parameter, not in headers
                    break;

                case "mistral":
                    headers.Authorization =
                        new AuthenticationHeaderValue("Bearer", apiKey);
                    break;

                case "cohere":
                    headers.Add("Authorization", $"Bearer {apiKey}");
                    break;

                default:
                    // For generic APIs, use the standard bearer token approach
                    headers.Add("Authorization", $"Bearer {apiKey}");
                    break;
            }
        }

        /// <summary>
        /// An unknown platform throws here, before any headers or URL are prepared.
        /// </summary>
        private string CreateRequestBody(List<MessageDto> messages, ApiConfiguration config)
        {
            // Different API platforms have different request formats
            return config.Platform.ToLowerInvariant() switch
            {
                "openai" => CreateOpenAIRequest(messages, config),
                "claude" or "anthropic" => CreateClaudeRequest(messages, config),
                "gemini" or "google" => CreateGeminiRequest(messages, config),
                "mistral" => CreateMistralRequest(messages, config),
                "cohere" => CreateCohereRequest(messages, config),
                _ => throw new NotSupportedException($"Platform '{config.Platform}' is not supported")
            };
        }

        /// <summary>
        /// MessageDto is serialized as is, so system messages stay in their place in the list.
        /// Newtonsoft writes null members by default, so a null UserId is sent as a null user
        /// field.
        /// </summary>
        private string CreateOpenAIRequest(List<MessageDto> messages, ApiConfiguration config)
        {
            // Format for OpenAI API
            var requestBody = new
            {
                model = config.Model,
                messages = messages,
                temperature = config.Temperature,
                max_tokens = config.MaxTokens,
                top_p = config.TopP,
                frequency_penalty = config.FrequencyPenalty,
                presence_penalty = config.PresencePenalty,
                user = config.UserId
            };

            return JsonConvert.SerializeObject(requestBody);
        }

        private string CreateClaudeRequest(List<MessageDto> messages, ApiConfiguration config)
        {
            // Format for Anthropic's Claude API
            string systemPrompt = "";
            
            // Claude handles system prompts differently, extract the first system message if present
            var systemMessage = messages.FirstOrDefault(m => m.Role.ToLowerInvariant() == "system");
            if (systemMessage != null)
            {
                systemPrompt = systemMessage.Content;
            }
            
            // Convert to Claude's format
            var claudeMessages = messages
                .Where(m => m.Role.ToLowerInvariant() != "system")
                .Select(m => new
                {
                    role = m.Role,
                    content = m.Content
                })
                .ToList();
            
            var requestBody = new
            {
                model = config.Model,
                messages = claudeMessages,
                temperature = config.Temperature,
                max_tokens = config.MaxTokens,
                system = systemPrompt
            };

            return JsonConvert.SerializeObject(requestBody);
        }

        private string CreateGeminiRequest(List<MessageDto> messages, ApiConfiguration config)
        {
            // Convert conversation format to Gemini's format
            var geminiContents = new List<object>();
            
            foreach (var message in messages)
            {
                // A system message is sent only if nothing was added before it, as a user turn
                // with a prefix. A leading system message followed by a user message therefore
                // gives two user turns in a row.
                string role = message.Role.ToLowerInvariant() switch
                {
                    "user" => "user",
                    "assistant" => "model",
                    "system" => "user", // We'll handle system messages specially
                    _ => null
                };
                
                // For system messages, we'll prefix the content differently
                if (message.Role.ToLowerInvariant() == "system")
                {
                    // If this is the first message, it's easy - just include the system message
                    if (geminiContents.Count == 0)
                    {
                        geminiContents.Add(new
                        {
                            role = "user",
                            parts = new[] { new { text = $"System instruction: {message.Content}" } }
                        });
                    }
                    // Otherwise it is skipped
                    continue;
                }

                // Messages with other roles are skipped
                if (role == null)
                    continue;
                
                geminiContents.Add(new
                {
                    role = role,
                    parts = new[] { new { text = message.Content } }
                });
            }
            
            // config.Model is not written into this body, so the model has to come from
            // config.Url.
            var requestBody = new
            {
                contents = geminiContents,
                generationConfig = new
                {
                    temperature = config.Temperature,
                    maxOutputTokens = config.MaxTokens,
                    topP = config.TopP,
                    topK = config.TopK
                }
            };

            return JsonConvert.SerializeObject(requestBody);
        }

        private string CreateMistralRequest(List<MessageDto> messages, ApiConfiguration config)
        {
            // Format for Mistral AI API
            var requestBody = new
            {
                model = config.Model,
                messages = messages,
                temperature = config.Temperature,
                max_tokens = config.MaxTokens,
                top_p = config.TopP
            };

            return JsonConvert.SerializeObject(requestBody);
        }

        private string CreateCohereRequest(List<MessageDto> messages, ApiConfiguration config)
        {
            // Format for Cohere API
            var chatHistory = new List<object>();
            string userMessage = string.Empty;
            
            // Convert messages to Cohere's chat format
            for (int i = 0; i < messages.Count; i++)
            {
                var msg = messages[i];
                
                // Only a user message in last position becomes message. Otherwise message is empty
                // and every entry goes to chat_history. Any non-user role, system included, maps
                // to CHATBOT. Example: system, user A, assistant B, user C gives a history of
                // CHATBOT, USER A, CHATBOT B, and C as the message.
                if (i == messages.Count - 1 && msg.Role.ToLowerInvariant() == "user")
                {
                    // Last message is the current user message
                    userMessage = msg.Content;
                }
                else
                {
                    string role = msg.Role.ToLowerInvariant() == "user" ? "USER" : "CHATBOT";
                    chatHistory.Add(new { role = role, message = msg.Content });
                }
            }
            
            var requestBody = new
            {
                model = config.Model,
                message = userMessage,
                chat_history = chatHistory,
                temperature = config.Temperature,
                max_tokens = config.MaxTokens,
                p = config.TopP,
                k = config.TopK
            };

            return JsonConvert.SerializeObject(requestBody);
        }

        private string PrepareRequestUrl(ApiConfiguration config)
        {
            // A Url that already contains key= anywhere is used unchanged. Otherwise the key is
            // appended after ?, or after & if the Url already has a query.
            string url = config.Url;
            string platform = config.Platform.ToLowerInvariant();
            
            // Some APIs require the API key in the URL
            if ((platform == "gemini" || platform == "google") && !url.Contains("key="))
            {
                // Add API key to URL for Gemini
                string separator = url.Contains("?") ? "&" : "?";
                url = $"{url}{separator}key={config.ApiKey}";
            }
            
            return url;
        }

        private ApiResponse ProcessSuccessfulResponse(string responseContent, string platform, List<MessageDto> conversation, string conversationId)
        {
            try
            {
                string content = platform.ToLowerInvariant() switch
                {
                    "openai" => ExtractOpenAIResponse(responseContent),
                    "claude" or "anthropic" => ExtractClaudeResponse(responseContent),
                    "gemini" or "google" => ExtractGeminiResponse(responseContent),
                    "mistral" => ExtractMistralResponse(responseContent),
                    "cohere" => ExtractCohereResponse(responseContent),
                    _ => responseContent // Return raw response for custom implementations
                };

                // Add the model response to conversation history
                if (!string.IsNullOrEmpty(content))
                {
                    // An empty reply is still reported as successful but is not recorded, so the
                    // prompt stays in history with no answer after it.
                    lock (conversation)
                    {
                        conversation.Add(new MessageDto { Role = "assistant", Content = content });
                    }
                }

                return new ApiResponse
                {
                    IsSuccessful = true,
                    Content = content,
                    ConversationId = conversationId,
                    RawResponse = responseContent
                };
            }
            catch (Exception ex)
            {
                // A parse failure, such as an empty choices or content array, is reported as
                // unsuccessful, which makes the caller drop the prompt from history.
                return new ApiResponse
                {
                    IsSuccessful = false,
                    Error = $"Error parsing response: {ex.Message}",
                    ConversationId = conversationId,
                    RawResponse = responseContent
                };
            }
        }

        private ApiResponse CreateErrorResponse(HttpStatusCode statusCode, string responseContent, string conversationId)
        {
            string errorMessage;
            try
            {
                // A body that is not a JSON object, or whose error field is a plain string, throws
                // here and falls back to the raw body text. Otherwise error.message is tried
                // first, then message, then the status code alone.
                var errorResponse = JObject.Parse(responseContent);
                errorMessage = errorResponse["error"]?["message"]?.ToString() ?? 
                               errorResponse["message"]?.ToString() ?? 
                               $"API error: {statusCode}";
            }
            catch
            {
                errorMessage = $"API error ({statusCode}): {responseContent}";
            }

            return new ApiResponse
            {
                IsSuccessful = false,
                Error = errorMessage,
                StatusCode = statusCode,
                ConversationId = conversationId,
                RawResponse = responseContent
            };
        }

        private string ExtractOpenAIResponse(string responseJson)
        {
            var response = JObject.Parse(responseJson);
            // A missing path yields an empty string. An empty choices array makes [0] throw
            // instead, which ProcessSuccessfulResponse turns into a failed response.
            return response["choices"]?[0]?["message"]?["content"]?.ToString() ?? string.Empty;
        }

        private string ExtractClaudeResponse(string responseJson)
        {
            // Each format is tried in turn and the first non-empty text wins. completion is read
            // only when all the content-based paths give nothing.
            var response = JObject.Parse(responseJson);
            
            // Handle different Claude API response formats
            string content = response["content"]?[0]?["text"]?.ToString();
            
            // Try alternative formats if needed
            if (string.IsNullOrEmpty(content))
            {
                content = response["messages"]?[0]?["content"]?[0]?["text"]?.ToString();
            }
            
            if (string.IsNullOrEmpty(content))
            {
                content = response["message"]?["content"]?[0]?["text"]?.ToString();
            }
            
            // Fallback for direct completion response format
            if (string.IsNullOrEmpty(content))
            {
                var contentArray = response["content"] as JArray;
                if (contentArray != null && contentArray.Count > 0)
                {
                    var firstContent = contentArray[0];
                    if (firstContent["type"]?.ToString() == "text")
                    {
                        content = firstContent["text"]?.ToString();
                    }
                }
            }
            
            // Last resort fallback
            if (string.IsNullOrEmpty(content))
            {
                content = response["completion"]?.ToString();
            }
            
            return content ?? string.Empty;
        }

        private string ExtractGeminiResponse(string responseJson)
        {
            var response = JObject.Parse(responseJson);
            return response["candidates"]?[0]?["content"]?["parts"]?[0]?["text"]?.ToString() ?? string.Empty;
        }

        private string ExtractMistralResponse(string responseJson)
        {
            var response = JObject.Parse(responseJson);
            return response["choices"]?[0]?["message"]?["content"]?.ToString() ?? string.Empty;
        }

        private string ExtractCohereResponse(string responseJson)
        {
            var response = JObject.Parse(responseJson);
            return response["text"]?.ToString() ?? string.Empty;
        }

        private int EstimateTokenCount(string text)
        {
            // Approximately 4 characters per token in English
            if (string.IsNullOrEmpty(text))
                return 0;
                
            // Integer division rounds down: 7 characters count as 1 token, 3 characters as 0.
            return text.Length / 4;
        }

        #endregion
    }

    /// <summary>
    /// Configuration for connecting to and using an API
    /// </summary>
    public class ApiConfiguration
    {
        public string Name { get; set; }
        public string Platform { get; set; }
        public string Model { get; set; }
        public string Url { get; set; }
        public string ApiKey { get; set; }
        public string UserId { get; set; }
        public string TagName { get; set; }
        public decimal Temperature { get; set; } = 0.7m;
        public int MaxTokens { get; set; } = 64000;
        public decimal TopP { get; set; } = 1.0m;
        /// <summary>
        /// TopK is sent only in the Gemini and Cohere bodies.
        /// </summary>
        public int TopK { get; set; } = 40;
        /// <summary>
        /// FrequencyPenalty, PresencePenalty and UserId are sent only in the OpenAI body.
        /// </summary>
        public decimal FrequencyPenalty { get; set; } = 0.0m;
        public decimal PresencePenalty { get; set; } = 0.0m;
    }

    /// <summary>
    /// Response from an API call
    /// </summary>
    public class ApiResponse
    {
        public bool IsSuccessful { get; set; }
        public string Content { get; set; }
        public string Error { get; set; }
        public string ConversationId { get; set; }
        public string RawResponse { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public long ResponseTime { get; set; }
    }

    /// <summary>
    /// Simple DTO for a message in a conversation
    /// </summary>
    public class MessageDto
    {
        /// <summary>
        /// These names are the wire format of each message in the OpenAI and Mistral bodies, which
        /// serialize MessageDto directly.
        /// </summary>
        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }
    }
}

/*
 * Runs the actions queued for a trigger event. Each queued item names a path that resolves to a C#
 * plugin file, a JavaScript file run in the associated web content, a directory walked
 * recursively, or otherwise a program started with the event data as key=value arguments.
 * ProcessSpecificEvents drains consecutive queue heads matching one event name, each after a
 * delay, while ProcessOneSpecificEvents handles only the head item with no delay. Each item gets
 * its own copy of the model's data, so changes a plugin makes stay with that item. Cancellation
 * propagates out, while other failures while processing an item are logged and the item is
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ApplicationClasses;
using MultiDocWebView.Controls;

namespace MultiDocWebView.EventProcessing
{
    public class TriggerEventProcessModel
    {
        /// <summary>
        /// Copied into every item built from this model as ChannelSwitch.
        /// </summary>
        public bool channelSwitch;
        /// <summary>
        /// Has no initializer, so callers must set it before either process method runs.
        /// </summary>
        public Queue<SendEvent> ProcessQueue;
        /// <summary>
        /// Shared starting data; items receive copies, so plugin results never write back into this
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    public class TriggerEventProcessItemModel
    {
        public string FilePath;
        public string EventName;
        public bool ChannelSwitch;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        /// <summary>
        /// Taken from the web content when the item is built, and passed unchanged to directory
        /// children.
        /// </summary>
        internal string WebContentId;
    }

    public class EventProcessor
    {
        private WebContent _webContent;
        /// <summary>
        /// Overwritten by each process call; it only holds the model of the most recent call.
        /// </summary>
        private TriggerEventProcessModel _processModel;

        public EventProcessor(WebContent webContent)
        {
            _webContent = webContent;
        }

        /// <summary>
        /// Process specific events from queue
        /// </summary>
        public async Task ProcessSpecificEvents(TriggerEventProcessModel processModel, string eventName, CancellationToken token)
        {
            // The loop ends either when the queue is empty or at the first head whose event name
            // differs; items queued behind that head wait for a later call.
            _processModel = processModel;
            while (_processModel.ProcessQueue.Count > 0)
            {
                token.ThrowIfCancellationRequested();

                var item = _processModel.ProcessQueue.Peek();
                if (item.EventName != eventName)
                {
                    break;
                }

                // Data is copied per item, so a plugin that changes its item's data cannot affect
                // later items in the queue.
                var processItem = new TriggerEventProcessItemModel
                {
                    FilePath = item.FilePath,
                    ChannelSwitch = processModel.channelSwitch,
                    Data = new Dictionary<string, string>(processModel.Data),
                    EventName = eventName,
                    WebContentId = _webContent?.ID
                };

                try
                {
                    // The item leaves the queue before its delay and action, so a failing item is
                    // not retried, and a cancellation during the wait also drops it.
                    _processModel.ProcessQueue.Dequeue();
                    // Wait before process
                    if (eventName == "NavigationCompleted" && item.Delay == 0)
                    {
                        // A NavigationCompleted item with no delay still waits one second; any
                        // other item waits its Delay in seconds, for example Delay 3 gives 3000 ms
                        // and Delay 0 gives no wait.
                        await Task.Delay(1000, token);
                    }
                    else
                    {
                        await Task.Delay(item.Delay * 1000, token);
                    }
                    await ProcessItem(processItem, token);

                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Logged and skipped, so the remaining matching items still run.
                    Debug.WriteLine($"Error processing event {eventName}: {ex.Message}");
                }
            }
        }
        public async Task<bool> ProcessOneSpecificEvents(TriggerEventProcessModel processModel, string eventName, CancellationToken token)
        {
            _processModel = processModel;
            token.ThrowIfCancellationRequested();
                
                // Peek throws InvalidOperationException on an empty queue, so callers must check
                // the count first.
                var item = _processModel.ProcessQueue.Peek();
                if (item.EventName != eventName)
                {
                // A false result means nothing was run or removed; true means the head item was
                // handled and removed.
                return false;
                }

                var processItem = new TriggerEventProcessItemModel
                {
                    FilePath = item.FilePath,
                    ChannelSwitch = processModel.channelSwitch,
                    Data = new Dictionary<string, string>(processModel.Data),
                    EventName = eventName,
                    WebContentId = _webContent?.ID
                };

                try
                {
                await ProcessItem(processItem, token);
                // Dequeued only after success or an ordinary failure; on cancellation the item
                // stays at the head, so it can be run again.
                _processModel.ProcessQueue.Dequeue();
            }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    _processModel.ProcessQueue.Dequeue();
                    Debug.WriteLine($"Error processing event {eventName}: {ex.Message}");
                }
                
            return true;
        }

        /// <summary>
        /// Process an item based on its file type or path
        /// </summary>
        public async Task ProcessItem(TriggerEventProcessItemModel processItem, CancellationToken cancellationToken)
        {
            // Items with no path are ignored without an error.
            if (string.IsNullOrWhiteSpace(processItem.FilePath)) return;

            cancellationToken.ThrowIfCancellationRequested();

            // Combine with AppFolder if relative path
            if (!Path.IsPathRooted(processItem.FilePath))
            {
                // Relative paths are resolved against GlobalVariable.AppFolder(), so directory
                // entries and the checks below always work with rooted paths.
                processItem.FilePath = Path.Combine(GlobalVariable.AppFolder(), processItem.FilePath);
            }

            // Process file or directory
            if (File.Exists(processItem.FilePath))
            {
                await ProcessFileAsync(processItem, cancellationToken);
            }
            else if (Directory.Exists(processItem.FilePath))
            {
                await ProcessDirectoryAsync(processItem, cancellationToken);
            }
            else
            {
                // Any path that is neither an existing file nor a directory is passed to
                // Process.Start, where the system resolves it as a command, program or document
                // name.
                try
                {
                    // Each data entry goes as one argument, key=value
                    Process.Start(processItem.FilePath,
                        string.Join(" ", processItem.Data.Select(pair => QuoteArgument(pair.Key + "=" + pair.Value))))?.Dispose();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Error starting process: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Quotes an argument so that the started process reads it as one argument (the Windows command line rules)
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            // The result always opens and closes with a quote, so spaces inside the value never
            // split it into two arguments.
            var quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    // Backslashes are counted rather than written at once, because how many to
                    // write depends on what follows them.
                    backslashes++;
                    continue;
                }
                // Backslashes double only before a quote, which itself is escaped
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes).Append(c);
                // Tracing a\"b: "a" is copied, the backslash is counted, the quote gets 1*2+1 = 3
                // backslashes, and the result is "a\\\"b" inside the outer quotes.
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped: C:\dir\
            // becomes "C:\dir\\".
            return quoted.Append('\\', backslashes * 2).Append('"').ToString();
        }

        /// <summary>
        /// Process a file of a supported type
        /// </summary>
        public async Task ProcessFileAsync(TriggerEventProcessItemModel processItem, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Lowercased so that ".CS" and ".Js" match too; files with any other extension are
            // ignored.
            string extension = Path.GetExtension(processItem.FilePath).ToLowerInvariant();

            switch (extension)
            {
                case ".cs":
                    await ProcessCSharpFileAsync(processItem, cancellationToken);
                    break;
                case ".js":
                    // Without a web content there is nowhere to run the script, so the file is
                    // skipped silently.
                    if (_webContent != null)
                    {
                        await ProcessJavaScriptFileAsync(processItem, cancellationToken);
                    }
                    break;
            }
        }

        /// <summary>
        /// Process a C# code file
        /// </summary>
        public async Task ProcessCSharpFileAsync(TriggerEventProcessItemModel processItem, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            ConsoleContent console = ConsoleContent.GetOrCreateConsole(false);

            string code = File.ReadAllText(processItem.FilePath);

            Dictionary<string, string> pluginArgs;
            if (processItem.Data != null)
            {
                // These two entries are written into the item's own data and override any keys
                // with the same names before the plugin sees them.
                processItem.Data["Event"] = processItem.EventName;
                processItem.Data["WebContentId"] = _webContent?.ID;
                pluginArgs = new Dictionary<string, string>(processItem.Data);
            }
            else
            {
                pluginArgs = new Dictionary<string, string>();
            }

            // The plugin receives a copy, so the item's dictionary changes only through the
            // InputData assignment below.
            var executionResult = await console.CompileAndRunPlugin(code, pluginArgs, cancellationToken);

            if (executionResult.Success)
            {
                // Update data
                if (processItem.Data != null)
                {
                    // A successful run replaces the item's data with the plugin's InputData, but
                    // that change stays with this item and is not seen by the queue model or by
                    // sibling directory entries.
                    processItem.Data = new Dictionary<string, string>(executionResult.InputData);
                }
            }
            else
            {
                // The plain exception is caught and logged by the queue methods, which then move
                // on to the next item.
                throw new Exception($"Plugin execution failed: {executionResult.ErrorMessage}");
            }
        }

        /// <summary>
        /// Process a JavaScript file
        /// </summary>
        public async Task ProcessJavaScriptFileAsync(TriggerEventProcessItemModel processItem, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            string script = File.ReadAllText(processItem.FilePath);
            // The whole item is passed along, so the web content can use its data and event name
            // when running the script.
            await _webContent.ExecuteScriptAsync(script, processItem, cancellationToken);
        }

        /// <summary>
        /// Process contents of a directory
        /// </summary>
        public async Task ProcessDirectoryAsync(TriggerEventProcessItemModel processItem, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Process subdirectories and files
            string[] entries = Directory.GetFileSystemEntries(processItem.FilePath);
            foreach (string entry in entries)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Every entry starts from a copy of the directory item's data, so results from one
                // file do not pass to the next.
                var subItem = new TriggerEventProcessItemModel
                {
                    FilePath = entry,
                    Data = new Dictionary<string, string>(processItem.Data),
                    EventName = processItem.EventName,
                    ChannelSwitch = processItem.ChannelSwitch,
                    WebContentId = processItem.WebContentId
                };

                // Going back through ProcessItem means that nested folders recurse and that
                // unsupported files are ignored in the same way as top-level items.
                await ProcessItem(subItem, cancellationToken);
            }
        }
    }
}

/*
 * Walks a directory tree in parallel with a TPL Dataflow ActionBlock, adding one FileEntry per
 * file to Files and reading the text of files whose extension is in the listed set. Each processed
 * directory posts its subdirectories back into the same block. A shared pending-directory counter
 * decides when the walk is done: the block completes when that counter reaches zero. Progress
 * receives the running file count every hundred files, and the cancellation token both cancels the
 * block and makes workers skip their remaining work. Construct the indexer with the token and the
 * progress sink, then await IndexDirectoryDataflowAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace MultiDocWebView.UI.Components
{
    public class FileIndexer
    {
        #region Properties
        public System.Threading.CancellationToken CancellationToken
        {
            get;
            private set;
        }

        public System.IProgress<int> Progress
        {
            get;
            private set;
        }

        public List<FileEntry> Files
        {
            get;
            private set;
        } = new List<FileEntry>();

        /// <summary>
        /// Guards Files, which several worker tasks add to at the same time.
        /// </summary>
        private readonly object _lock = new();

        /// <summary>
        /// Compared against a lowercased extension, so matching ignores case; files with any other
        /// extension are indexed by name only.
        /// </summary>
        private readonly string[] textExtensions = { ".txt", ".json", ".xml", ".html", ".htm", ".css", ".js", ".cs", ".log" };
        #endregion

        #region  Constructors 
        public FileIndexer(
            System.Threading.CancellationToken cancellationToken,
            System.IProgress<int> progress)
        {
            CancellationToken = cancellationToken;
            Progress = progress;
        }
        #endregion

        #region  Methods 
        // The main entry point for dataflow approach
        public async Task IndexDirectoryDataflowAsync(string root)
        {
            int fileCount = 0;
            // Counts directories that have been posted but not yet finished; it starts at one for
            // the root posted below.
            int pendingDirectories = 1; // Start with one

            var dirOptions = new ExecutionDataflowBlockOptions
            {
                CancellationToken = CancellationToken,
                MaxDegreeOfParallelism = Environment.ProcessorCount
            };

            // Declared before it is assigned so that the lambda can post subdirectories to, and
            // complete, the block it belongs to.
            ActionBlock<string> directoryProcessor = null;

            directoryProcessor = new ActionBlock<string>(async dir =>
            {
                try
                {
                    if (CancellationToken.IsCancellationRequested) return;

                    var files = Directory.GetFiles(dir);
                    foreach (var f in files)
                    {
                        if (CancellationToken.IsCancellationRequested) break;

                        string fileName = Path.GetFileName(f);
                        string ext = Path.GetExtension(f).ToLowerInvariant();
                        var fileEntry = new FileEntry(fileName, f);

                        if (textExtensions.Contains(ext))
                        {
                            try
                            {
                                if (ext == ".json")
                                {
                                    using var stream = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                                    using var reader = new StreamReader(stream);
                                    fileEntry.Content = await reader.ReadToEndAsync();
                                    fileEntry.ContentSearched = true;
                                }
                                else
                                {
                                    using var stream = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                                    using var reader = new StreamReader(stream);
                                    fileEntry.Content = await reader.ReadToEndAsync();
                                    fileEntry.ContentSearched = true;
                                }
                            }
                            catch
                            {
                                fileEntry.ContentSearched = false; // Could not read
                            }
                        }

                        lock (_lock) { Files.Add(fileEntry); }
                        // Example: when the 100th and then the 200th file are added across all
                        // workers, the progress sink receives 100 and then 200.
                        int result = Interlocked.Increment(ref fileCount);
                        if (result % 100 == 0)
                            Progress?.Report(result);
                    }

                    var dirs = Directory.GetDirectories(dir);
                    foreach (var subDir in dirs)
                    {
                        // Incremented before posting, so the counter cannot reach zero while a
                        // subdirectory is still queued.
                        Interlocked.Increment(ref pendingDirectories); // Queue up subdir
                        directoryProcessor.Post(subDir);
                    }
                }
                catch (UnauthorizedAccessException) { /* skip */ }
                catch (PathTooLongException) { /* skip */ }
                catch (Exception) { /* skip */ }
                finally
                {
                    // Runs even when a directory throws or returns early on cancellation, so each
                    // processed directory decrements once; the last one to finish completes the
                    // block.
                    if (Interlocked.Decrement(ref pendingDirectories) == 0)
                    {
                        directoryProcessor.Complete();
                    }
                }
            }, dirOptions);

            directoryProcessor.Post(root);

            // Throws OperationCanceledException if the token cancels the block.
            await directoryProcessor.Completion;
        }

        #endregion
    }
}

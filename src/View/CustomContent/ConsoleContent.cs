/*
 * Runs a text console inside a docked tool window: commands typed after the prompt in a
 * RichTextBox are parsed, dispatched to built-in file, script and batch handlers, and answered
 * with colored text appended to the same box. Key handlers keep everything before
 * commandStartPosition read-only, so only the current line can be edited. Every path that runs a
 * command goes through ProcessCommand and reads the shared lastExitCode field, which
 * ProcessCommand resets to 0 and handlers set on failure. While a console is open, Console.Out and
 * Trace text are routed into WriteOutput, and a static activeConsole reference lets static helpers
 * run commands from other code. C# files are compiled with Roslyn into a class implementing
 * IPlugin, with values from open VariableContent windows passed in and written back afterward.
 */
using ApplicationClasses;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using Newtonsoft.Json;
using PluginInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MultiDocWebView
{
    /// <summary>
    /// Docked console window. The command-line state here (history, prompt position, current
    /// directory, last exit code) belongs to each instance, while the Console.Out redirection and
    /// the activeConsole reference are process-wide.
    /// </summary>
    public class ConsoleContent : ToolWindowForConsole
    {
        // Track where the current command line starts
        private int commandStartPosition = 0;

        // Track execution state
        private bool isProcessing = false;

        // Track preferred editor
        private string preferredEditor;

        // Static property to access the singleton instance
        public static ConsoleContent ActiveConsole
        {
            get { return activeConsole; }
            // The setter is private, and within this class only GetOrCreateConsole uses it; the
            // constructor and OnFormClosing write the backing field directly.
            private set { activeConsole = value; }
        }
        
        /// <summary>
        /// Read-only view of the console's working directory. It changes through cd, and for the
        /// length of a script run through DirectoryContext.
        /// </summary>
        public String CurrentDirectory
        {
            get { return currentDirectory; }
        }

        /// <summary>
        /// Backing field for ActiveConsole. Each new instance overwrites it in its constructor, so
        /// the most recently created console is the active one. It is cleared only when that same
        /// instance closes.
        /// </summary>
        private static ConsoleContent activeConsole = null;
        /// <summary>
        /// The writer installed as Console.Out by this instance; it forwards every write to this
        /// console's WriteOutput.
        /// </summary>
        private ConsoleOutputRedirector consoleRedirector;

        // Track command history
        private List<string> commandHistory = new List<string>();
        /// <summary>
        /// Position in commandHistory used by Up and Down. After each executed command it equals
        /// commandHistory.Count, one past the newest entry, so the first Up shows the newest
        /// command. The initial -1 also works: with two entries, Up moves it to -2, it is clamped
        /// to 0, and the oldest entry is shown.
        /// </summary>
        private int historyIndex = -1;

        // Track current directory
        private string currentDirectory = GlobalVariable.BRIRIBEXTempDir;

        // Store last exit code
        private int lastExitCode = 0;

        // Command prompt
        private string currentPrompt = "> ";

        /// <summary>
        /// No designer components are created, so this stays null; Dispose checks for null before
        /// using it.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// The only control. All output is appended here, and the text after commandStartPosition
        /// is the command line being typed.
        /// </summary>
        private RichTextBox richTextBoxConsole;

        /// <summary>
        /// persistData is null for a new console. When a saved layout is restored it carries the
        /// title and history, applied last so they replace the defaults set above.
        /// </summary>
        public ConsoleContent(ConsoleModePersistData persistData = null)
        {
            InitializeComponent();
            new RichTextBoxRightMenuExtension(richTextBoxConsole, true);
            this.TabText = "Console";

            // Set up singleton and redirect Console.Out
            activeConsole = this;
            // Each new console takes over the process-wide Console.Out, so Console.WriteLine from
            // plugin code lands in this window. WriteOutput marshals to the UI thread, so
            // background threads can write too.
            consoleRedirector = new ConsoleOutputRedirector(this);
            Console.SetOut(consoleRedirector);

            // Redirect Debug/Trace output
            if (!Trace.Listeners.OfType<ConsoleTraceListener>().Any())
            {
                // Only one listener of this type is registered per process. Consoles created later
                // reuse the one registered first, which writes Trace text in light blue through
                // the console it was created with.
                Trace.Listeners.Add(new ConsoleTraceListener(this));
            }

            // Detect VSCode or use Notepad
            DetectEditor();

            // Set current directory
            Directory.CreateDirectory(currentDirectory);
            // The process current directory is kept equal to currentDirectory, so relative paths
            // used by scripts and started processes resolve the same way ResolvePath does.
            Environment.CurrentDirectory = currentDirectory;

            // Apply persisted data if loading from file
            if (persistData != null)
            {
                // Overwrites the TabText set above and replaces the empty history with the saved
                // list and index.
                SetPersistString(persistData.Title, persistData.CommandHistory, persistData.HistoryIndex);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only the console that is currently active gives up the singleton and Console.Out.
            // Closing an older instance leaves the newer one's redirection in place.
            if (activeConsole == this)
            {
                // Clearing the field first means static helpers will create a fresh console
                // instead of reusing this closing one.
                activeConsole = null;
                // Restore default Console output when console is closed
                Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Chooses the program EditFile launches. It takes the first existing Code.exe among three
        /// per-user and machine-wide install folders, then the first path the Windows where command
        /// prints for code, then notepad.exe. Any exception while running where is swallowed, so
        /// the search falls through to notepad.exe.
        /// </summary>
        private void DetectEditor()
        {
            // Try to find VSCode
            string[] vscodePaths = new string[]
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "Microsoft VS Code", "Code.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Microsoft VS Code", "Code.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Microsoft VS Code", "Code.exe")
            };

            // Checked in array order, so the per-user install wins over the Program Files copies
            // when several exist.
            foreach (string path in vscodePaths)
            {
                if (File.Exists(path))
                {
                    preferredEditor = path;
                    return;
                }
            }

            // Try to find code in PATH
            try
            {
                Process whichProcess = new Process();
                whichProcess.StartInfo.FileName = "where";
                whichProcess.StartInfo.Arguments = "code";
                whichProcess.StartInfo.RedirectStandardOutput = true;
                whichProcess.StartInfo.UseShellExecute = false;
                whichProcess.StartInfo.CreateNoWindow = true;
                whichProcess.Start();
                string output = whichProcess.StandardOutput.ReadToEnd();
                // ReadToEnd comes before WaitForExit, so the full output is read before waiting
                // for the process to end.
                whichProcess.WaitForExit();

                if (!string.IsNullOrWhiteSpace(output))
                {
                    // where prints one match per line. Only the first line is kept, and Trim
                    // removes the carriage return left over from splitting on the line feed.
                    preferredEditor = output.Split('\n')[0].Trim();
                    return;
                }
            }
            catch { }

            // Fallback to Notepad
            preferredEditor = "notepad.exe";
        }

        private void UpdatePrompt()
        {
            // The interpolation yields the single character ">", without the trailing space of the
            // field's initial "> ", and it does not include the directory.
            currentPrompt = $"{">"}";
        }

        /// <summary>
        /// Runs after each command and when the window loads. It must run on the UI thread, so
        /// calls from other threads are sent over with a blocking Invoke. Because it runs on the UI
        /// thread, WriteOutput appends the prompt immediately and TextLength already includes it
        /// when commandStartPosition is read.
        /// </summary>
        private void ShowPrompt()
        {
            if (richTextBoxConsole.InvokeRequired)
            {
                richTextBoxConsole.Invoke(new Action(() => ShowPrompt()));
                return;
            }

            // Update prompt with current directory
            UpdatePrompt();

            // Write the prompt
            WriteOutput(currentPrompt, Color.Lime);

            // Remember where the command starts (right after prompt)
            commandStartPosition = richTextBoxConsole.TextLength;

            // Move cursor to end
            richTextBoxConsole.SelectionStart = richTextBoxConsole.TextLength;
        }

        /// <summary>
        /// Appends colored text at the end of the box and then restores the user's caret. A caret
        /// that was in old output, before commandStartPosition, goes back to where it was; a caret
        /// that was on the command line goes to the end. Calls from other threads are queued with
        /// BeginInvoke and return before the text is appended.
        /// </summary>
        public void WriteOutput(string text, Color? color = null)
        {
            // Writes made before the window handle exists or after disposal are dropped silently.
            // For this reason the welcome text is written in the Load handler and not in the
            // constructor, and headless use must create the handle first.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            if (richTextBoxConsole.InvokeRequired)
            {
                richTextBoxConsole.BeginInvoke(new Action(() => WriteOutput(text, color)));
                return;
            }

            // Save current selection
            int oldSelectionStart = richTextBoxConsole.SelectionStart;
            // Both the start and the length are saved so a selection made in old output, for
            // example for copying, survives new output.
            int oldSelectionLength = richTextBoxConsole.SelectionLength;

            // Move cursor to end
            richTextBoxConsole.SelectionStart = richTextBoxConsole.TextLength;
            richTextBoxConsole.SelectionLength = 0;

            // Set color and append text
            richTextBoxConsole.SelectionColor = color ?? Color.White;
            // Setting SelectionColor on an empty selection at the end makes AppendText use that
            // color. Resetting it afterwards means characters the user types next appear in the
            // box's default foreground color.
            richTextBoxConsole.AppendText(text);
            richTextBoxConsole.SelectionColor = richTextBoxConsole.ForeColor;

            // Restore selection if it was in the command line
            if (oldSelectionStart < commandStartPosition)
            {
                // The caret was in old output, so it is put back there instead of jumping to the
                // end.
                richTextBoxConsole.SelectionStart = oldSelectionStart;
                richTextBoxConsole.SelectionLength = oldSelectionLength;
            }
            else
            {
                // Otherwise the caret follows the newest text, so typing continues after it.
                richTextBoxConsole.SelectionStart = richTextBoxConsole.TextLength;
            }

            // Scrolls to wherever the caret ended up: the end of the text, or the restored
            // selection in old output.
            richTextBoxConsole.ScrollToCaret();
        }

        /// <summary>
        /// Returns everything typed after the prompt. If the text has become shorter than
        /// commandStartPosition, for example right after Clear emptied the box while the field
        /// still held 40, it returns "" and does not throw from Substring.
        /// </summary>
        private string GetCurrentCommand()
        {
            if (richTextBoxConsole.TextLength < commandStartPosition)
                return "";

            int length = richTextBoxConsole.TextLength - commandStartPosition;
            return richTextBoxConsole.Text.Substring(commandStartPosition, length);
        }

        /// <summary>
        /// Deletes the typed command by replacing the span from commandStartPosition to the end
        /// with nothing. The prompt and earlier output are left in place.
        /// </summary>
        private void ClearCurrentCommand()
        {
            if (richTextBoxConsole.TextLength >= commandStartPosition)
            {
                int length = richTextBoxConsole.TextLength - commandStartPosition;
                richTextBoxConsole.Select(commandStartPosition, length);
                richTextBoxConsole.SelectedText = "";
            }
        }

        private void SetCurrentCommand(string text)
        {
            ClearCurrentCommand();
            // After the clear, the end of the text is commandStartPosition, so AppendText places
            // the history entry directly after the prompt.
            richTextBoxConsole.AppendText(text);
            richTextBoxConsole.SelectionStart = richTextBoxConsole.TextLength;
        }

        /// <summary>
        /// Keeps old output read-only and routes special keys. A navigation key pressed with the
        /// caret in old output passes the first test and continues to the key handling below. Up
        /// and Down there still browse history, Home jumps to the command start, and Left is
        /// suppressed because the caret is before the boundary. Any other key pressed with the
        /// caret in old output is swallowed, and the caret snaps to the end.
        /// </summary>
        private void richTextBoxConsole_KeyDown(object sender, KeyEventArgs e)
        {
            // Allow navigation keys anywhere
            if (richTextBoxConsole.SelectionStart < commandStartPosition &&
                (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                 e.KeyCode == Keys.Up || e.KeyCode == Keys.Down ||
                 e.KeyCode == Keys.Home || e.KeyCode == Keys.End))
            {
                // Allow navigation
            }
            else if (richTextBoxConsole.SelectionStart < commandStartPosition)
            {
                // Prevent editing before command start
                e.Handled = true;
                // SuppressKeyPress also stops the matching KeyPress, so no character is inserted
                // into old output.
                e.SuppressKeyPress = true;
                richTextBoxConsole.SelectionStart = richTextBoxConsole.TextLength;
                return;
            }

            // Handle special keys during processing
            if (isProcessing)
            {
                // While a command runs, every key is swallowed, including Return, so a second
                // command cannot start in the middle of the first.
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                // The key is suppressed so the box inserts no line break; ExecuteCommand writes
                // its own newline.
                e.Handled = true;
                e.SuppressKeyPress = true;
                ExecuteCommand();
            }
            else if (e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // -1 steps toward older entries, and +1 below steps toward newer ones and finally
                // to an empty line.
                NavigateHistory(-1);
            }
            else if (e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                NavigateHistory(1);
            }
            else if (e.KeyCode == Keys.Back)
            {
                // Allow backspace only after command start
                if (richTextBoxConsole.SelectionStart <= commandStartPosition)
                {
                    // Backspace with the caret at the boundary would delete the last prompt
                    // character, so it is swallowed. Only the caret position is checked, not the
                    // selection length.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                // Allow left arrow only after command start
                if (richTextBoxConsole.SelectionStart <= commandStartPosition)
                {
                    // Stops the caret from moving left of the command start. It can still be
                    // placed in old output with the mouse.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            else if (e.KeyCode == Keys.Home)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Home goes to the start of the command, just after the prompt, instead of the
                // start of the visual line.
                richTextBoxConsole.SelectionStart = commandStartPosition;
            }
            else if (e.Control && e.KeyCode == Keys.C)
            {
                // With text selected, Ctrl+C falls through to the box's normal copy. With nothing
                // selected, the typed line is abandoned: it stays visible above the red ^C, is not
                // added to history, and a fresh prompt follows.
                if (richTextBoxConsole.SelectionLength == 0)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    WriteOutput("\n^C\n", Color.Red);
                    ShowPrompt();
                }
            }
            else if (e.Control && e.KeyCode == Keys.L)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // Clear screen
                richTextBoxConsole.Clear();
                // Clear resets the length to 0, so the new prompt also resets commandStartPosition
                // to just after it.
                ShowPrompt();
            }
        }

        /// <summary>
        /// Second guard for character input: a character that reaches KeyPress while the caret is
        /// in old output is discarded, and the caret moves to the end.
        /// </summary>
        private void richTextBoxConsole_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Prevent typing before command start
            if (richTextBoxConsole.SelectionStart < commandStartPosition)
            {
                e.Handled = true;
                richTextBoxConsole.SelectionStart = richTextBoxConsole.TextLength;
            }
        }

        /// <summary>
        /// Moves through history and clamps at both ends. Example with ["ls", "cd .."] and index 2:
        /// Up gives 1 and "cd ..", Up gives 0 and "ls", and another Up is clamped back to 0. Down
        /// goes to 1, then to 2, which equals Count, so the line is cleared; further Down presses
        /// stay at 2 with an empty line.
        /// </summary>
        private void NavigateHistory(int direction)
        {
            if (commandHistory.Count == 0)
                return;

            historyIndex += direction;

            if (historyIndex < 0)
            {
                historyIndex = 0;
            }
            else if (historyIndex >= commandHistory.Count)
            {
                // One past the newest entry means the user has come back to a blank line, which
                // matches the state after a command runs.
                historyIndex = commandHistory.Count;
                SetCurrentCommand("");
                return;
            }

            if (historyIndex < commandHistory.Count)
            {
                SetCurrentCommand(commandHistory[historyIndex]);
            }
        }

        /// <summary>
        /// Handles Enter. It reads and trims the typed line, moves to a new line, and for a
        /// non-empty command appends it to history (repeats are appended again) and runs it. Any
        /// exception is reported in red with exit code 1. A prompt follows every time, even for an
        /// empty line.
        /// </summary>
        private void ExecuteCommand()
        {
            string command = GetCurrentCommand().Trim();

            // Move to new line
            WriteOutput("\n", Color.White);

            if (!string.IsNullOrEmpty(command))
            {
                commandHistory.Add(command);
                // Resets navigation so the next Up starts from the command just run.
                historyIndex = commandHistory.Count;

                // Set before running and cleared in finally, so an exception from a command cannot
                // leave the key handler locked.
                isProcessing = true;
                try
                {
                    ProcessCommand(command);
                }
                catch (Exception ex)
                {
                    WriteOutput($"Error: {ex.Message}\n", Color.Red);
                    lastExitCode = 1;
                }
                finally
                {
                    isProcessing = false;
                }
            }

            ShowPrompt();
        }

        /// <summary>
        /// Central dispatcher used by Enter, batch files, conditional chains and the public
        /// ExecuteCommand methods. Only the first token is lowercased, so "LS" and "ls" are the
        /// same command, while arguments keep their case. lastExitCode is reset here, and each
        /// handler sets it to nonzero on failure, which is how every caller learns the result.
        /// </summary>
        private void ProcessCommand(string command)
        {
            string[] parts = ParseCommand(command);
            // Only a string of spaces parses to no tokens. This happens with an empty segment,
            // such as the middle of "a &&  && b", and then lastExitCode keeps the value left by
            // the previous command.
            if (parts.Length == 0) return;

            string cmd = parts[0].ToLower();
            lastExitCode = 0; // Reset before command execution

            switch (cmd)
            {
                case "help":
                    ShowHelp();
                    break;

                case "clear":
                case "cls":
                    // commandStartPosition keeps its old value here. The ShowPrompt that follows
                    // Enter resets it, and GetCurrentCommand copes with the shorter text until
                    // then.
                    richTextBoxConsole.Clear();
                    break;

                case "cd":
                    ChangeDirectory(parts);
                    break;

                case "pwd":
                    WriteOutput($"{currentDirectory}\n", Color.White);
                    break;

                case "dir":
                case "ls":
                    ListDirectory(parts);
                    break;

                case "open":
                    OpenExplorer(parts);
                    break;

                case "run":
                    // The path is required. For a .cs file, all words after it become a single
                    // args[0], so "run t.cs hello world" gives ["hello world"]. For a .js file,
                    // the same joined text is passed as text. Because ParseCommand split on spaces
                    // and removed quotes, runs of spaces between words shrink to one.
                    if (parts.Length < 2)
                    {
                        WriteOutput("Usage: run <path_to_file> <text>\n", Color.Yellow);
                        lastExitCode = 1;
                    }
                    else
                    {
                        string runFilePath = ResolvePath(parts[1]);
                        // The extension is compared in lowercase, so "Test.CS" runs as C#. Any
                        // other extension, including none, is rejected with exit code 1.
                        string extension = Path.GetExtension(runFilePath).ToLowerInvariant();
                        
                        if (extension == ".cs")
                        {
                            // Join all remaining parts as one argument
                            string[] args = parts.Length > 2 ? new[] { string.Join(" ", parts.Skip(2)) } : new string[0];
                            RunScript(runFilePath, args);
                        }
                        else if (extension == ".js")
                        {
                            // Join all remaining parts as one argument
                            string text = parts.Length > 2 ? string.Join(" ", parts.Skip(2)) : "";
                            RunJavaScript(runFilePath, text);
                        }
                        else
                        {
                            WriteOutput($"Unsupported file type: {extension}\n", Color.Yellow);
                            lastExitCode = 1;
                        }
                    }
                    break;

                case "batch":
                    if (parts.Length < 2)
                    {
                        WriteOutput("Usage: batch <batch_file.txt>\n", Color.Yellow);
                        lastExitCode = 1;
                    }
                    else
                    {
                        // Relative batch paths resolve against the console's current directory,
                        // not the folder of the file being run.
                        string batchFilePath = ResolvePath(parts[1]);
                        RunBatchFile(batchFilePath);
                    }
                    break;

                case "edit":
                    if (parts.Length < 2)
                    {
                        WriteOutput("Usage: edit <file_path>\n", Color.Yellow);
                        lastExitCode = 1;
                    }
                    else
                    {
                        string editFilePath = ResolvePath(parts[1]);
                        // The editor is started from here and the console does not wait for it, so
                        // the exit code shows only whether the launch succeeded.
                        EditFile(editFilePath);
                    }
                    break;

                case "cat":
                    if (parts.Length < 2)
                    {
                        WriteOutput("Usage: cat <textfile>\n", Color.Yellow);
                        lastExitCode = 1;
                    }
                    else
                    {
                        string catFilePath = ResolvePath(parts[1]);
                        CatFile(catFilePath);
                    }
                    break;

                case "history":
                    ShowHistory();
                    break;

                case "echo":
                    // Output is rebuilt from parsed tokens, so quote marks disappear and unquoted
                    // spaces shrink to one: echo "a  b"   c prints "a  b c".
                    WriteOutput(string.Join(" ", parts.Skip(1)) + "\n", Color.White);
                    break;

                case "exit":
                case "quit":
                    // In a batch file a line that is exactly "exit" is handled before reaching
                    // this dispatcher. Other forms, such as "exit 1" or the second part of "ls &&
                    // exit", arrive here and close the console window.
                    this.Close();
                    break;

                default:
                    // The lowercased name is echoed back, so "LSX" is reported as 'lsx'.
                    WriteOutput($"Unknown command: '{cmd}'. Type 'help' for available commands.\n", Color.Yellow);
                    lastExitCode = 1;
                    break;
            }
        }

        private void RunBatchFile(string batchFilePath)
        {
            if (!File.Exists(batchFilePath))
            {
                WriteOutput($"Batch file not found: {batchFilePath}\n", Color.Red);
                lastExitCode = 1;
                return;
            }

            try
            {
                WriteOutput($"Executing batch file: {Path.GetFileName(batchFilePath)}\n", Color.Cyan);
                WriteOutput(new string('-', 60) + "\n", Color.Gray);

                string[] lines = File.ReadAllLines(batchFilePath);
                int lineNumber = 0;
                int executedCommands = 0;
                int failedCommands = 0;
                bool echoOn = true;

                // Store variables
                Dictionary<string, string> variables = new Dictionary<string, string>();

                // Add built-in variables
                variables["CD"] = currentDirectory;
                // These are captured once at the start, so %CD% keeps expanding to the starting
                // folder even after a cd in the batch.
                variables["USERPROFILE"] = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                variables["TEMP"] = Path.GetTempPath();

                foreach (string line in lines)
                {
                    lineNumber++;
                    string trimmedLine = line.Trim();

                    // Skip empty lines and comments
                    if (string.IsNullOrWhiteSpace(trimmedLine) || 
                        trimmedLine.StartsWith("#") || 
                        trimmedLine.StartsWith("//") ||
                        trimmedLine.StartsWith("REM ", StringComparison.OrdinalIgnoreCase))
                    {
                        // REM is recognised only when followed by a space, so a bare "REM" line
                        // falls through and is reported as an unknown command.
                        continue;
                    }

                    // Replace variables (%VAR%)
                    trimmedLine = ReplaceVariables(trimmedLine, variables);

                    // Handle @echo off
                    if (trimmedLine.Equals("@echo off", StringComparison.OrdinalIgnoreCase))
                    {
                        // The echo directives are matched exactly after trimming, ignoring case.
                        // "@echo  off" with two spaces is not recognised and goes on to
                        // ProcessCommand.
                        echoOn = false;
                        continue;
                    }
                    if (trimmedLine.Equals("@echo on", StringComparison.OrdinalIgnoreCase))
                    {
                        echoOn = true;
                        continue;
                    }

                    // Show command if echo is on
                    if (echoOn)
                    {
                        // The original line number is shown. Skipped comment lines still count, so
                        // the number matches the file.
                        WriteOutput($"[{lineNumber}] ", Color.Gray);
                        WriteOutput(trimmedLine + "\n", Color.White);
                    }

                    // Handle exit
                    if (trimmedLine.Equals("exit", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the bare word stops the batch. Lines with more text after it go to
                        // ProcessCommand, where the word closes the console window.
                        WriteOutput("Batch execution stopped by exit command.\n", Color.Yellow);
                        break;
                    }

                    // Handle set command
                    if (trimmedLine.StartsWith("set ", StringComparison.OrdinalIgnoreCase))
                    {
                        // set is checked before the operators, so "set A=1 && ls" stores "1 && ls"
                        // as the value of A and runs nothing.
                        SetVariable(trimmedLine, variables);
                        continue;
                    }

                    // Handle pause
                    if (trimmedLine.StartsWith("pause", StringComparison.OrdinalIgnoreCase))
                    {
                        // No input is awaited. "pause Press key" prints "Press key", and a bare
                        // "pause" prints the default text. Any line starting with the five letters
                        // matches, including words that only begin with them.
                        string pauseMessage = trimmedLine.Length > 5 ? trimmedLine.Substring(5).Trim() : "Paused - execution will continue automatically in batch mode";
                        WriteOutput(pauseMessage + "\n", Color.Yellow);
                        continue;
                    }

                    // Handle call (run another batch)
                    if (trimmedLine.StartsWith("call ", StringComparison.OrdinalIgnoreCase))
                    {
                        // The path after "call " is resolved against currentDirectory. This can
                        // differ from the caller's folder after a cd in the batch.
                        string callFile = ResolvePath(trimmedLine.Substring(5).Trim());
                        WriteOutput($"\nCalling sub-batch: {Path.GetFileName(callFile)}\n", Color.Cyan);
                        // The sub-file runs recursively with its own summary. Its counts are not
                        // added to this file's totals, and its exit, or a stop caused by || exit,
                        // ends only the sub-file before control returns here.
                        RunBatchFile(callFile);
                        WriteOutput($"Returned from: {Path.GetFileName(callFile)}\n\n", Color.Cyan);
                        continue;
                    }

                    // Handle && and || operators
                    if (trimmedLine.Contains(" && ") || trimmedLine.Contains(" || "))
                    {
                        // A ' || exit' failure throws out of this call. The exception is not
                        // caught inside the loop, so it reaches the outer catch, which ends the
                        // whole file without a summary.
                        ExecuteConditionalCommand(trimmedLine, ref executedCommands, ref failedCommands);
                        WriteOutput("\n", Color.White);
                        continue;
                    }

                    // Execute normal command
                    try
                    {
                        // Most handlers catch their own errors and report them through
                        // lastExitCode, so a failure is usually detected by the check below, not
                        // by the catch.
                        ProcessCommand(trimmedLine);
                        executedCommands++;

                        // Count the command as failed if it returned a non-zero exit code
                        if (lastExitCode != 0)
                        {
                            // A nonzero exit code is counted but does not stop the batch.
                            failedCommands++;
                            // Don't stop automatically, user can use || exit for that
                        }
                    }
                    catch (Exception ex)
                    {
                        // Counts the failure and carries on with the next line.
                        failedCommands++;
                        lastExitCode = 1;
                        WriteOutput($"Error executing line {lineNumber}: {ex.Message}\n", Color.Red);
                        WriteOutput($"Continue with next command...\n", Color.Yellow);
                    }

                    WriteOutput("\n", Color.White);
                }

                // Summary
                WriteOutput(new string('-', 60) + "\n", Color.Gray);
                WriteOutput($"Batch execution completed.\n", Color.Cyan);
                WriteOutput($"  Executed: {executedCommands} command(s)\n", Color.White);
                // The summary reports only counts; lastExitCode is left as the last command set
                // it.
                if (failedCommands > 0)
                {
                    WriteOutput($"  Failed: {failedCommands} command(s)\n", Color.Red);
                }
                else
                {
                    WriteOutput($"  All commands completed successfully.\n", Color.Lime);
                }
            }
            catch (Exception ex)
            {
                // Reached when the file cannot be read or when a ' || exit' chain throws. The
                // batch stops there.
                WriteOutput($"Error reading batch file: {ex.Message}\n", Color.Red);
                lastExitCode = 1;
            }
        }

        /// <summary>
        /// Handles three line shapes, checked in this order: ' || exit', a chain joined by '
        /// &amp;&amp; ', and alternatives joined by ' || '. Operators do not combine: in "a
        /// &amp;&amp; b || c" the &amp;&amp; branch is taken, and "b || c" is passed whole to
        /// ProcessCommand as one command named b. Counts are returned to RunBatchFile through the
        /// ref parameters.
        /// </summary>
        private void ExecuteConditionalCommand(string line, ref int executedCommands, ref int failedCommands)
        {
            // Handle || exit
            if (line.Contains(" || exit"))
            {
                // Only the text before the first ' || exit' runs; anything after it is ignored.
                // Example: "run build.cs || exit" runs "run build.cs" and stops the batch if it
                // ends nonzero.
                string mainCommand = line.Substring(0, line.IndexOf(" || exit")).Trim();
                try
                {
                    ProcessCommand(mainCommand);
                    executedCommands++;
                    if (lastExitCode != 0)
                    {
                        failedCommands++;
                        WriteOutput("Command failed. Stopping batch execution (|| exit).\n", Color.Red);
                        // Throwing is the signal that stops the batch. The catch below reports it,
                        // marks the command as failed and rethrows it to RunBatchFile.
                        throw new Exception("Batch execution stopped by || exit");
                    }
                }
                catch (Exception ex)
                {
                    failedCommands++;
                    lastExitCode = 1;
                    WriteOutput($"Error: {ex.Message}\n", Color.Red);
                    throw;
                }
                return;
            }

            // Handle && (and)
            if (line.Contains(" && "))
            {
                // Example "a && b && c": b runs only if a leaves lastExitCode at 0, and c only if
                // b does too. The first failure skips the rest of the chain.
                string[] commands = line.Split(new[] { " && " }, StringSplitOptions.None);
                bool shouldContinue = true;

                foreach (string cmd in commands)
                {
                    if (!shouldContinue)
                        break;

                    try
                    {
                        ProcessCommand(cmd.Trim());
                        executedCommands++;

                        if (lastExitCode != 0)
                        {
                            failedCommands++;
                            shouldContinue = false;
                            WriteOutput($"Command failed, skipping remaining commands in chain.\n", Color.Yellow);
                        }
                    }
                    catch (Exception ex)
                    {
                        failedCommands++;
                        lastExitCode = 1;
                        shouldContinue = false;
                        WriteOutput($"Error: {ex.Message}\n", Color.Red);
                        WriteOutput($"Skipping remaining commands in chain.\n", Color.Yellow);
                    }
                }
                return;
            }

            // Handle || (or)
            if (line.Contains(" || "))
            {
                // Example "x || y || z": if x ends nonzero, y runs; if y succeeds, z is skipped.
                // Every failed alternative is counted, even when a later one succeeds.
                string[] commands = line.Split(new[] { " || " }, StringSplitOptions.None);
                bool executed = false;

                foreach (string cmd in commands)
                {
                    if (executed)
                        break;

                    try
                    {
                        ProcessCommand(cmd.Trim());
                        executedCommands++;

                        if (lastExitCode == 0)
                        {
                            executed = true;
                        }
                        else
                        {
                            failedCommands++;
                            WriteOutput($"Command failed, trying next alternative...\n", Color.Yellow);
                        }
                    }
                    catch (Exception ex)
                    {
                        failedCommands++;
                        lastExitCode = 1;
                        WriteOutput($"Error: {ex.Message}\n", Color.Red);
                        WriteOutput($"Trying next alternative...\n", Color.Yellow);
                    }
                }
            }
        }

        /// <summary>
        /// Batch variables are replaced first by literal %NAME% text, matching case exactly.
        /// Environment.ExpandEnvironmentVariables then expands any remaining %NAME%, and unknown
        /// names stay as typed. With OUTPUT=bin, "cd %OUTPUT%" becomes "cd bin".
        /// </summary>
        private string ReplaceVariables(string line, Dictionary<string, string> variables)
        {
            // Replace %VAR% with actual values
            foreach (var variable in variables)
            {
                line = line.Replace($"%{variable.Key}%", variable.Value);
            }

            // Also support environment variables
            line = Environment.ExpandEnvironmentVariables(line);

            return line;
        }

        /// <summary>
        /// Called only for lines starting with "set ". The four characters are cut off, and the
        /// rest is split at the first '=' only, so "set U=a=b" stores "a=b" under U. A line without
        /// '=' is ignored without any message.
        /// </summary>
        private void SetVariable(string line, Dictionary<string, string> variables)
        {
            // set VAR=value
            string[] parts = line.Substring(4).Split(new[] { '=' }, 2);
            if (parts.Length == 2)
            {
                string varName = parts[0].Trim();
                string varValue = parts[1].Trim();

                // Remove quotes if present
                if (varValue.StartsWith("\"") && varValue.EndsWith("\""))
                {
                    // Surrounding double quotes are removed only when present at both ends, so
                    // "set P="x y"" stores x y.
                    varValue = varValue.Substring(1, varValue.Length - 2);
                }

                variables[varName] = varValue;
                WriteOutput($"Variable set: {varName} = {varValue}\n", Color.Gray);
            }
        }

        /// <summary>
        /// Rooted paths are returned unchanged. Relative ones are joined to currentDirectory and
        /// normalised: with C:\work as the current directory, "..\x.txt" becomes C:\x.txt.
        /// </summary>
        private string ResolvePath(string path)
        {
            // If path is absolute, return as-is
            if (Path.IsPathRooted(path))
            {
                return path;
            }

            // Otherwise, resolve relative to current directory
            return Path.GetFullPath(Path.Combine(currentDirectory, path));
        }

        /// <summary>
        /// Without an argument it prints the directory, like pwd. A literal "..", "~" or
        /// "%USERPROFILE%" is handled directly; anything else is resolved and must exist. Each
        /// change updates both currentDirectory and the process directory. "cd .." at a drive root
        /// only prints a message and leaves the exit code at 0.
        /// </summary>
        private void ChangeDirectory(string[] parts)
        {
            if (parts.Length < 2)
            {
                WriteOutput($"{currentDirectory}\n", Color.White);
                return;
            }

            string targetPath = parts[1];

            // Only the exact text ".." takes this branch. Forms like "..\.." go through
            // ResolvePath further down.
            if (targetPath == "..")
            {
                DirectoryInfo parent = Directory.GetParent(currentDirectory);
                if (parent != null)
                {
                    currentDirectory = parent.FullName;
                    Environment.CurrentDirectory = currentDirectory;
                    WriteOutput($"Changed to: {currentDirectory}\n", Color.Cyan);
                }
                else
                {
                    WriteOutput("Already at root directory.\n", Color.Yellow);
                }
            }
            else if (targetPath == ".")
            {
                // Stay in current directory
            }
            else if (targetPath == "~" || targetPath == "%USERPROFILE%")
            {
                currentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                Environment.CurrentDirectory = currentDirectory;
                WriteOutput($"Changed to: {currentDirectory}\n", Color.Cyan);
            }
            else
            {
                try
                {
                    string fullPath = ResolvePath(targetPath);
                    if (Directory.Exists(fullPath))
                    {
                        currentDirectory = fullPath;
                        Environment.CurrentDirectory = currentDirectory;
                        WriteOutput($"Changed to: {currentDirectory}\n", Color.Cyan);
                    }
                    else
                    {
                        WriteOutput($"Directory not found: {fullPath}\n", Color.Red);
                        lastExitCode = 1;
                    }
                }
                catch (Exception ex)
                {
                    WriteOutput($"Error: {ex.Message}\n", Color.Red);
                    lastExitCode = 1;
                }
            }
        }

        /// <summary>
        /// Lists the current or a given folder: subfolders first in yellow, then files with a
        /// right-aligned size column 14 characters wide, then the counts. A missing folder or an
        /// access error sets exit code 1.
        /// </summary>
        private void ListDirectory(string[] parts)
        {
            string pathToList = currentDirectory;

            if (parts.Length > 1)
            {
                pathToList = ResolvePath(parts[1]);
            }

            try
            {
                if (!Directory.Exists(pathToList))
                {
                    WriteOutput($"Directory not found: {pathToList}\n", Color.Red);
                    lastExitCode = 1;
                    return;
                }

                WriteOutput($"\nDirectory of {pathToList}\n\n", Color.Cyan);

                // List directories first
                string[] directories = Directory.GetDirectories(pathToList);
                foreach (string dir in directories)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(dir);
                    string lastModified = dirInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm");
                    WriteOutput($"{lastModified}    <DIR>          {dirInfo.Name}\n", Color.Yellow);
                }

                // Then list files
                string[] files = Directory.GetFiles(pathToList);
                foreach (string file in files)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    string lastModified = fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm");
                    string size = FormatFileSize(fileInfo.Length);
                    WriteOutput($"{lastModified}    {size,14} {fileInfo.Name}\n", Color.White);
                }

                int totalItems = directories.Length + files.Length;
                WriteOutput($"\n{directories.Length} Dir(s), {files.Length} File(s), {totalItems} Total\n", Color.Gray);
            }
            catch (Exception ex)
            {
                WriteOutput($"Error listing directory: {ex.Message}\n", Color.Red);
                lastExitCode = 1;
            }
        }

        /// <summary>
        /// An existing folder opens in Explorer, and an existing file opens its folder with the
        /// file selected. The path is quoted so spaces survive.
        /// </summary>
        private void OpenExplorer(string[] parts)
        {
            string pathToOpen = currentDirectory;

            if (parts.Length > 1)
            {
                pathToOpen = ResolvePath(parts[1]);
            }

            try
            {
                if (Directory.Exists(pathToOpen))
                {
                    WriteOutput($"Opening Explorer at: {pathToOpen}\n", Color.Cyan);
                    Process.Start("explorer.exe", $"\"{pathToOpen}\"");
                }
                else if (File.Exists(pathToOpen))
                {
                    WriteOutput($"Opening Explorer and selecting: {Path.GetFileName(pathToOpen)}\n", Color.Cyan);
                    Process.Start("explorer.exe", $"/select,\"{pathToOpen}\"");
                }
                else
                {
                    WriteOutput($"Path not found: {pathToOpen}\n", Color.Red);
                    lastExitCode = 1;
                }
            }
            catch (Exception ex)
            {
                WriteOutput($"Error opening Explorer: {ex.Message}\n", Color.Red);
                lastExitCode = 1;
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or TB is reached, then formats with at
        /// most two decimals. Examples: 1023 gives "1023 B", 1536 gives "1.5 KB", 1048576 gives "1
        /// MB".
        /// </summary>
        private string FormatFileSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            double len = bytes;
            int order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }
            return $"{len:0.##} {sizes[order]}";
        }

        /// <summary>
        /// A missing file only produces a warning, and the launch goes ahead with the quoted path.
        /// The result depends on the program chosen by DetectEditor.
        /// </summary>
        private void EditFile(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    WriteOutput($"File not found: {filePath}\n", Color.Yellow);
                    WriteOutput("Create new file? (The editor will create it)\n", Color.Yellow);
                }

                WriteOutput($"Opening {Path.GetFileName(filePath)} in {Path.GetFileName(preferredEditor)}...\n", Color.Cyan);

                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = preferredEditor,
                    Arguments = $"\"{filePath}\"",
                    UseShellExecute = true
                };

                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                WriteOutput($"Error opening editor: {ex.Message}\n", Color.Red);
                WriteOutput($"Editor path: {preferredEditor}\n", Color.Gray);
                lastExitCode = 1;
            }
        }

        /// <summary>
        /// Prints a text file in one write between header and footer lines. Above 1048576 bytes (1
        /// MiB) it first asks for confirmation: a 2,621,440-byte file is reported as 2.50 MB. Any
        /// answer other than y or yes, in any case, cancels with exit code 0.
        /// </summary>
        private void CatFile(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    WriteOutput($"File not found: {filePath}\n", Color.Red);
                    lastExitCode = 1;
                    return;
                }

                // Check file size
                FileInfo fileInfo = new FileInfo(filePath);
                long fileSize = fileInfo.Length;

                if (fileSize > 1048576) // 1 MB
                {
                    double fileSizeMB = fileSize / (1024.0 * 1024.0);
                    WriteOutput($"Warning: File size is {fileSizeMB:F2} MB (larger than 1 MB).\n", Color.Yellow);
                    WriteOutput("Do you really want to display this file? (y/n): ", Color.Yellow);

                    // Wait for user input
                    string response = GetUserResponse();

                    // GetUserResponse returns "" when nothing was typed, so pressing Enter alone
                    // cancels.
                    if (response.ToLower() != "y" && response.ToLower() != "yes")
                    {
                        WriteOutput("Operation cancelled.\n", Color.Gray);
                        lastExitCode = 0;
                        return;
                    }
                    WriteOutput("\n", Color.White);
                }

                // Read and display file content
                WriteOutput($"\n--- Content of {Path.GetFileName(filePath)} ---\n", Color.Cyan);

                string content = File.ReadAllText(filePath);
                WriteOutput(content, Color.White);

                // Add newline if content doesn't end with one
                if (!content.EndsWith("\n"))
                {
                    WriteOutput("\n", Color.White);
                }

                WriteOutput($"--- End of file ({FormatFileSize(fileSize)}) ---\n", Color.Cyan);
                lastExitCode = 0;
            }
            catch (Exception ex)
            {
                WriteOutput($"Error reading file: {ex.Message}\n", Color.Red);
                lastExitCode = 1;
            }
        }

        /// <summary>
        /// Blocks its caller on the UI thread in a loop that pumps messages with
        /// Application.DoEvents every 10 ms. It waits until a Return reaches the temporary handler,
        /// which trims the text typed after responseStartPosition, stores it and unhooks itself. It
        /// returns "" when nothing was typed.
        /// </summary>
        private string GetUserResponse()
        {
            // Store the response
            string response = "";
            bool responseReceived = false;

            // Save current command start position
            int responseStartPosition = richTextBoxConsole.TextLength;

            // Temporary key handler to capture response
            KeyEventHandler tempKeyHandler = null;
            // The handler is declared first and assigned afterwards so the lambda can remove
            // itself from KeyDown.
            tempKeyHandler = (sender, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;

                    // Capture the response
                    int responseLength = richTextBoxConsole.TextLength - responseStartPosition;
                    if (responseLength > 0)
                    {
                        response = richTextBoxConsole.Text.Substring(responseStartPosition, responseLength).Trim();
                    }

                    responseReceived = true;
                    richTextBoxConsole.KeyDown -= tempKeyHandler;
                }
                else if (e.KeyCode == Keys.Back)
                {
                    // Stops Backspace from deleting the question text in front of the answer.
                    if (richTextBoxConsole.SelectionStart <= responseStartPosition)
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            };

            // Hook in the temporary handler
            richTextBoxConsole.KeyDown += tempKeyHandler;

            // Wait for response
            while (!responseReceived)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            return response;
        }

        /// <summary>
        /// Each token is either a double-quoted run with at least one character inside, or a run of
        /// non-space characters; surrounding quotes are then trimmed. Example: cd "C:\My Docs"
        /// gives ["cd", "C:\My Docs"]. An empty pair "" is matched as ordinary characters and
        /// becomes "".
        /// </summary>
        private string[] ParseCommand(string command)
        {
            // Simple command parser that handles quoted arguments
            var matches = Regex.Matches(command, @"[\""].+?[\""]|[^ ]+");
            return matches.Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
        }

        /// <summary>
        /// Static text only. Parsing does not depend on it, so commands added to ProcessCommand or
        /// RunBatchFile appear here only if written in.
        /// </summary>
        private void ShowHelp()
        {
            WriteOutput("Available commands:\n", Color.Cyan);
            WriteOutput("\nFile System:\n", Color.Yellow);
            WriteOutput("  cd <directory>                    - Change current directory\n", Color.White);
            WriteOutput("  cd ..                             - Go to parent directory\n", Color.White);
            WriteOutput("  cd ~                              - Go to user home directory\n", Color.White);
            WriteOutput("  pwd                               - Print working directory\n", Color.White);
            WriteOutput("  ls [path], dir [path]             - List directory contents\n", Color.White);
            WriteOutput("  open [path]                       - Open Explorer at path (current dir if omitted)\n", Color.White);
            WriteOutput("  edit <file>                       - Open file in editor (VSCode or Notepad)\n", Color.White);
            WriteOutput("  cat <file>                        - Display file contents\n", Color.White);
            WriteOutput("                                      (warns if file > 1 MB)\n", Color.Gray);
            WriteOutput("\nProgram Execution:\n", Color.Yellow);
            WriteOutput("  run <file.cs> <text>              - Run a C# script file with text as args[0]\n", Color.White);
            WriteOutput("                                      If no text provided, args will be empty\n", Color.Gray);
            WriteOutput("                                      Console.WriteLine() outputs to console\n", Color.Gray);
            WriteOutput("                                      Debug.WriteLine() outputs to console\n", Color.Gray);
            WriteOutput("  run <file.js> <text>              - Run a javascript file with text as ^text^\n", Color.White);
            WriteOutput("                                      Arg is optional\n", Color.Gray);
            WriteOutput("  batch <batch_file.txt>            - Main commands from a batch file\n", Color.White);
            WriteOutput("\nBatch File Features:\n", Color.Yellow);
            WriteOutput("  # or // or REM                    - Comments (ignored)\n", Color.White);
            WriteOutput("  @echo off / @echo on              - Control command echo\n", Color.White);
            WriteOutput("  set VAR=value                     - Set variable\n", Color.White);
            WriteOutput("  %VAR%                             - Use variable\n", Color.White);
            WriteOutput("  command1 && command2              - Main command2 only if command1 succeeds\n", Color.White);
            WriteOutput("  command1 || command2              - Main command2 only if command1 fails\n", Color.White);
            WriteOutput("  command || exit                   - Stop batch if command fails\n", Color.White);
            WriteOutput("  call other.txt                    - Main another batch file\n", Color.White);
            WriteOutput("  pause [message]                   - Show pause message (auto-continues in batch)\n", Color.White);
            WriteOutput("  exit                              - Stop batch execution\n", Color.White);
            WriteOutput("\nConsole:\n", Color.Yellow);
            WriteOutput("  help                              - Show this help message\n", Color.White);
            WriteOutput("  clear, cls                        - Clear console screen\n", Color.White);
            WriteOutput("  history                           - Show command history\n", Color.White);
            WriteOutput("  echo <text>                       - Print text to console\n", Color.White);
            WriteOutput("  exit, quit                        - Close console window\n", Color.White);
            WriteOutput("\nKeyboard shortcuts:\n", Color.Cyan);
            WriteOutput("  Ctrl+L                            - Clear screen\n", Color.White);
            WriteOutput("  Ctrl+C                            - Cancel current line\n", Color.White);
            WriteOutput("  Up/Down arrows                    - Navigate command history\n", Color.White);
            WriteOutput("\nExamples:\n", Color.Cyan);
            WriteOutput("  cd C:\\temp\n", Color.Gray);
            WriteOutput("  ls\n", Color.Gray);
            WriteOutput("  open\n", Color.Gray);
            WriteOutput("  edit code.cs\n", Color.Gray);
            WriteOutput("  run test.cs hello world\n", Color.Gray);
            WriteOutput("  run test.cs\n", Color.Gray);
            WriteOutput("\nBatch file example (build.txt):\n", Color.Cyan);
            WriteOutput("  @echo off\n", Color.Gray);
            WriteOutput("  # Build script\n", Color.Gray);
            WriteOutput("  set OUTPUT=bin\n", Color.Gray);
            WriteOutput("  cd %OUTPUT%\n", Color.Gray);
            WriteOutput("  run compile.cs || exit\n", Color.Gray);
            WriteOutput("  run test.cs && echo Tests passed!\n", Color.Gray);
        }

        /// <summary>
        /// Entries are numbered from 1 in a right-aligned field four characters wide, oldest first.
        /// </summary>
        private void ShowHistory()
        {
            if (commandHistory.Count == 0)
            {
                WriteOutput("No command history.\n", Color.Gray);
                return;
            }

            WriteOutput("Command history:\n", Color.Cyan);
            for (int i = 0; i < commandHistory.Count; i++)
            {
                WriteOutput($"  {i + 1,4}: {commandHistory[i]}\n", Color.White);
            }
        }

        /// <summary>
        /// The input dictionary starts empty, and CompileAndRunPlugin fills it from open variable
        /// windows. The plugin's return code becomes lastExitCode, which ExecuteScriptFile reports.
        /// CompileAndRunPlugin contains no await, so this chain completes before the call returns.
        /// A compile failure returns -1, which is reported as "exit code: -1".
        /// </summary>
        private async Task RunScript(string filePath, string[] args)
        {
            await ExecuteScriptFile(filePath, async () =>
            {
                string programCode = File.ReadAllText(filePath);
                Dictionary<string, string> inputData = new Dictionary<string, string>();

                CancellationToken cancellationToken = CancellationToken.None;
                lastExitCode = (await CompileAndRunPlugin(programCode, inputData, cancellationToken)).ExitCode;
            });
        }

        /// <summary>
        /// The file text and the argument go to ExecuteScript on every open WebContent form. With
        /// no such form open, nothing runs, yet success is still reported because lastExitCode
        /// keeps the 0 set by ProcessCommand.
        /// </summary>
        private async Task RunJavaScript(string filePath, string text)
        {
            await ExecuteScriptFile(filePath, () =>
            {
                string programCode = File.ReadAllText(filePath);
                foreach (WebContent webContent in Application.OpenForms.OfType<WebContent>())
                {
                    webContent.ExecuteScript(programCode, text);
                }
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Checks that the file exists, runs the action with the directory switched to the script's
        /// folder, and then reports by lastExitCode. Any exception from the action, including a
        /// cancellation rethrown by CompileAndRunPlugin, ends up as "Execution failed" with exit
        /// code 1. The directory is restored before that message.
        /// </summary>
        private async Task ExecuteScriptFile(string filePath, Func<Task> executeAction)
        {
            if (!File.Exists(filePath))
            {
                WriteOutput($"File not found: {filePath}\n", Color.Red);
                lastExitCode = 1;
                return;
            }

            try
            {
                using (new DirectoryContext(this, filePath))
                {
                    await executeAction();
                }
                WriteOutput(lastExitCode == 0
                    ? "Execution completed successfully.\n"
                    : $"Execution completed with exit code: {lastExitCode}\n",
                    lastExitCode == 0 ? Color.Lime : Color.Yellow);
            }
            catch (Exception ex)
            {
                WriteOutput($"Execution failed: {ex.Message}\n", Color.Red);
                lastExitCode = 1;
            }
        }

        /// <summary>
        /// Moves both the console's currentDirectory and the process current directory to the
        /// script's folder, and restores both in Dispose, so relative paths inside a script resolve
        /// against the script's location. The console is reached through a dynamic reference.
        /// </summary>
        private class DirectoryContext : IDisposable
        {
            private readonly dynamic _parent;
            private readonly string _previousDirectory;
            private readonly string _previousWorkingDirectory;

            public DirectoryContext(dynamic parent, string filePath)
            {
                _parent = parent;
                // Both values are captured before any change, so Dispose restores them whatever
                // the script changed in between.
                _previousDirectory = parent.currentDirectory;
                _previousWorkingDirectory = Environment.CurrentDirectory;

                var scriptDirectory = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(scriptDirectory))
                {
                    parent.currentDirectory = scriptDirectory;
                    Environment.CurrentDirectory = scriptDirectory;
                    parent.WriteOutput($"Running {Path.GetFileName(filePath)} in {scriptDirectory}...\n", Color.Lime);
                }
                else
                {
                    parent.WriteOutput($"Running {Path.GetFileName(filePath)}...\n", Color.Lime);
                }
            }

            public void Dispose()
            {
                _parent.currentDirectory = _previousDirectory;
                Environment.CurrentDirectory = _previousWorkingDirectory;
            }
        }

        /// <summary>
        /// Result of one compile-and-run. ExitCode stays -1, and Success stays false, unless the
        /// plugin's Main returns normally.
        /// </summary>
        public class PluginExecutionResult
        {
            public Dictionary<string, string> InputData { get; set; }
            public int ExitCode { get; set; }
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// Checks the subscription, copies variable-window values into inputData, and compiles
        /// programCode to an in-memory DLL that references every loaded assembly. It then
        /// instantiates the first concrete IPlugin class and calls its Main on the UI thread, and
        /// finally writes inputData back to the variable windows. Errors are printed and returned
        /// in ErrorMessage; only cancellation is rethrown. The caller's inputData dictionary is
        /// modified in place.
        /// </summary>
        public async Task<PluginExecutionResult> CompileAndRunPlugin(
            string programCode,
            Dictionary<string, string> inputData,
            CancellationToken cancellationToken)
        {
            PluginExecutionResult result = new PluginExecutionResult
            {
                InputData = inputData,
                Success = false,
                ExitCode = -1
            };

            if (!GlobalVariable.IsSubscriptionActive())
            {
                // Shows a modal message and returns ExitCode -1 without compiling.
                DarkMessageBox.Show(GlobalVariable.MainForm, "This feature is only available to subscribed user.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                result.ErrorMessage = "Compilation failed:\nThis feature is only available to subscribed user.";
                return result;
            }

            // The form list is copied first. Variables named Text, Url, Message, WebContentId or
            // Event are neither sent to the plugin nor written back afterwards.
            foreach (VariableContent frm in Application.OpenForms.OfType<VariableContent>().ToList())
            {
                if (!string.IsNullOrEmpty(frm.Variable) &&
                    frm.Variable != "Text" &&
                    frm.Variable != "Url" &&
                    frm.Variable != "Message" &&
                    frm.Variable != "WebContentId" &&
                    frm.Variable != "Event")
                {
                    inputData[frm.Variable] = frm.Content;
                }
            }

            try
            {
                // Cancellation is checked between stages. Each check throws
                // OperationCanceledException, which the matching catch reports and rethrows.
                cancellationToken.ThrowIfCancellationRequested();

                var references = new List<MetadataReference>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        // Assemblies loaded from bytes, such as plugins compiled earlier, have an
                        // empty Location and are skipped. Files that cannot be read are ignored
                        // one by one.
                        if (!string.IsNullOrEmpty(assembly.Location))
                        {
                            references.Add(MetadataReference.CreateFromFile(assembly.Location));
                        }
                    }
                    catch { }
                }

                references.Add(MetadataReference.CreateFromFile(typeof(IPlugin).Assembly.Location));

                // Loading by name first lets AddAssemblyReference find the library among loaded
                // assemblies. If the load fails, AddAssemblyReference falls back to searching for
                // the file.
                try { Assembly.Load("HtmlAgilityPack"); } catch { }
                AddAssemblyReference(references, "HtmlAgilityPack");
                AddAssemblyReference(references, "System.Net.Http");
                AddAssemblyReference(references, "System.Xml");
                AddAssemblyReference(references, "System.Xml.XPath");

                cancellationToken.ThrowIfCancellationRequested();

                var syntaxTree = CSharpSyntaxTree.ParseText(programCode);
                // Each run gets a new GUID-based assembly name, so every compilation produces a
                // distinct assembly identity. Output is a library because the plugin is entered
                // through IPlugin, not a Main entry point.
                var compilation = CSharpCompilation.Create(
                    "DynamicPlugin_" + Guid.NewGuid().ToString("N"),
                    new[] { syntaxTree },
                    references,
                    new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

                cancellationToken.ThrowIfCancellationRequested();

                using (var ms = new MemoryStream())
                {
                    EmitResult emitResult = compilation.Emit(ms);

                    cancellationToken.ThrowIfCancellationRequested();

                    if (!emitResult.Success)
                    {
                        // Only error-severity diagnostics are listed, one per line. Warnings never
                        // stop a script from running.
                        var errors = string.Join("\n", emitResult.Diagnostics
                            .Where(d => d.Severity == DiagnosticSeverity.Error)
                            .Select(d => d.ToString()));
                        result.ErrorMessage = "Compilation failed:\n" + errors;
                        this.WriteOutput(result.ErrorMessage + "\n", Color.Red);
                        return result;
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    // The compiled image is loaded from a byte array, so no file is written to
                    // disk.
                    Assembly generatedAssembly = Assembly.Load(ms.ToArray());

                    cancellationToken.ThrowIfCancellationRequested();

                    // If several classes implement IPlugin, the first in GetTypes order is used.
                    // Activator needs it to have a public parameterless constructor.
                    var pluginType = generatedAssembly.GetTypes()
                        .FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(IPlugin).IsAssignableFrom(t));

                    if (pluginType == null)
                    {
                        result.ErrorMessage = "No class implementing IPlugin found.";
                        this.WriteOutput(result.ErrorMessage + "\n", Color.Red);
                        return result;
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    IPlugin pluginInstance = (IPlugin)Activator.CreateInstance(pluginType);

                    int exitCode = 0;
                    Exception pluginException = null;

                    // Main always runs on the UI thread. From another thread, Invoke blocks until
                    // it finishes. Exceptions are caught inside the delegate and rethrown below,
                    // so both paths report errors the same way.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            try
                            {
                                var app = new PluginInterface.App();
                                app.CancellationToken = cancellationToken;
                                exitCode = pluginInstance.Main(inputData, app);
                            }
                            catch (Exception ex)
                            {
                                pluginException = ex;
                            }
                        }));
                    }
                    else
                    {
                        try
                        {
                            exitCode = pluginInstance.Main(inputData, new PluginInterface.App());
                        }
                        catch (Exception ex)
                        {
                            pluginException = ex;
                        }
                    }

                    if (pluginException != null)
                    {
                        // Main is called directly, not through reflection, so its exception
                        // arrives here unwrapped and usually lands in the general catch below. An
                        // OperationCanceledException thrown by Main is rethrown by the
                        // cancellation catch instead.
                        throw pluginException;
                    }

                    result.ExitCode = exitCode;
                    result.Success = true;
                    result.InputData = inputData;

                    // Keys the plugin added become new variable windows marked CreatedByProgram,
                    // while existing windows are matched by name and updated. A plugin returning
                    // x=1 for a variable that has no window creates one.
                    foreach (var kvp in result.InputData)
                    {
                        var existingContent = Application.OpenForms
                            .OfType<VariableContent>()
                            .FirstOrDefault(f => f.Variable == kvp.Key);

                        if (kvp.Key != "Text" &&
                            kvp.Key != "Url" &&
                            kvp.Key != "Message" &&
                            kvp.Key != "WebContentId" &&
                            kvp.Key != "Event")
                        {
                            if (existingContent != null)
                            {
                                existingContent.Content = kvp.Value;
                            }
                            else
                            {
                                GlobalVariable.MainForm.CreateVariableContent(new VariableContentPersistData()
                                {
                                    Variable = kvp.Key,
                                    Content = kvp.Value,
                                    CreatedByProgram = true
                                }, false);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                result.ErrorMessage = "Plugin execution was cancelled.";
                result.ExitCode = -1;
                this.WriteOutput(result.ErrorMessage + "\n", Color.Orange);
                // Rethrown after reporting, so the caller's catch handles it as well. ExitCode
                // stays -1.
                throw;
            }
            catch (TargetInvocationException invocationEx)
            {
                // The inner exception, when present, is what the plugin actually threw, so its
                // type, message and stack trace are shown instead of the wrapper's.
                var innerEx = invocationEx.InnerException ?? invocationEx;
                result.ErrorMessage = $"Plugin execution failed: {innerEx.GetType().Name}: {innerEx.Message}";
                this.WriteOutput(result.ErrorMessage + "\n", Color.Red);

                if (innerEx.StackTrace != null)
                {
                    this.WriteOutput($"{innerEx.StackTrace}\n", Color.DarkRed);
                }
            }
            catch (Exception ex)
            {
                result.ErrorMessage = "Plugin execution failed: " + ex.Message;
                this.WriteOutput(result.ErrorMessage + "\n", Color.Red);

                if (ex.StackTrace != null)
                {
                    this.WriteOutput($"{ex.StackTrace}\n", Color.DarkRed);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a reference to one named assembly. Names starting with "System." are only looked up
        /// among loaded assemblies and are skipped silently if absent. Other names are tried first
        /// among loaded assemblies, then on disk. A reference is skipped when an existing one's
        /// display text contains the name. Because CompileAndRunPlugin already added every loaded
        /// assembly with a location, a loaded match usually counts as present.
        /// </summary>
        private void AddAssemblyReference(List<MetadataReference> refs, string assemblyName)
        {
            try
            {
                if (assemblyName.StartsWith("System."))
                {
                    var loadedSystemAssembly = AppDomain.CurrentDomain.GetAssemblies()
                        .FirstOrDefault(a => a.GetName().Name == assemblyName);
                    if (loadedSystemAssembly != null && !string.IsNullOrEmpty(loadedSystemAssembly.Location))
                    {
                        if (!refs.Any(r => r.Display.Contains(assemblyName)))
                        {
                            refs.Add(MetadataReference.CreateFromFile(loadedSystemAssembly.Location));
                        }
                    }
                    return;
                }

                var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == assemblyName);

                if (loadedAssembly != null && !string.IsNullOrEmpty(loadedAssembly.Location))
                {
                    if (!refs.Any(r => r.Display.Contains(assemblyName)))
                    {
                        refs.Add(MetadataReference.CreateFromFile(loadedAssembly.Location));
                        this.WriteOutput($"Added reference: {assemblyName} from {loadedAssembly.Location}\n", Color.Green);
                    }
                    return;
                }

                string binDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // The search order is: bin, bin\lib, bin\..\lib, a packages folder two levels
                // above bin, then the NuGet cache. The two search methods run while this array is
                // built, before any path is tested.
                string[] searchPaths = new[]
                {
                Path.Combine(binDirectory, assemblyName + ".dll"),
                Path.Combine(binDirectory, "lib", assemblyName + ".dll"),
                Path.Combine(binDirectory, "..", "lib", assemblyName + ".dll"),
                SearchPackagesFolder(binDirectory, assemblyName),
                SearchNuGetCache(assemblyName)
            };

                // Nonexistent and null entries are filtered out. The first path that loads returns
                // at once, and a path that fails prints a warning and the next one is tried.
                foreach (var path in searchPaths.Where(p => !string.IsNullOrEmpty(p) && File.Exists(p)))
                {
                    try
                    {
                        if (File.Exists(path))
                        {
                            if (!refs.Any(r => r.Display.Contains(assemblyName)))
                            {
                                refs.Add(MetadataReference.CreateFromFile(path));
                                this.WriteOutput($"Added reference: {assemblyName} from {path}\n", Color.Green);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.WriteOutput($"Could not load {path}: {ex.Message}\n", Color.Orange);
                    }
                }

                // Reached when every candidate is missing or fails to load. The compile still goes
                // ahead, and code that needs the assembly then fails with compile errors.
                this.WriteOutput($"Warning: Could not find assembly '{assemblyName}'\n", Color.Orange);
            }
            catch (Exception ex)
            {
                this.WriteOutput($"Warning: Failed to add reference for '{assemblyName}': {ex.Message}\n", Color.Orange);
            }
        }

        /// <summary>
        /// Searches every subfolder of bin\..\..\packages for an exact file name and returns the
        /// first match in enumeration order. It returns null when the folder is missing or any
        /// file-system error occurs.
        /// </summary>
        private string SearchPackagesFolder(string binDirectory, string assemblyName)
        {
            try
            {
                string packagesFolder = Path.Combine(binDirectory, "..", "..", "packages");
                if (Directory.Exists(packagesFolder))
                {
                    var foundFiles = Directory.GetFiles(packagesFolder, assemblyName + ".dll", SearchOption.AllDirectories);
                    return foundFiles.FirstOrDefault();
                }
            }
            catch { }
            return null;
        }

        private string SearchNuGetCache(string assemblyName)
        {
            try
            {
                string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // The cache folder name is the lowercased assembly name, while the file search
                // uses the name as given.
                string nugetCache = Path.Combine(userProfile, ".nuget", "packages", assemblyName.ToLower());
                if (Directory.Exists(nugetCache))
                {
                    var foundFiles = Directory.GetFiles(nugetCache, assemblyName + ".dll", SearchOption.AllDirectories);
                    // Full paths are sorted as text in descending order and the greatest is taken;
                    // for example, a 1.5.0 folder is chosen over 1.4.0.
                    return foundFiles.OrderByDescending(f => f).FirstOrDefault();
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The history is copied, so commands run after the snapshot do not change it.
        /// </summary>
        public ConsoleModePersistData GetData()
        {
            return new ConsoleModePersistData()
            {
                Title = this.TabText,
                CommandHistory = new List<string>(this.commandHistory),
                HistoryIndex = this.historyIndex
            };
        }

        public void SetPersistString(string title, List<string> commandHistory, int historyIndex)
        {
            this.TabText = title;
            // The given list is used as is, without copying, and null becomes an empty list. The
            // index is not range-checked here; NavigateHistory clamps it on the next arrow press.
            this.commandHistory = commandHistory ?? new List<string>();
            this.historyIndex = historyIndex;
        }

        protected override string GetPersistString()
        {
            var data = this.GetData();
            string jsonString = JsonConvert.SerializeObject(data);
            // The saved form is the full type name, a bar, then JSON, e.g.
            // MultiDocWebView.ConsoleContent|{"Title":"Console","CommandHistory":["ls"],"HistoryIndex":1}.
            return this.GetType().FullName + "|" + jsonString;
        }

        private void ConsoleContent_Load(object sender, EventArgs e)
        {
            // Welcome message
            WriteOutput($"Console ready. Current directory: {currentDirectory}\n", Color.Gray);
            WriteOutput($"Type 'help' for available commands.\n", Color.Gray);
            // The first prompt sets commandStartPosition, so typing can begin once the window is
            // shown.
            ShowPrompt();
        }

        /// <summary>
        /// Executes a console command headlessly and returns the captured output and exit code.
        /// This method opens the console window, executes the command, and closes the window.
        /// </summary>
        /// <param name="command">The command to execute</param>
        /// <param name="showOutput">Reserved for showing output in the console window</param>
        /// <param name="output">Output parameter that receives the captured output</param>
        /// <returns>The exit code of the command (0 for success, non-zero for failure)</returns>
        public static int ExecuteCommandHeadless(string command, bool showOutput, out string output)
        {
            // Create a new console instance
            var console = new ConsoleContent();

            // Show it briefly to initialize UI components
            console.Show();
            // Showing and hiding the form creates the window handle and raises Load. Without a
            // handle, WriteOutput drops every write.
            console.Hide();

            // Set up output capture
            var outputCapture = new System.Text.StringBuilder();

            try
            {
                // Execute command
                int exitCode = console.ExecuteCommandSilent(command);

                // Get captured output
                output = outputCapture.ToString();

                return exitCode;
            }
            finally
            {
                // Close and dispose console
                console.Close();
                // Closing runs the OnFormClosing logic, and disposing releases the control; both
                // happen even when the command throws.
                console.Dispose();
            }
        }

        /// <summary>
        /// Gets or creates the singleton console instance
        /// </summary>
        /// <param name="showConsole">If true, ensures the console window is visible</param>
        /// <returns>The singleton ConsoleContent instance</returns>
        public static ConsoleContent GetOrCreateConsole(bool showConsole = false)
        {
            // A live instance is reused and shown only when requested. Otherwise the main form
            // creates and registers a new console, which also becomes the active one.
            if (ActiveConsole != null && !ActiveConsole.IsDisposed)
            {
                if (showConsole && !ActiveConsole.Visible)
                {
                    ActiveConsole.Show();
                }
                return ActiveConsole;
            }

            // Create new instance if doesn't exist
            ConsoleContent newConsole = GlobalVariable.MainForm.CreateConsoleContent(
                null,
                showConsole);

            ActiveConsole = newConsole;
            return newConsole;
        }

        /// <summary>
        /// Executes a console command (static, uses singleton)
        /// </summary>
        /// <param name="command">The command to execute</param>
        /// <param name="showConsole">If true, ensures the console window is visible</param>
        /// <returns>Exit code of the command</returns>
        public static int ExecuteCommand(string command, bool showConsole = false)
        {
            var console = GetOrCreateConsole(showConsole);
            // Runs without echoing the command or printing a new prompt. Handlers still write
            // their own results into the console box.
            return console.ExecuteCommandSilent(command);
        }


        /// <summary>
        /// Executes a console command with output capture (static, uses singleton)
        /// </summary>
        /// <param name="command">The command to execute</param>
        /// <param name="output">Captured output from the command</param>
        /// <param name="showConsole">If true, ensures the console window is visible</param>
        /// <returns>Exit code of the command</returns>
        public static int ExecuteCommandWithOutput(string command, out string output, bool showConsole = false)
        {
            // Console.Out is swapped for a StringWriter only for the length of the command. Only
            // text written through Console, such as Console.WriteLine from a plugin, is captured.
            // The console's own status messages still go to the box, not into output, and Console
            // writes made during the command do not appear in the window.
            var console = GetOrCreateConsole(showConsole);
            var capture = new StringBuilder();

            // Temporarily redirect Console.Out to capture writes
            TextWriter originalOut = Console.Out;
            try
            {
                using (var sw = new StringWriter(capture))
                {
                    Console.SetOut(sw);
                    int exitCode = console.ExecuteCommandSilent(command);
                    output = capture.ToString();
                    return exitCode;
                }
            }
            finally
            {
                // Restores the writer that was active before, normally this console's redirector,
                // even when the command throws.
                Console.SetOut(originalOut);
            }
        }

        /// <summary>
        /// Executes a console command (instance method)
        /// </summary>
        /// <param name="command">The command to execute</param>
        /// <returns>Exit code of the command</returns>
        public int ExecuteCommand(string command)
        {
            // Unlike Enter, this does not add to history or set isProcessing. Exceptions are
            // reported and turned into exit code 1, and a prompt is always shown afterwards from
            // the finally block.
            if (string.IsNullOrWhiteSpace(command))
            {
                return 0;
            }

            try
            {
                lastExitCode = 0;

                // Show command in console
                WriteOutput($"{currentPrompt}{command}\n", Color.White);

                ProcessCommand(command);
                return lastExitCode;
            }
            catch (Exception ex)
            {
                WriteOutput($"Error executing command: {ex.Message}\n", Color.Red);
                lastExitCode = 1;
                return lastExitCode;
            }
            finally
            {
                // Show prompt after command execution
                ShowPrompt();
            }
        }

        /// <summary>
        /// Executes multiple commands in sequence
        /// </summary>
        /// <param name="commands">Array of commands to execute</param>
        /// <returns>True if all commands executed successfully (exit code 0), false otherwise</returns>
        public bool ExecuteCommands(params string[] commands)
        {
            // Every command runs even after a failure. The result is true only if each returned 0,
            // and an empty array gives true.
            bool allSuccess = true;

            foreach (var command in commands)
            {
                int exitCode = ExecuteCommand(command);
                if (exitCode != 0)
                {
                    allSuccess = false;
                }
            }

            return allSuccess;
        }

        /// <summary>
        /// Executes a command silently without showing output in UI (for internal use)
        /// </summary>
        /// <param name="command">Command to execute</param>
        /// <returns>Exit code</returns>
        public int ExecuteCommandSilent(string command)
        {
            // Handlers called by ProcessCommand still write their own output to the box. Only the
            // echoed command line, the prompt and any error message for an exception are left out;
            // an exception simply becomes exit code 1.
            if (string.IsNullOrWhiteSpace(command))
            {
                return 0;
            }

            try
            {
                lastExitCode = 0;
                ProcessCommand(command);
                return lastExitCode;
            }
            catch (Exception)
            {
                lastExitCode = 1;
                return lastExitCode;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: a dark, borderless, non-wrapping Consolas box filling the window.
        /// KeyDown, KeyPress and Load are wired here, so renaming those handlers requires changing
        /// the wiring too.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBoxConsole = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBoxConsole
            // 
            this.richTextBoxConsole.AcceptsTab = true;
            this.richTextBoxConsole.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(12)))), ((int)(((byte)(12)))));
            this.richTextBoxConsole.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxConsole.DetectUrls = false;
            this.richTextBoxConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxConsole.Font = new System.Drawing.Font("Consolas", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxConsole.ForeColor = System.Drawing.Color.White;
            this.richTextBoxConsole.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxConsole.Name = "richTextBoxConsole";
            this.richTextBoxConsole.Size = new System.Drawing.Size(800, 450);
            this.richTextBoxConsole.TabIndex = 0;
            this.richTextBoxConsole.Text = "";
            this.richTextBoxConsole.WordWrap = false;
            this.richTextBoxConsole.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBoxConsole_KeyDown);
            this.richTextBoxConsole.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.richTextBoxConsole_KeyPress);
            // 
            // ConsoleContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.richTextBoxConsole);
            this.Name = "ConsoleContent";
            this.Text = "Console";
            this.Load += new System.EventHandler(this.ConsoleContent_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// TextWriter that forwards Console output to a console's WriteOutput in white. Overloads
        /// not overridden fall back to TextWriter's defaults, which end in Write(char), so such
        /// text arrives one character per WriteOutput call.
        /// </summary>
        private class ConsoleOutputRedirector : TextWriter
        {
            private ConsoleContent console;

            public ConsoleOutputRedirector(ConsoleContent console)
            {
                this.console = console;
            }

            public override System.Text.Encoding Encoding
            {
                // Reported only for callers that ask; nothing is encoded, because text goes
                // straight to the control.
                get { return System.Text.Encoding.UTF8; }
            }

            public override void Write(char value)
            {
                // The null-conditional call only guards against a missing reference. Writes to a
                // closed console are already dropped by WriteOutput's disposal check.
                console?.WriteOutput(value.ToString(), Color.White);
            }

            public override void Write(string value)
            {
                console?.WriteOutput(value, Color.White);
            }

            public override void WriteLine(string value)
            {
                console?.WriteOutput(value + "\n", Color.White);
            }
        }

        /// <summary>
        /// Trace listener that writes messages to the console in light blue, so they stand out from
        /// Console output in white.
        /// </summary>
        private class ConsoleTraceListener : TraceListener
        {
            private ConsoleContent console;

            public ConsoleTraceListener(ConsoleContent console)
            {
                this.console = console;
            }

            public override void Write(string message)
            {
                console?.WriteOutput(message, Color.LightBlue);
            }

            public override void WriteLine(string message)
            {
                console?.WriteOutput(message + "\n", Color.LightBlue);
            }
        }

        /// <summary>
        /// Shape of the saved JSON. If a field is missing from the JSON, the initialisers leave an
        /// empty history and an index of -1.
        /// </summary>
        public class ConsoleModePersistData
        {
            public string Title { get; set; }
            public List<string> CommandHistory { get; set; } = new List<string>();
            public int HistoryIndex { get; set; } = -1;
        }
    }
}

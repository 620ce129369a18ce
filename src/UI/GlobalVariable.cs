/*
 * Works out where the application keeps its data files and holds the app-wide settings and session
 * state as static members. AppFolder and KeyFolder each pick a folder once and cache it. The
 * static path properties are built from those folders when the class is first used. The Load* and
 * Save* methods read and write JSON lists through ClassToJsonHelper at those paths. The loaders
 * return an empty list when reading throws, and the savers create the folder first and report
 * failure as false. ConfigurationModel is the settings object shown in a property grid and kept in
 * settings.json.
 */
using MultiDocWebView;
using MultiDocWebView.ApplicationClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using UI = MultiDocWebView.UI;



namespace ApplicationClasses
{
    public static class GlobalVariable
    {
        /// <summary>
        /// Type converter used on settings that the property grid labels read-only. Its one
        /// override reports that the standard values list is exclusive.
        /// </summary>
        public class ReadOnlyConverter : TypeConverter
        {
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;
        }

        /// <summary>
        /// Returns the data folder, choosing it on the first call and caching it in _appFolder. The
        /// path properties below call this while the class initializes, so the first use of
        /// GlobalVariable settles the folder.
        /// </summary>
        public static string AppFolder()
        {
            // Once set, the cached value is returned even if the marker file appears or disappears
            // later in the same run.
            if (_isInitialized) return _appFolder;
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            // A file named "st" beside the executable marks a self-contained install, so data
            // stays next to the binaries and no folder is created.
            if (File.Exists(Path.Combine(basePath, "st")))
            {
                _appFolder = basePath; // running from extracted folder
            }
            else
            {
                // Otherwise data goes under the user's Personal (Documents) folder. This path is
                // the KeyFolder path plus one more level, so the key file sits one folder above
                // the data files.
                _appFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "CalraVoSoftwareData",
                    "BRIRIBEX"
                );
                // CreateDirectory builds any missing parent folders and does nothing if the folder
                // already exists, so repeated runs are harmless.
                Directory.CreateDirectory(_appFolder);
            }
            _isInitialized = true;
            return _appFolder;
        }

        /// <summary>
        /// Static initializers run in textual order, so these defaults are in place before the path
        /// properties below call AppFolder(). If they were moved below those properties, the cache
        /// would be reset to empty after it had been filled.
        /// </summary>
        private static string _appFolder = null;
        private static bool _isInitialized = false;

        /// <summary>
        /// Same choice and caching as AppFolder, but without the last subfolder. It has its own
        /// flag, so the two caches fill independently.
        /// </summary>
        public static string KeyFolder()
        {
            if (_isKeyInitialized) return _keyFolder;
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            if (File.Exists(Path.Combine(basePath, "st")))
            {
                _keyFolder = basePath; // running from extracted folder
            }
            else
            {
                // The parent of the AppFolder path. It is created here as well, because BTSSN is
                // built from it even if nothing else ever touches AppFolder.
                _keyFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "CalraVoSoftwareData" );
                Directory.CreateDirectory(_keyFolder);
            }
            _isKeyInitialized = true;
            return _keyFolder;
        }

        private static string _keyFolder = null;
        private static bool _isKeyInitialized = false;

        /// <summary>
        /// Fixed at true, and it has no setter, so nothing can change it at run time.
        /// </summary>
        public static bool Debugger { get; } = true;
        public static bool HiddenVersion { get; internal set; } = false;
        /// <summary>
        /// BTSSN is the file "sn" inside KeyFolder, not AppFolder. On an extracted install both
        /// folders are the executable's folder.
        /// </summary>
        public static string BTSSN { get; } = Path.Combine(KeyFolder(), "sn");
        /// <summary>
        /// Each of these paths is computed once, when the class initializes. Changing the folder
        /// logic afterwards has no effect on paths already built.
        /// </summary>
        public static string BRIRIBEXApiSettingFile { get; } = Path.Combine(AppFolder(), "api_configs.json");
        public static string BRIRIBEXUrlHistoryFile { get; } = Path.Combine(AppFolder(), "urlhistory.json");
        public static string BRIRIBEXRecentStatesFile { get; } = Path.Combine(AppFolder(), "recentstates.json");
        public static string BRIRIBEXBookmarkFile { get; } = Path.Combine(AppFolder(), "bookmarks.json");
        public static string BRIRIBEXProgramFile { get; } = Path.Combine(AppFolder(), "programs.json");
        public static string BRIRIBEXChatPromptFile { get; } = Path.Combine(AppFolder(), "chatprompts.json");
        public static string BRIRIBEXInstructionFile { get; } = Path.Combine(AppFolder(), "instruction.json");
        public static string BRIRIBEXProfileFile { get; } = Path.Combine(AppFolder(), "profiles.json");
        public static string BRIRIBEXSendFile { get; } = Path.Combine(AppFolder(), "sends.json");
        /// <summary>
        /// The state-file paths have public setters, so other code can point them somewhere else.
        /// Any later reader of these properties sees the new path.
        /// </summary>
        public static string BRIRIBEXStateFile { get; set; } = Path.Combine(AppFolder(), "briribex.briribex");
        public static string BRIRIBEXStateTempFile { get; set; } = Path.Combine(AppFolder(), "briribex.tmp");
        public static string DefaultSettingFile { get; } = Path.Combine(AppFolder(), "settings.json");
        public static string BRIRIBEXTempDir { get; } = Path.Combine(AppFolder(), "temp");
        public static string DefaultWebProfileDir { get; } = Path.Combine(AppFolder(), "DefaultWebProfiles");
        public static string DefaultWorkspaceDir { get; } = Path.Combine(AppFolder(), "Workspaces");
        public static string DefaultScriptsDir { get; } = Path.Combine(AppFolder(), "Scripts");
        public static string CustomScriptDir { get; } = Path.Combine(AppFolder(), "CustomScripts");
        public static string CustomWebScriptPostEventDir { get; } = Path.Combine(AppFolder(), "CustomWebScripts", "PostEvent");
        public static string CustomWebScriptPreEventDir { get; } = Path.Combine(AppFolder(), "CustomWebScripts", "PreEvent");
        public static string CustomWebScriptInitEventDir { get; } = Path.Combine(AppFolder(), "CustomWebScripts", "InitEvent");
        /// <summary>
        /// Null until InitializeConfigurationModel runs. Later Save/Reload calls replace the
        /// object, so a caller holding an old reference will not see the reloaded values.
        /// </summary>
        public static ConfigurationModel UserData { get; set; }
        /// <summary>
        /// The result of the login call. IsSubscriptionActive reads the user email and subscription
        /// from it. Only this assembly can set it.
        /// </summary>
        public static CalraVoApp.ApiResponse LoginData { get; internal set; }
        public static MainForm MainForm { get; internal set; }
       /// <summary>
       /// These update-check URLs are plain public static fields with no readonly modifier, so any
       /// code can reassign them.
       /// </summary>
       public static string AppVersionFileUrl = "https://updates.vendor.example/briribex_version.txt";
        /// <summary>
        /// Where the downloaded installer and its last-known version file are kept. The names match
        /// the remote version file, so the local copy can be compared with it.
        /// </summary>
        public static string AppTempDownloadPath { get; set; } = Path.Combine(AppFolder(), "briribex_installer.exe");
        public static string ExportPath { get; set; } = Path.Combine(AppFolder(),"Export");
        public static string AppLastVersionFile { get; set; } = Path.Combine(AppFolder(), "briribex_version.txt");
        public static string AppJavascriptVersionFileUrl = "https://updates.vendor.example/briribex_js_version.txt";
        /// <summary>
        /// Local paths for the downloaded script bundle and its version file, which parallel the
        /// installer paths above.
        /// </summary>
        public static string AppJavascriptTempDownloadPath { get; set; } = Path.Combine(AppFolder(), "briribex_javascript.zip");
        public static string AppJavascriptLastVersionFile { get; set; } = Path.Combine(AppFolder(), "briribex_js_version.txt");
        

        /// <summary>
        /// Theme choices that the property grid offers for ConfigurationModel.Theme through
        /// EnumConverter.
        /// </summary>
        public enum ThemeEnum
        {
            Dark, Light, Default
        }

        /// <summary>
        /// Docking layout choices. None of the members shown here read this enum.
        /// </summary>
        public enum DockingEnum
        {
            Default, Compact
        }

        /// <summary>
        /// Settings object that is edited in a PropertyGrid and saved as JSON to
        /// DefaultSettingFile. Category, DisplayName and Description control how each property
        /// appears in the grid. Property initializers provide the defaults for a newly constructed
        /// object.
        /// </summary>
        public class ConfigurationModel
        {

            /// <summary>
            /// Uses ReadOnlyConverter, and its description marks it as currently disabled. It has
            /// no initializer, so it starts as null.
            /// </summary>
            [Category("Defaults")]
            [DisplayName("Default Send")]
            [Description("The default send behaviour. Currently disabled.")]
            [TypeConverter(typeof(ReadOnlyConverter))]
            public string DefaultSend { get; set; }


            [DisplayName("Allow Browser Pop-ups")]
            [Description("Allows pop-ups to open in a separate window (not recommended).")]
            [TypeConverter(typeof(DefaultValueAttribute))]
            public bool AllowBrowserPopup { get; set; }


            /// <summary>
            /// Hidden from the grid because it is a view derived from AttachmentType, not a setting
            /// of its own.
            /// </summary>
            [Browsable(false)]
            public HashSet<string> AttachmentTypeSet
            {
                get
                {
                    // A new set is built on every get, so edits to AttachmentType show up at once.
                    // Lookups ignore case, so ".CS" matches ".cs". Callers that check many files
                    // should keep one set rather than call this repeatedly.
                    return new HashSet<string>(AttachmentType, StringComparer.OrdinalIgnoreCase);
                }
            }


            /// <summary>
            /// Defaults to the folder chosen by GlobalVariable.AppFolder() when the object is
            /// constructed. It is only displayed, and the static paths do not read it back.
            /// </summary>
            [Category("Read Only")]
            [DisplayName("Application Data Directory")]
            [Description("The folder where application data is stored.")]
            [TypeConverter(typeof(ReadOnlyConverter))]
            public string AppFolder { get; set; } = GlobalVariable.AppFolder();


            /// <summary>
            /// The default web profile name, which is set from the Profile Manager. "Profile1" is
            /// the same fallback that ValidateProfileName returns.
            /// </summary>
            [Category("Read Only")]
            [DisplayName("Default Web Profile")]
            [Description("Set this value in the Profile Manager.")]
            [TypeConverter(typeof(ReadOnlyConverter))]
            public string DefaultProfile { get; set; } = "Profile1";


            /// <summary>
            /// Stored as an enum and shown as a dropdown through EnumConverter. It starts at
            /// Default.
            /// </summary>
            [Category("Settings")]
            [DisplayName("Application Theme")]
            [Description("The colour theme used by the application.")]
            [TypeConverter(typeof(EnumConverter))]
            public ThemeEnum Theme { get; set; } = ThemeEnum.Default;


            [DisplayName("Search Engine URL")]
            [Description("Lets you search the web directly from the navigation bar.")]
            [TypeConverter(typeof(DefaultValueAttribute))]
            public string DefaultSearchEngineURL { get; set; } = "https://www.google.com/search?q=";


            [DisplayName("New Tab URL")]
            [TypeConverter(typeof(DefaultValueAttribute))]
            [Description("The page that loads first whenever you open a new tab.")]
            public string DefaultURL { get; set; } = "https://chat.openai.com/chat";


            /// <summary>
            /// Extensions are stored with their leading dot and edited in the grid through
            /// StringCollectionEditor. Matching against them happens through AttachmentTypeSet,
            /// which ignores case.
            /// </summary>
            [Category("Misc")]
            [DisplayName("Attachment Types")]
            [Description("The file types that are allowed as attachments.")]
            [Editor(typeof(StringCollectionEditor), typeof(UITypeEditor))]
            public List<string> AttachmentType { get; set; } = new List<string> { ".cs", ".vb", ".java", ".py", ".js", ".ts", ".jsx", ".tsx", ".cpp", ".c", ".h", ".hpp", ".cc", ".cxx", ".m", ".mm", ".rb", ".php", ".swift", ".kt", ".scala", ".go", ".rs", ".pl", ".pm", ".r", ".lua", ".sh", ".bash", ".zsh", ".fish", ".html", ".htm", ".css", ".scss", ".sass", ".less", ".xml", ".xaml", ".svg", ".vue", ".svelte", ".razor", ".cshtml", ".json", ".yaml", ".yml", ".toml", ".ini", ".cfg", ".conf", ".env", ".properties", ".config", ".editorconfig", ".prettierrc", ".eslintrc", ".babelrc", ".npmrc", ".dockerignore", ".gitignore", ".md", ".markdown", ".txt", ".rtf", ".csv", ".tsv", ".log", ".sql", ".graphql", ".bat", ".cmd", ".ps1", ".dockerfile", ".makefile", ".cmake", ".gradle", ".sln", ".csproj", ".vbproj", ".fsproj", ".ahk" };
        }

        /// <summary>
        /// Loads the settings and writes them straight back to disk. Call this before reading
        /// UserData, because it is the first place UserData gets a value.
        /// </summary>
        public static void InitializeConfigurationModel()
        {
            // Whatever the helper returns becomes UserData. No exception is caught here, so a
            // failed read propagates to the caller.
            UserData = ClassToJsonHelper.LoadFromFile<ConfigurationModel>(DefaultSettingFile) ;

            // save it to be sure to reset all parameters
            ClassToJsonHelper.SaveToFile(DefaultSettingFile, UserData);
        }

        /// <summary>
        /// Writes UserData to disk and then replaces it with a fresh copy read back from the file.
        /// Values that do not survive the JSON round trip are dropped from the live object.
        /// </summary>
        public static void SaveAndReloadConfigurationModel()
        {
            ClassToJsonHelper.SaveToFile(DefaultSettingFile, UserData);
            UserData = ClassToJsonHelper.LoadFromFile<ConfigurationModel>(DefaultSettingFile);
        }

        /// <summary>
        /// Resets the settings and the bookmark list. Other data files, such as programs, prompts,
        /// profiles and history, are left untouched.
        /// </summary>
        public static void RestoreDefault()
        {
            // Delete the settings file
            File.Delete(DefaultSettingFile);
            // File.Delete does nothing when the file is missing, so this also works on a fresh
            // install.
            File.Delete(BRIRIBEXBookmarkFile);
            // Writes the built-in default bookmark list defined at the end of this class, so the
            // bookmark file exists again right after the delete.
            SaveBookmarks(bookmarks);

            // Reinitialize the configuration
            InitializeConfigurationModel();
            // Saves the settings just loaded and reads them back once more, leaving UserData as a
            // fresh object loaded from disk.
            SaveAndReloadConfigurationModel();
        }

        // Validate profile name to match webview2sdk (letters, digits, underscores, hyphens, spaces)
        public static string ValidateProfileName(string profileName)
        {
            // Null becomes empty before trimming. After trimming, the name must be made only of
            // ASCII letters, digits, spaces, underscores or hyphens, otherwise "Profile1" is
            // returned. For example, "  Work-2 " gives "Work-2", while "a.b", "" and null each
            // give "Profile1".
            var name = (profileName ?? string.Empty).Trim();
            if (!string.IsNullOrWhiteSpace(name) && Regex.IsMatch(name, @"^[a-zA-Z0-9 _\-]+$"))
                return name;

            return "Profile1";
        }

        /// <summary>
        /// Returns an empty list when reading throws. A null returned by the helper without an
        /// exception is passed through unchanged.
        /// </summary>
        public static List<ApiConfiguration> LoadApiConfiguration()
        {
            List<ApiConfiguration> apiConfigurations = new List<ApiConfiguration>();

            try
            {
                // The empty list created above is replaced by the helper's result. It only
                // survives if this call throws.
                apiConfigurations = ClassToJsonHelper.LoadFromFile<List<ApiConfiguration>>(BRIRIBEXApiSettingFile) ;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error loading API configurations: " + ex.Message);
                // Any exception gives an empty list. Debug.WriteLine output appears only in builds
                // that define DEBUG.
                apiConfigurations = new List<ApiConfiguration>();
            }
            return apiConfigurations;
        }

        /// <summary>
        /// Creates the parent folder if it is missing, writes the whole list over the file, and
        /// returns false instead of throwing. Every Save* method below follows this same pattern
        /// for its own file.
        /// </summary>
        public static bool SaveApiConfiguration(List<ApiConfiguration> _apiConfigurations)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXApiSettingFile);
                // GetDirectoryName can return null or empty for a path with no folder part. That
                // case skips the create step rather than passing an empty name to CreateDirectory.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXApiSettingFile, _apiConfigurations);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Saves the list of recently used state paths. The previous contents are replaced, not
        /// merged.
        /// </summary>
        public static bool SaveRecentStates(List<string> recentStates)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXRecentStatesFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXRecentStatesFile, recentStates);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Reads the recent-state list. An exception gives an empty list.
        /// </summary>
        internal static List<string> LoadRecentStates()
        {
            List<string> recentState = new List<string>();

            try
            {
                recentState = ClassToJsonHelper.LoadFromFile<List<string>>(BRIRIBEXRecentStatesFile) ;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error LoadRecentStates: " + ex.Message);
                recentState = new List<string>();
            }
            return recentState;
        }

        /// <summary>
        /// Reads every saved program. SaveProgram reads the same file again by itself rather than
        /// using this method.
        /// </summary>
        internal static List<UI.ProgramForms.ProgramModel> LoadPrograms()
        {
            List<UI.ProgramForms.ProgramModel> programs = new List<UI.ProgramForms.ProgramModel>();

            try
            {
                programs = ClassToJsonHelper.LoadFromFile<List<UI.ProgramForms.ProgramModel>>(BRIRIBEXProgramFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error LoadPrograms: " + ex.Message);
                programs = new List<UI.ProgramForms.ProgramModel>();
            }
            return programs;
        }

        /// <summary>
        /// Reads the saved bookmarks. An exception gives an empty list. The built-in defaults are
        /// written only by RestoreDefault, not by this method.
        /// </summary>
        internal static List<UI.BookmarkForms.BookmarkModel> LoadBookmarks()
        {
            

            List<UI.BookmarkForms.BookmarkModel> bookmarks = new List<UI.BookmarkForms.BookmarkModel>();

            try
            {
                bookmarks = ClassToJsonHelper.LoadFromFile<List<UI.BookmarkForms.BookmarkModel>>(BRIRIBEXBookmarkFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error LoadBookmarks: " + ex.Message);
                bookmarks = new List<UI.BookmarkForms.BookmarkModel>();
            }
            return bookmarks;
        }


        /// <summary>
        /// Saves the URL history list in full, overwriting the previous file.
        /// </summary>
        public static bool SaveUrlHistory(List<UI.Components.UrlHistoryEntry> urlhistory)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXUrlHistoryFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXUrlHistoryFile, urlhistory);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving url history: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the complete program list. SaveProgram calls this after merging one entry, and
        /// its return value becomes SaveProgram's result.
        /// </summary>
        public static bool SavePrograms(List<UI.ProgramForms.ProgramModel> programs)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXProgramFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXProgramFile, programs);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving Program configurations: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds or updates one program by name, then rewrites the whole file. Names are compared
        /// case-insensitively, and a blank name is replaced with a generated unique one. If
        /// anything throws, including the read, false is returned and nothing is saved.
        /// </summary>
        public static bool SaveProgram(UI.ProgramForms.ProgramModel program)
        {
            try
            {
                var programs = new List<UI.ProgramForms.ProgramModel>();

                // A missing file starts an empty list. A null result from the helper is also
                // turned into an empty list, so the name checks below always have a list to
                // search.
                if (File.Exists(BRIRIBEXProgramFile))
                {
                    programs = ClassToJsonHelper.LoadFromFile<List<UI.ProgramForms.ProgramModel>>(BRIRIBEXProgramFile)
                               ?? new List<UI.ProgramForms.ProgramModel>();
                }

                // Validate or generate unique name
                if (string.IsNullOrWhiteSpace(program.Name))
                {
                    // Generated names count up from "Program1" and skip any that are already used,
                    // ignoring case. For example, with "program1" and "Program2" stored, the loop
                    // tries 1, then 2, and settles on "Program3".
                    string baseName = "Program";
                    int counter = 1;
                    string uniqueName;

                    // The counter is incremented after use, so the first name tried is "Program1".
                    // Gaps are reused: if only "Program2" exists, "Program1" is chosen.
                    do
                    {
                        uniqueName = $"{baseName}{counter++}";
                    }
                    while (programs.Any(p => p.Name.Equals(uniqueName, StringComparison.OrdinalIgnoreCase)));

                    program.Name = uniqueName;
                }

                // Update existing or add new
                var existing = programs.FirstOrDefault(p => p.Name.Equals(program.Name, StringComparison.OrdinalIgnoreCase));
                // A match replaces only Code, Library and TagName. The stored entry keeps its own
                // Name casing and any other fields. The object that was passed in is not added.
                if (existing != null)
                {
                    existing.Code = program.Code;
                    existing.Library = program.Library;
                    existing.TagName = program.TagName;
                }
                else
                {
                    programs.Add(program);
                }

                // Returns SavePrograms' result, so a failed write shows up here as false as well.
                return SavePrograms(programs);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving program: " + ex.Message);
                return false;
            }
        }





        /// <summary>
        /// Overwrites the bookmark file with the given list. RestoreDefault uses this to write the
        /// built-in defaults.
        /// </summary>
        public static bool SaveBookmarks( List<UI.BookmarkForms.BookmarkModel> bookmarks)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXBookmarkFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXBookmarkFile, bookmarks);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Saves chat prompts to their own file, using the same create-folder, overwrite and
        /// return-false pattern.
        /// </summary>
        public static bool SaveChatPrompts( List<ChatPromptModel> chatPrompts)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXChatPromptFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXChatPromptFile, chatPrompts);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Saves instructions. It is internal, so only this assembly can call it.
        /// </summary>
        internal static bool SaveInstructions(List<UI.InstructionForms.InstructionModel> instructions)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXInstructionFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXInstructionFile, instructions);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Saves web profiles in full.
        /// </summary>
        internal static bool SaveProfiles(List<ProfileModel> profiles)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXProfileFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXProfileFile, profiles);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads chat prompts. An exception gives an empty list.
        /// </summary>
        public static List<ChatPromptModel> LoadChatPrompts()
        { 
            List<ChatPromptModel> chatprompts = new List<ChatPromptModel>();

            try
            {
                chatprompts = ClassToJsonHelper.LoadFromFile<List<ChatPromptModel>>(BRIRIBEXChatPromptFile) ;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error loading LoadChatPrompts: " + ex.Message);
                chatprompts = new List<ChatPromptModel>();
            }
            return chatprompts;
        }
        /// <summary>
        /// Reads instructions. An exception gives an empty list.
        /// </summary>
        internal static List<UI.InstructionForms.InstructionModel> LoadInstructions()
        {
            
            List<UI.InstructionForms.InstructionModel> instructions= new List<UI.InstructionForms.InstructionModel>();

            try
            {
                instructions = ClassToJsonHelper.LoadFromFile<List<UI.InstructionForms.InstructionModel>>(BRIRIBEXInstructionFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error loading Instruction: " + ex.Message);
                instructions = new List<UI.InstructionForms.InstructionModel>();
            }
            return instructions;
        }
        /// <summary>
        /// Reads profiles. An exception gives an empty list.
        /// </summary>
        public static List<ProfileModel> LoadProfiles()
        {

            List<ProfileModel> profiles = new List<ProfileModel>();

            try
            {
                profiles = ClassToJsonHelper.LoadFromFile<List<ProfileModel>>(BRIRIBEXProfileFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error loading Instruction: " + ex.Message);
                profiles = new List<ProfileModel>();
            }
            return profiles;
        }

        /// <summary>
        /// Reads the URL history. An exception gives an empty list.
        /// </summary>
        public static List<UI.Components.UrlHistoryEntry> LoadUrlHistory()
        {

            List<UI.Components.UrlHistoryEntry> urlhistory = new List<UI.Components.UrlHistoryEntry>();

            try
            {
                urlhistory = ClassToJsonHelper.LoadFromFile<List<UI.Components.UrlHistoryEntry>>(BRIRIBEXUrlHistoryFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error loading Instruction: " + ex.Message);
                urlhistory = new List<UI.Components.UrlHistoryEntry>();
            }
            return urlhistory;
        }

        /// <summary>
        /// Saves the user-defined send list to its own file.
        /// </summary>
        internal static bool SaveSends(List<SendModel> sends)
        {
            try
            {
                string directory = Path.GetDirectoryName(BRIRIBEXSendFile);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                ClassToJsonHelper.SaveToFile(BRIRIBEXSendFile, sends);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error saving API configurations: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true for the listed accounts. Otherwise it returns true only when a subscription
        /// record exists and its Status equals "Active", ignoring case. Before login, LoginData is
        /// null and the method returns false.
        /// </summary>
        public static bool IsSubscriptionActive()
        {
            // Hardcoded emails bypass subscription check (testing accounts)
            string[] hardcodedEmails = { "qa.tester@example.com", "test.account@vendor.example", "qa.user@example.com" };
            // The null-conditional chain gives null when there is no login or no user.
            // Contains(null) is then false, so the check falls through to the subscription test.
            string userEmail = GlobalVariable.LoginData?.User?.Email;
            if (hardcodedEmails.Contains(userEmail))
                return true;

            CalraVoApp.ApiResponse.StripeSubscriptionData subscription = GlobalVariable.LoginData?.StripeSubscription;
            // A missing subscription or a missing status counts as inactive rather than throwing.
            return subscription != null &&
                   subscription.Status != null &&
                   subscription.Status.Equals("Active", StringComparison.OrdinalIgnoreCase);
        }


        /**
         *  Provides the user interface to manage StringCollection's
         */
        public class StringCollectionEditor : CollectionEditor
        {
            /// <summary>
            /// The collection editor named by AttachmentType's Editor attribute in the property
            /// grid. The Type argument is passed straight to the base CollectionEditor.
            /// </summary>
            public StringCollectionEditor(Type type) : base(type)
            {
            }

            /// <summary>
            /// String has no parameterless constructor, so each new item added in the editor starts
            /// as an empty string.
            /// </summary>
            protected override object CreateInstance(Type itemType)
            {
                return string.Empty;
            }
        }



        /// <summary>
        /// Reads the user-defined sends, then places FixedSendItems in front of them. The fixed
        /// entries therefore come first on every call, even when the file is empty or unreadable.
        /// </summary>
        internal static List<SendModel> LoadSends()
        {
            // Create a concrete list to return
            List<SendModel> sends = new List<SendModel>();

            try
            {
                // Load user-defined sends from file
                sends = ClassToJsonHelper.LoadFromFile<List<SendModel>>(BRIRIBEXSendFile);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error LoadSends: " + ex.Message);
                sends = new List<SendModel>();
            }

            // Insert fixed items at the beginning of the list
            sends.InsertRange(0, FixedSendItems);

            return sends;
        }

        /// <summary>
        /// The built-in send entries that LoadSends puts ahead of user items. Their Ids end in
        /// "_FIXED", which keeps them separate from user-defined ones. InsertRange copies the
        /// references, so every list returned by LoadSends shares these same objects.
        /// </summary>
        internal static readonly List<SendModel> FixedSendItems = new List<SendModel>
        {
            new SendModel { Id = "SEND_ALL_FIXED", Name = "Send All", Color = Color.FromArgb(0, 122, 204), Description = "Send chat to all AI instances" },
            new SendModel { Id = "SEND_NEW_FIXED", Name = "Send All 1", Color = Color.FromArgb(230, 110, 0), Description = "Refresh all AI websites and send chat to newly active AI instances" },
            new SendModel { Id = "SEND_FULL_FIXED", Name = "Send All 2", Color = Color.FromArgb(139, 0, 0), Description = "Refresh all AI websites, send chat to newly active AI instances, and maintain a clean view" },
        };


        /// <summary>
        /// The default bookmarks that RestoreDefault writes to BRIRIBEXBookmarkFile. Every entry
        /// leaves Profile empty. Only the last two carry a TagName, which is "Search Engine".
        /// </summary>
        private static List<UI.BookmarkForms.BookmarkModel> bookmarks = new List<UI.BookmarkForms.BookmarkModel>
        {
                new UI.BookmarkForms.BookmarkModel { Name = "Deep Seek", Url = "https://chat.deepseek.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Qwen", Url = "https://chat.qwen.ai/", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Claude", Url = "https://claude.ai/new", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "ChatGPT", Url = "https://chatgpt.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Google Gemini", Url = "https://gemini.google.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Kimi AI", Url = "https://www.kimi.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Z.AI", Url = "https://chat.z.ai/", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Dola", Url = "https://www.dola.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Tencent Yuanbao", Url = "https://yuanbao.tencent.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Tencent AI Studio", Url = "https://aistudio.tencent.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Grok (x.ai)", Url = "https://grok.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Microsoft Copilot", Url = "https://copilot.microsoft.com", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Perplexity AI", Url = "https://www.perplexity.ai", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Mistral Web", Url = "https://chat.mistral.ai", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Hugging Face", Url = "https://huggingface.co/chat/", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "OpenRouter", Url = "https://openrouter.ai/chat", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Google AI Studio", Url = "https://aistudio.google.com/prompts/new_chat", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Anthropic Workbench", Url = "https://console.anthropic.com/workbench", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Open AI platform - assistants", Url = "https://platform.openai.com/assistants", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Open AI platform - chat", Url = "https://platform.openai.com/chat", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Merlin AI", Url = "https://www.getmerlin.in/chat", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Genspark", Url = "https://www.genspark.ai", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Duck Duck Go AI", Url = "https://duckduckgo.com/?q=DuckDuckGo+AI+Chat&ia=chat&duckai=1", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "You.com", Url = "https://you.com/?chatMode=default", Profile = "", TagName = "" },
                new UI.BookmarkForms.BookmarkModel { Name = "Google", Url = "https://www.google.com", Profile = "", TagName = "Search Engine" },
                new UI.BookmarkForms.BookmarkModel { Name = "DuckDuckGo", Url = "https://duckduckgo.com/", Profile = "", TagName = "Search Engine" },
        };
    }
}

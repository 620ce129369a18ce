/*
 * A docked editor pane keeps C# source in one text box and a list of assembly file paths in
 * another, and compiles that source in memory with Roslyn to call a parameterless public method
 * from the result. The constructor fills the boxes from a saved program model or from persisted
 * layout data. GetData collects the tab title and both texts; GetPersistString and the Save
 * handler both build on it. Execute passes the box texts to CompileAndRunNestedPlugin with no
 * class name and "Main" as the method name, and that method reports each failure it catches in a
 * message box instead of letting it escape.
 */
using ApplicationClasses;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.ProgramForms;

namespace MultiDocWebView
{
    public partial class ProgramContent : ToolWindowForProgram
    {
        public ProgramContent(ProgramModel programModel = null, ProgramPersistData persistData = null)
        {
            InitializeComponent();
            new RichTextBoxCodeCompleteExtension(richTextBoxCode);
            TabText = "Program";
            // A program model wins when both arguments are given; with neither, the tab keeps the
            // title "Program" and the designer's default texts.
            if (programModel != null)
            {
                TabText = programModel?.Name ?? "Program"; 
                richTextBoxCode.Text = programModel.Code;
                richTextBoxRef.Text = programModel.Library;
            }
            else if (persistData != null)
            {
                SetPersistString(persistData.Name,persistData.Code,persistData.Library);
            }
        }
        public void SetPersistString(string name,string code,string library)
        {
            TabText = name;
            richTextBoxCode.Text = code;
            richTextBoxRef.Text = library;
        }

        /// <summary>
        /// The result looks like
        /// "MultiDocWebView.ProgramContent|{\"Name\":...,\"Code\":...,\"Library\":...}", so the
        /// type name can be read back before the JSON.
        /// </summary>
        protected override string GetPersistString()
        {
            string jsonString = JsonConvert.SerializeObject(GetData());
            // Prefix with type FullName
            return $"{this.GetType().FullName}|{jsonString}";
        }

        public ProgramPersistData GetData()
        {
            return new ProgramPersistData
            {
                Name = TabText,
                Code = richTextBoxCode.Text,
                Library = richTextBoxRef.Text
            };
        }

        private void stylishButtonExecute_Click(object sender, EventArgs e)
        {
            try
            {
                string code = richTextBoxCode.Text;
                string libText = richTextBoxRef.Text;

                CompileAndRunNestedPlugin(code, libText, null, "Main");
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Execution failed:\n{ex.Message}", "Program Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// References start with every loaded assembly that has a file location, so the user's code
        /// can use anything the host already uses. Each line of referencesText that names an
        /// existing file is added as well, and missing paths are skipped without any message.
        /// </summary>
        public void CompileAndRunNestedPlugin(string programCode, string referencesText, string className, string methodName)
        {
            try
            {
                var references = new List<MetadataReference>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(asm.Location))
                        {
                            references.Add(MetadataReference.CreateFromFile(asm.Location));
                        }
                    }
                    catch
                    {
                        // Ignore dynamic or system assemblies without location
                    }
                }

                if (!string.IsNullOrEmpty(referencesText))
                {
                    // Splitting on both '\r' and '\n' and dropping empties handles CRLF text:
                    // "a.dll\r\nb.dll" gives "a.dll" and "b.dll". A blank-looking line trims to ""
                    // and fails File.Exists.
                    var lines = referencesText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var line in lines)
                    {
                        string trim = line.Trim();
                        if (File.Exists(trim))
                        {
                            references.Add(MetadataReference.CreateFromFile(trim));
                        }
                    }
                }

                var syntaxTree = CSharpSyntaxTree.ParseText(programCode);
                // A new GUID in the name gives each run's assembly a distinct identity. Output is
                // a library because no entry point is required; the method is found by reflection
                // below.
                var compilation = CSharpCompilation.Create(
                    "DynamicPlugin_" + Guid.NewGuid().ToString("N"),
                    new[] { syntaxTree },
                    references,
                    new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)
                );

                using (var ms = new MemoryStream())
                {
                    EmitResult result = compilation.Emit(ms);
                    if (!result.Success)
                    {
                        // All diagnostics are joined, so warnings appear alongside the errors that
                        // failed the build.
                        var errors = string.Join("\n", result.Diagnostics.Select(d => d.ToString()));
                        DarkMessageBox.Show(this, $"Compilation failed:\n{errors}", "Plugin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    var assembly = Assembly.Load(ms.ToArray());

                    Type targetType;
                    if (string.IsNullOrEmpty(className))
                    {
                        // False sorts before true, so public classes that have a method named
                        // methodName come first. With classes A (no Main) and B (Main), B is
                        // chosen. If none has one, the first public class is taken and the check
                        // below reports the missing method. Overloads of that name make GetMethod
                        // throw, which ends in the outer catch.
                        targetType = assembly.GetTypes().Where(t => t.IsClass && t.IsPublic).OrderBy(t => t.GetMethod(methodName) == null).FirstOrDefault();
                    }
                    else
                    {
                        // Matches the simple name only, so the first type with that name in any
                        // namespace wins.
                        targetType = assembly.GetTypes().FirstOrDefault(t => t.Name == className);
                    }

                    if (targetType == null)
                    {
                        DarkMessageBox.Show(this, $"Class '{className ?? "any"}' not found.", "Plugin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    var method = targetType.GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
                    if (method == null)
                    {
                        DarkMessageBox.Show(this, $"No public method named '{methodName}' found in {targetType.Name}.", "Plugin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    object instance = null;
                    // An instance method needs a public parameterless constructor; without one,
                    // Activator throws and the outer catch reports it.
                    if (!method.IsStatic)
                    {
                        instance = Activator.CreateInstance(targetType);
                    }

                    // An empty argument array means a target method that takes parameters makes
                    // Invoke throw, and the outer catch reports that.
                    object[] args = new object[0];

                    // Invoke with no parameters
                    method.Invoke(instance, args);
                }
            }
            catch (Exception ex)
            {
                DarkMessageBox.Show(this, $"Plugin execution failed:\n{ex.Message}", "Plugin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The default title "Program" is saved as an empty name. TagName is carried over from any
        /// stored program with the same name, compared without case, so saving again keeps its tag.
        /// Afterwards the host rebuilds its program menu so the saved entry appears there.
        /// </summary>
        private void stylishButtonSave_Click(object sender, EventArgs e)
        {
            var data = GetData();
            var program = new ProgramModel
            {
                Name = data.Name == "Program" ? "" : data.Name,
                Code = data.Code,
                Library = data.Library,
                TagName = GlobalVariable.LoadPrograms()?.FirstOrDefault(p => p.Name.Equals(data.Name, StringComparison.OrdinalIgnoreCase))?.TagName ?? string.Empty
            };
            GlobalVariable.SaveProgram(program);
            TabText = program.Name;

            // This works only when the dock panel's direct parent is the MainForm.
            var main = this.DockPanel.Parent as MainForm;
            main.BuildProgramMenu();
        }
    }
    /// <summary>
    /// Carries the same three values that GetData reads and that the constructor and
    /// SetPersistString write back.
    /// </summary>
    public class ProgramPersistData
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Library { get; set; }
    }
}

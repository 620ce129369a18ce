using ApplicationClasses;
using MultiDocWebView.UI.Forms;
using MultiDocWebView.UI.ProgramForms;
using System;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MultiDocWebView
{
    public partial class MainForm
    {
        private ToolStripMenuItem programsToolStripMenuItem;
        private ToolStripMenuItem newProgramToolStripMenuItem;
        private ToolStripMenuItem manageProgramsToolStripMenuItem;

        /// <summary>The Programs menu: New Program, Manage Programs… and the saved programs by tag.</summary>
        private void InitializeProgramMenu()
        {
            newProgramToolStripMenuItem = new ToolStripMenuItem("New Program");
            newProgramToolStripMenuItem.Click += (s, e) => CreateProgramContent(null, null);

            manageProgramsToolStripMenuItem = new ToolStripMenuItem("Manage Programs…");
            manageProgramsToolStripMenuItem.Click += (s, e) =>
            {
                using (var form = new ManageProgramsForm { Owner = this })
                {
                    form.ShowDialog();
                }
            };

            programsToolStripMenuItem = new ToolStripMenuItem("&Programs");
            menuStrip.Items.Insert(menuStrip.Items.IndexOf(fileToolStripMenuItem) + 1, programsToolStripMenuItem);

            BuildProgramMenu();
        }

        /// <summary>Opens a program editor as a document: a saved program, a copy of an editor's data, or (both null) a new program.</summary>
        public void CreateProgramContent(ProgramModel programModel, ProgramPersistData persistData)
        {
            var programContent = new ProgramContent(programModel, persistData);
            programContent.Show(dockPanel, DockState.Document);
        }

        /// <summary>Fills the Programs menu again from the saved programs: untagged ones first, then one submenu a tag.</summary>
        public void BuildProgramMenu()
        {
            programsToolStripMenuItem.DropDownItems.Clear();
            programsToolStripMenuItem.DropDownItems.Add(newProgramToolStripMenuItem);
            programsToolStripMenuItem.DropDownItems.Add(manageProgramsToolStripMenuItem);

            var programs = GlobalVariable.LoadPrograms() ?? new System.Collections.Generic.List<ProgramModel>();
            if (programs.Count == 0)
                return;

            programsToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());

            AddGroupedByTag(programsToolStripMenuItem,
                programs.GroupBy(p => p.TagName ?? string.Empty).OrderBy(g => g.Key.Length > 0),
                program =>
                {
                    var item = new ToolStripMenuItem(program.Name);
                    item.Click += (s, e) => CreateProgramContent(program, null);
                    return item;
                });
        }
    }
}

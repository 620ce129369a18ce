using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace WinformsUI.TitleBar
{
    /// <summary>
    /// A small list of completions shown under the caret of a RichTextBox: C#'s keywords and the words
    /// already in the box that start with the word being typed, or after a '.' the members of what stands
    /// before it. It never takes the focus from the box.
    /// </summary>
    public class CodeCompletePopupForm : Form
    {
        /// <summary>
        /// Window styles for CreateParams: a popup that stays out of the taskbar and Alt+Tab and is
        /// not activated when clicked.
        /// </summary>
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int WS_POPUP = unchecked((int)0x80000000);

        /// <summary>
        /// Every C# keyword and contextual keyword once; the Where drops kinds that have no text of
        /// their own.
        /// </summary>
        private static readonly string[] Keywords = SyntaxFacts.GetKeywordKinds()
            .Concat(SyntaxFacts.GetContextualKeywordKinds())
            .Select(SyntaxFacts.GetText)
            .Where(k => !string.IsNullOrEmpty(k))
            .Distinct()
            .ToArray();

        /// <summary>
        /// Identifiers only, so numbers and operators never become suggestions; words inside
        /// comments and strings still match.
        /// </summary>
        private static readonly Regex WordPattern = new Regex(@"[A-Za-z_][A-Za-z0-9_]*", RegexOptions.Compiled);

        // The references the program editor compiles with (every loaded assembly that has a file), bound once
        private static CSharpCompilation _compilation;

        private readonly RichTextBox _richTextBox;
        private readonly ListBox _listBox;
        private string _prefix = string.Empty;

        public CodeCompletePopupForm(RichTextBox richTextBox)
        {
            _richTextBox = richTextBox;

            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Size = new Size(220, 160);
            BackColor = Color.FromArgb(63, 63, 70);
            Padding = new Padding(1);

            _listBox = new ListBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackColor = Color.FromArgb(37, 37, 38),
                ForeColor = Color.FromArgb(220, 220, 220),
                Font = new Font("Consolas", 10F),
                IntegralHeight = false,
                TabStop = false
            };
            Controls.Add(_listBox);
        }

        /// <summary>
        /// Together with WS_EX_NOACTIVATE, showing or clicking the list leaves the RichTextBox
        /// focused and its form active.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.Style |= WS_POPUP;
                cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
                return cp;
            }
        }

        /// <summary>Shows the words that start with the word being typed (after a '.', the members of what stands
        /// before it that start with what follows it), or hides the list when there are none.</summary>
        public void ShowSuggestions(string partialWord)
        {
            _prefix = partialWord ?? string.Empty;
            // After a '.', only the part after the last '.' is matched: for "Console.Wr", dot is 7
            // and _prefix is "Wr".
            int dot = _prefix.LastIndexOf('.');
            if (dot >= 0)
                _prefix = _prefix.Substring(dot + 1);

            // An empty word hides the list, but right after a '.' ("Console.") every member is
            // offered.
            if (_prefix.Length == 0 && dot < 0)
            {
                Hide();
                return;
            }

            var suggestions = dot >= 0
                ? Matching(GetMemberNames(_richTextBox.SelectionStart - _prefix.Length - 1), _prefix)
                : GetSuggestions(_prefix);
            if (suggestions.Count == 0)
            {
                Hide();
                return;
            }

            _listBox.BeginUpdate();
            _listBox.Items.Clear();
            _listBox.Items.AddRange(suggestions.Cast<object>().ToArray());
            // The first suggestion starts selected, so inserting right away takes it.
            _listBox.SelectedIndex = 0;
            _listBox.EndUpdate();

            // Just under the caret
            var caret = _richTextBox.GetPositionFromCharIndex(_richTextBox.SelectionStart);
            // Two pixels below the caret line's font height, in screen coordinates because the
            // popup is a top-level window.
            Location = _richTextBox.PointToScreen(new Point(caret.X, caret.Y + _richTextBox.Font.Height + 2));

            if (!Visible)
            {
                // Owning the popup keeps it above the editor's form and hides it when that form is
                // minimized.
                if (Owner == null && _richTextBox.TopLevelControl is Form owner)
                    Owner = owner;
                Show();
                // The typing stays in the box
                _richTextBox.Focus();
            }
        }

        private List<string> GetSuggestions(string prefix)
        {
            var words = WordPattern.Matches(_richTextBox.Text).Cast<Match>().Select(m => m.Value);
            return Matching(Keywords.Concat(words), prefix);
        }

        private static List<string> Matching(IEnumerable<string> words, string prefix)
        {
            return words
                .Where(w => w.Length > prefix.Length && w.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Distinct()
                .OrderBy(w => w, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>The names of the members of the namespace, type or value left of the '.' at <paramref name="dotPosition"/>
        /// in the box's code (none when that is not known).</summary>
        private IEnumerable<string> GetMemberNames(int dotPosition)
        {
            var tree = CSharpSyntaxTree.ParseText(_richTextBox.Text);
            // The token at the '.' has as parent the member access (a.b) or qualified name (A.B)
            // whose left side is wanted; any other parent gives no members.
            var left = tree.GetRoot().FindToken(dotPosition).Parent switch
            {
                MemberAccessExpressionSyntax access => access.Expression,
                QualifiedNameSyntax name => name.Left,
                _ => null
            };
            if (left == null)
                return Enumerable.Empty<string>();

            // Built once for all popups from the assemblies loaded at that moment, so ones loaded
            // later are never seen. Dynamic and in-memory assemblies have no file to reference.
            _compilation ??= CSharpCompilation.Create("CodeComplete", references: AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
                .Select(a => MetadataReference.CreateFromFile(a.Location)));
            // AddSyntaxTrees returns a new compilation, so the cached one stays without code and
            // each call binds only the current text.
            var model = _compilation.AddSyntaxTrees(tree).GetSemanticModel(tree);
            var symbol = model.GetSymbolInfo(left).Symbol;
            // A namespace or a type offers what it holds; a value the instance members of its type
            var members = symbol is INamespaceOrTypeSymbol container
                ? model.LookupStaticMembers(dotPosition, container)
                : model.GetTypeInfo(left).Type is ITypeSymbol type && type.TypeKind != TypeKind.Error
                    ? model.LookupSymbols(dotPosition, type, includeReducedExtensionMethods: true).Where(m => !m.IsStatic)
                    : Enumerable.Empty<ISymbol>();
            // Drops names that can't be typed, such as constructors, operators and accessors.
            return members.Where(m => m.CanBeReferencedByName).Select(m => m.Name);
        }

        public void SelectPrevious()
        {
            if (_listBox.Items.Count == 0)
                return;
            // Stops at the first and last items instead of wrapping.
            _listBox.SelectedIndex = Math.Max(0, _listBox.SelectedIndex - 1);
        }

        public void SelectNext()
        {
            if (_listBox.Items.Count == 0)
                return;
            _listBox.SelectedIndex = Math.Min(_listBox.Items.Count - 1, _listBox.SelectedIndex + 1);
        }

        /// <summary>Replaces the word being typed with the chosen suggestion and hides the list.</summary>
        public void InsertSelectedSuggestion()
        {
            if (_listBox.SelectedItem is string suggestion)
            {
                int caret = _richTextBox.SelectionStart;
                // Only the text after the last '.' is replaced, since _prefix holds just that:
                // "Console.Wr" becomes "Console.WriteLine". Math.Max keeps the start at 0 when the
                // caret is nearer the start than the prefix is long.
                int start = Math.Max(0, caret - _prefix.Length);
                _richTextBox.Select(start, caret - start);
                _richTextBox.SelectedText = suggestion;
            }
            // The list hides even when nothing was selected.
            Hide();
        }
    }
}

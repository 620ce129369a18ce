/*
 * Shows the profiles as colour swatches with names, lets the user add, recolour and remove them,
 * and returns the one picked with OK. The list is loaded once in the constructor, and the default
 * profile is put first when it is missing. Add, Color and Remove each change _profiles, save the
 * whole list at once with GlobalVariable.SaveProfiles, then repaint or rebuild the ListBox through
 * RefreshList. RefreshList reselects an item and calls UpdateButtons. Because those saves happen
 * right away, Cancel discards only the choice of profile, not the edits.
 */
using ApplicationClasses;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.ProfileForms
{
    /// <summary>
    /// Lists the web profiles (<c>GlobalVariable.Load/SaveProfiles</c>), adds and removes them and picks their colour;
    /// OK hands back the chosen one as <see cref="SelectedProfile"/>.
    /// </summary>
    public class ManageProfileForm : Form
    {
        /// <summary>
        /// Colours handed to new profiles in turn. The first is also given to a default profile
        /// that has to be inserted.
        /// </summary>
        private static readonly Color[] NewProfileColors =
        {
            Color.FromArgb(0, 122, 204), Color.FromArgb(16, 185, 129), Color.FromArgb(230, 110, 0),
            Color.FromArgb(220, 53, 69), Color.FromArgb(139, 92, 246), Color.FromArgb(234, 179, 8)
        };

        /// <summary>
        /// The list being edited. ListBox items are these same objects, so a change made here shows
        /// on the next repaint.
        /// </summary>
        private readonly List<ProfileModel> _profiles;
        private readonly ListBox _listBoxProfiles;
        private readonly TextBox _textBoxName;
        private readonly Button _buttonAdd;
        private readonly Button _buttonRemove;
        private readonly Button _buttonColor;
        private readonly Button _buttonOk;

        /// <summary>
        /// Set only by OK; it stays null when the form is cancelled.
        /// </summary>
        public ProfileModel SelectedProfile { get; private set; }

        public ManageProfileForm(string currentProfileName)
        {
            Text = "Manage Profiles";
            ClientSize = new Size(360, 340);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.FromArgb(30, 30, 30);
            ForeColor = Color.FromArgb(220, 220, 220);
            Font = new Font("Segoe UI", 9F);

            _profiles = GlobalVariable.LoadProfiles() ?? new List<ProfileModel>();
            var defaultProfile = GlobalVariable.UserData.DefaultProfile;
            // Names compare without regard to case. When no profile matches the default name, one
            // is inserted at the top so it can be listed and chosen; this also means the list is
            // never empty.
            if (!_profiles.Any(p => string.Equals(p.Name, defaultProfile, StringComparison.OrdinalIgnoreCase)))
            {
                _profiles.Insert(0, new ProfileModel { Name = defaultProfile, Color = NewProfileColors[0] });
            }

            _listBoxProfiles = new ListBox
            {
                Name = "listBoxProfiles",
                Location = new Point(12, 12),
                Size = new Size(220, 274),
                DrawMode = DrawMode.OwnerDrawFixed,
                ItemHeight = 24,
                BackColor = Color.FromArgb(37, 37, 38),
                ForeColor = ForeColor,
                BorderStyle = BorderStyle.FixedSingle
            };
            _listBoxProfiles.DrawItem += ListBoxProfiles_DrawItem;
            _listBoxProfiles.SelectedIndexChanged += (s, e) => UpdateButtons();
            // Double-clicking an item acts as OK, and does nothing when no item is selected.
            _listBoxProfiles.DoubleClick += (s, e) => { if (_listBoxProfiles.SelectedItem != null) _buttonOk.PerformClick(); };

            _textBoxName = new TextBox
            {
                Name = "textBoxName",
                Location = new Point(244, 12),
                Size = new Size(104, 23),
                BackColor = Color.FromArgb(51, 51, 55),
                ForeColor = ForeColor,
                BorderStyle = BorderStyle.FixedSingle
            };

            _buttonAdd = CreateButton("buttonAdd", "Add", new Point(244, 42));
            _buttonAdd.Click += ButtonAdd_Click;
            _buttonColor = CreateButton("buttonColor", "Color…", new Point(244, 80));
            _buttonColor.Click += ButtonColor_Click;
            _buttonRemove = CreateButton("buttonRemove", "Remove", new Point(244, 118));
            _buttonRemove.Click += ButtonRemove_Click;

            _buttonOk = CreateButton("buttonOk", "OK", new Point(164, 300));
            _buttonOk.Click += ButtonOk_Click;
            var buttonCancel = CreateButton("buttonCancel", "Cancel", new Point(258, 300));
            buttonCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { _listBoxProfiles, _textBoxName, _buttonAdd, _buttonColor, _buttonRemove, _buttonOk, buttonCancel });
            AcceptButton = _buttonOk;
            CancelButton = buttonCancel;

            // Starts on the profile the caller names, or on the first profile when no name
            // matches.
            RefreshList(_profiles.FirstOrDefault(p => string.Equals(p.Name, currentProfileName, StringComparison.OrdinalIgnoreCase))
                        ?? _profiles.FirstOrDefault());
        }

        /// <summary>
        /// OK and Cancel are 90 pixels wide and the side buttons 104, matching the name box; all of
        /// them are 28 high.
        /// </summary>
        private Button CreateButton(string name, string text, Point location)
        {
            return new Button
            {
                Name = name,
                Text = text,
                Location = location,
                Size = new Size(name == "buttonOk" || name == "buttonCancel" ? 90 : 104, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(62, 62, 64),
                ForeColor = Color.FromArgb(220, 220, 220)
            };
        }

        /// <summary>
        /// The selected profile, or null when nothing is selected.
        /// </summary>
        private ProfileModel Selected => _listBoxProfiles.SelectedItem as ProfileModel;

        private void RefreshList(ProfileModel select)
        {
            _listBoxProfiles.BeginUpdate();
            _listBoxProfiles.Items.Clear();
            foreach (var profile in _profiles)
            {
                _listBoxProfiles.Items.Add(profile);
            }
            _listBoxProfiles.EndUpdate();
            // The argument must be one of the objects in _profiles. Passing null leaves nothing
            // selected, and UpdateButtons then disables OK, Color and Remove.
            _listBoxProfiles.SelectedItem = select;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var selected = Selected;
            _buttonOk.Enabled = selected != null;
            _buttonColor.Enabled = selected != null;
            // The default profile stays: new tabs open with it
            _buttonRemove.Enabled = selected != null &&
                !string.Equals(selected.Name, GlobalVariable.UserData.DefaultProfile, StringComparison.OrdinalIgnoreCase);
        }

        private void ListBoxProfiles_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The index is -1 when there is no item to paint, and then nothing is drawn.
            if (e.Index < 0) return;
            var profile = (ProfileModel)_listBoxProfiles.Items[e.Index];
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            using (var back = new SolidBrush(selected ? Color.FromArgb(63, 63, 70) : _listBoxProfiles.BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            // The swatch is a square inset 4 pixels on each side. With ItemHeight 24 it is 16 by
            // 16, so the name starts 6 pixels to its right, at X + 26.
            var swatch = new Rectangle(e.Bounds.X + 4, e.Bounds.Y + 4, e.Bounds.Height - 8, e.Bounds.Height - 8);
            using (var brush = new SolidBrush(profile.Color))
            {
                e.Graphics.FillRectangle(brush, swatch);
            }
            // The width subtracts the swatch and both gaps (16 + 10 = 26), so the text area ends
            // at the item's right edge. The name is centred vertically.
            var textBounds = new Rectangle(swatch.Right + 6, e.Bounds.Y, e.Bounds.Width - swatch.Width - 10, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, profile.Name, Font, textBounds, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            var typed = _textBoxName.Text.Trim();
            var name = GlobalVariable.ValidateProfileName(typed);
            // ValidateProfileName returns a name. When that name differs from the trimmed input,
            // the input is rejected rather than corrected.
            if (name != typed)
            {
                DarkMessageBox.Show(this, "A profile name may have letters, digits, spaces, '_' and '-' only.",
                    "Invalid Profile Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The duplicate check ignores case, like the other name lookups in this form.
            if (_profiles.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                DarkMessageBox.Show(this, $"A profile named '{name}' already exists.",
                    "Duplicate Profile", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The colour cycles by the current count: with 7 profiles, 7 % 6 = 1 picks the second
            // colour.
            var profile = new ProfileModel { Name = name, Color = NewProfileColors[_profiles.Count % NewProfileColors.Length] };
            _profiles.Add(profile);
            GlobalVariable.SaveProfiles(_profiles);
            _textBoxName.Clear();
            RefreshList(profile);
        }

        private void ButtonColor_Click(object sender, EventArgs e)
        {
            var profile = Selected;
            if (profile == null) return;

            // The dialog opens on the current colour. Only OK changes the profile, saves the list
            // and repaints; Invalidate is enough because the ListBox holds the same object.
            using (var colorDialog = new DarkColorDialog { SelectedColor = profile.Color })
            {
                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    profile.Color = colorDialog.SelectedColor;
                    GlobalVariable.SaveProfiles(_profiles);
                    _listBoxProfiles.Invalidate();
                }
            }
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            var profile = Selected;
            if (profile == null) return;

            if (DarkMessageBox.Show(this, $"Remove the profile '{profile.Name}'?", "Remove Profile",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Remove is disabled for the default profile, so it always remains and the selection
            // can move to the first entry.
            _profiles.Remove(profile);
            GlobalVariable.SaveProfiles(_profiles);
            RefreshList(_profiles.FirstOrDefault());
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // OK also saves the list, which stores an inserted default profile even when nothing
            // else was edited. With no selection, nothing happens.
            SelectedProfile = Selected;
            if (SelectedProfile == null) return;

            GlobalVariable.SaveProfiles(_profiles);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

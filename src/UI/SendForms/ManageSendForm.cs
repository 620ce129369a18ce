/*
 * Fills a ListView from GlobalVariable.LoadSends. Each row is coloured by its send and carries the
 * SendModel in Tag. The row whose name equals the caller's default is preselected, and OK or a
 * double-click returns that row's model in SelectedSend.
 */
using ApplicationClasses;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MultiDocWebView.UI.SendForms
{
    /// <summary>
    /// Picks how the chat prompt sends: the three fixed sends (Send All, Send All 1, Send All 2) first, then the saved ones.
    /// </summary>
    public class ManageSendForm : Form
    {
        private readonly ListView _listViewSends;
        private readonly Button _buttonOK;

        public SendModel SelectedSend { get; private set; }

        public ManageSendForm(string defaultSendName)
        {
            Text = "Send";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Font = new Font("Segoe UI", 9F);
            ClientSize = new Size(520, 300);

            _listViewSends = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = false,
                HideSelection = false,
                Name = "listViewSends"
            };
            _listViewSends.Columns.Add("Name", 140);
            _listViewSends.Columns.Add("Description", 360);
            foreach (var send in GlobalVariable.LoadSends())
            {
                // Tag keeps the model, so OK returns the object and not the displayed name.
                var item = new ListViewItem(send.Name) { Tag = send, ForeColor = send.Color };
                item.SubItems.Add(send.Description);
                _listViewSends.Items.Add(item);
            }
            // The match is exact and case-sensitive. With no match, nothing is selected and OK
            // starts disabled.
            var selected = _listViewSends.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == defaultSendName);
            if (selected != null)
                selected.Selected = true;
            // Attached after the initial selection is made; OK's first state comes from that
            // preselection when the button is built below.
            _listViewSends.SelectedIndexChanged += (s, e) => _buttonOK.Enabled = _listViewSends.SelectedItems.Count > 0;
            _listViewSends.DoubleClick += buttonOK_Click;

            // Right-to-left flow puts the first control added, Cancel, at the right edge and OK to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 38, Padding = new Padding(4) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "buttonCancel" };
            _buttonOK = new Button { Text = "OK", Name = "buttonOK", Enabled = selected != null };
            _buttonOK.Click += buttonOK_Click;
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(_buttonOK);

            Controls.Add(_listViewSends);
            Controls.Add(buttons);
            AcceptButton = _buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Enter and double-click also come here, so an empty selection just returns and the form
        /// stays open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (_listViewSends.SelectedItems.Count == 0)
                return;
            SelectedSend = (SendModel)_listViewSends.SelectedItems[0].Tag;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

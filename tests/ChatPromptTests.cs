using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ApplicationClasses;
using MultiDocWebView.UI.ChatPromptForms;
using MultiDocWebView.UI.Components;
using MultiDocWebView.UI.Forms;
using MultiDocWebView.UI.InstructionForms;
using MultiDocWebView.UI.SendForms;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class ChatPromptTests
    {
        private const int WM_PASTE = 0x302;

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void PasteAsksTheAttachmentHandlerFirstAndPastesTextOnlyWhenItDeclines()
        {
            Ui.Run(() =>
            {
                using var form = new Form();
                var box = new PlainTextRichTextBox();
                form.Controls.Add(box);
                form.Show();
                Clipboard.SetText("pasted text");
                var paste = Message.Create(box.Handle, WM_PASTE, IntPtr.Zero, IntPtr.Zero);

                int asked = 0;
                box.AttachmentPasteHandler = () => { asked++; return true; };
                box.WindowTarget.OnMessage(ref paste);
                Assert.Equal(1, asked);
                Assert.Equal("", box.Text);

                box.AttachmentPasteHandler = () => { asked++; return false; };
                box.WindowTarget.OnMessage(ref paste);
                Assert.Equal(2, asked);
                Assert.Equal("pasted text", box.Text);
            });
        }

        [Fact]
        public void ManageSendFormListsTheFixedSendsFirstAndHandsBackThePickedOne()
        {
            Ui.Run(() =>
            {
                var userSend = new SendModel { Name = "My Send", Description = "mine" };
                Assert.True(GlobalVariable.SaveSends(new List<SendModel> { userSend }));
                try
                {
                    using var form = new ManageSendForm("Send All 1");
                    form.Show();
                    var list = Find<ListView>(form, "listViewSends");
                    Assert.Equal(new[] { "Send All", "Send All 1", "Send All 2", "My Send" },
                        list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                    Assert.Equal("Send All 1", list.SelectedItems[0].Text);

                    list.Items[3].Selected = true;
                    Find<Button>(form, "buttonOK").PerformClick();

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal("My Send", form.SelectedSend.Name);
                }
                finally
                {
                    File.Delete(GlobalVariable.BRIRIBEXSendFile);
                }
            });
        }

        [Fact]
        public void ManageInstructionFormSavesTheBoxTextAndPutsAPickedInstructionIntoTheBox()
        {
            Ui.Run(() =>
            {
                File.Delete(GlobalVariable.BRIRIBEXInstructionFile);
                try
                {
                    using var owner = new Form();
                    var box = new PlainTextRichTextBox { Text = "Answer in French. " };
                    owner.Controls.Add(box);
                    owner.Show();

                    var form = new ManageInstructionForm(box);
                    form.Show(owner);
                    Find<TextBox>(form, "textBoxName").Text = "French";
                    Find<Button>(form, "buttonAdd").PerformClick();
                    var saved = GlobalVariable.LoadInstructions().Single();
                    Assert.Equal(("French", "Answer in French. "), (saved.Name, saved.Instruction));
                    form.Close();

                    box.Text = "";
                    form = new ManageInstructionForm(box);
                    form.Show(owner);
                    var list = Find<ListView>(form, "listViewInstructions");
                    list.Items[0].Selected = true;
                    Find<Button>(form, "buttonUse").PerformClick();

                    Assert.Equal("Answer in French. ", box.Text);
                    Assert.True(form.IsDisposed || !form.Visible);
                }
                finally
                {
                    File.Delete(GlobalVariable.BRIRIBEXInstructionFile);
                }
            });
        }

        [Fact]
        public void ChatPromptFormOffersTheExistingTagsAndHandsBackTheEditedPrompt()
        {
            Ui.Run(() =>
            {
                var prompt = new ChatPromptModel { Name = "Review", Prompt = "Review this code", TagName = "Code" };
                using var form = new ChatPromptForm(prompt, new HashSet<string> { "Code", "Mail" });
                form.Show();
                var tag = Find<ComboBox>(form, "comboBoxTag");
                Assert.Equal(new[] { "Code", "Mail" }, tag.Items.Cast<string>().ToArray());
                Assert.Equal("Review", Find<TextBox>(form, "textBoxName").Text);

                Find<TextBox>(form, "textBoxPrompt").Text = "Write a reply";
                tag.Text = "Mail";
                Find<Button>(form, "buttonOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(("Review", "Write a reply", "Mail"),
                    (form.ChatPrompt.Name, form.ChatPrompt.Prompt, form.ChatPrompt.TagName));
            });
        }
    }
}

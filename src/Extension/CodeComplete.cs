/*
 * Adds word completion to a RichTextBox by listening to its KeyDown, KeyPress and TextChanged
 * events and handing the word before the caret to a CodeCompletePopupForm, which shows, navigates
 * and inserts suggestions. Ctrl+Space asks for suggestions directly, typing a letter or a dot asks
 * after the keystroke has been applied, and added text in the CJK Unified Ideographs range (U+4E00
 * to U+9FFF) asks from TextChanged. _lastTextLength carries the text length between TextChanged
 * calls so that only newly added characters are examined.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using MultiDocWebView.UI.Components;
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows.Forms;
using WinformsUI.TitleBar;

public class RichTextBoxCodeCompleteExtension
{
    private CodeCompletePopupForm _codeCompletePopupForm;
    private RichTextBox _richTextBox;  // 添加一个字段来存储 RichTextBox 的引用
    /// <summary>
    /// Text length seen at the previous TextChanged, used to work out how many characters were just
    /// added.
    /// </summary>
    private int _lastTextLength = 0;

    public RichTextBoxCodeCompleteExtension(RichTextBox richTextBox)
    {
        _richTextBox = richTextBox; // 保存 RichTextBox 的引用
        _codeCompletePopupForm = new CodeCompletePopupForm(_richTextBox); // 传入 RichTextBox

        // 订阅 RichTextBox 的事件
        _richTextBox.KeyDown += RichTextBox1_KeyDown;
        _richTextBox.KeyPress += RichTextBox1_KeyPress;  // 添加 KeyPress 事件
        _richTextBox.TextChanged += RichTextBox1_TextChanged;
    }

    // 更新快捷键处理逻辑
    private void RichTextBox1_KeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Space 触发代码补全
        if (e.KeyCode == Keys.Space && e.Control)
        {
            // Ctrl+Space works whether or not the popup is already open.
            ShowSuggestions();
            e.Handled = true;
            return;
        }

        // 仅在补全窗口可见时处理这些键
        if (_codeCompletePopupForm.Visible)
        {
            // Keys other than these four fall through untouched, so typing continues to reach the
            // text box while the popup is open.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    _codeCompletePopupForm.SelectPrevious();
                    e.Handled = true;
                    break;

                case Keys.Down:
                    _codeCompletePopupForm.SelectNext();
                    e.Handled = true;
                    break;

                case Keys.Enter:
                    _codeCompletePopupForm.InsertSelectedSuggestion();
                    // SuppressKeyPress keeps Enter from inserting a line break and from raising
                    // KeyPress after the suggestion is inserted.
                    e.SuppressKeyPress = true;
                    break;

                case Keys.Escape:
                    _codeCompletePopupForm.Hide();
                    e.Handled = true;
                    break;
            }

            // 如果补全窗口可见，确保焦点回到 RichTextBox
            _richTextBox.Focus();
        }
    }

    // 更加简洁的字符输入触发
    private void RichTextBox1_KeyPress(object sender, KeyPressEventArgs e)
    {
        // 只在字母和点号输入时触发
        if (char.IsLetter(e.KeyChar) || e.KeyChar == '.')
        {
            // KeyPress fires before the character is in the text, so the lookup is queued to run
            // after it has been inserted and SelectionStart has advanced.
            _richTextBox.BeginInvoke(new MethodInvoker(() =>
            {
                ShowSuggestions();
            }));
        }
    }

    // TextChanged 事件仅在需要时触发补全
    private void RichTextBox1_TextChanged(object sender, EventArgs e)
    {
        // 只有在文本长度增加且最后输入是有效字符时才触发补全
        if (_richTextBox.Text.Length > _lastTextLength)
        {
            // Example: length goes from 10 to 11 with the caret at 11, so added is 1 and the
            // substring is the single character at index 10; a paste adds several at once.
            int added = _richTextBox.Text.Length - _lastTextLength;
            // Math.Max keeps the start index from going negative when the caret sits before the
            // added span.
            string newText = _richTextBox.Text.Substring(Math.Max(0, _richTextBox.SelectionStart - added), added);
            foreach (char c in newText)
            {
                if (IsChineseCharacter(c))
                {
                    // Runs once per matching character, so a multi-character insert refreshes the
                    // popup repeatedly.
                    ShowSuggestions();
                }
            }
            _lastTextLength = _richTextBox.Text.Length;
        }
        else if (_richTextBox.Text.Length < _lastTextLength)
        {
            // 用户删除文本时，更新最后的文本长度
            _lastTextLength = _richTextBox.Text.Length;
        }
    }

    /// <summary>
    /// 简化的补全触发方法
    /// </summary>
    private void ShowSuggestions()
    {
        int currentPosition = _richTextBox.SelectionStart;

        // A caret at the very start has no preceding word; the popup is left as it is rather than
        // hidden.
        if (currentPosition == 0)
            return;

        // 获取当前光标前的文本
        string fullText = _richTextBox.Text;

        // 从光标位置向前查找最近的单词
        int wordStart = currentPosition - 1;
        // Walks left until a separator or the start of the text. Example: "foo(bar" with the caret
        // at 7 stops on '(' at 3, so wordStart becomes 4 and the word is "bar".
        while (wordStart >= 0 && !IsWordSeparator(fullText[wordStart]))
        {
            wordStart--;
        }
        wordStart++;

        // 提取当前正在输入的单词
        string partialWord = fullText.Substring(wordStart, currentPosition - wordStart);

        // 如果有输入内容，立即显示补全
        if (!string.IsNullOrWhiteSpace(partialWord))
        {
            _codeCompletePopupForm.ShowSuggestions(partialWord);
        }
        else
        {
            // Hides the popup when only separators or whitespace precede the caret.
            _codeCompletePopupForm.Hide();
        }
    }

    /// <summary>
    /// 判断是否为单词分隔符
    /// </summary>
    private bool IsWordSeparator(char c)
    {
        // 扩展分隔符，增强补全的精准性
        return char.IsWhiteSpace(c) ||
               c == '(' || c == ')' ||
               c == '{' || c == '}' ||
               c == '[' || c == ']' ||
               c == ';' || c == ',';
    }

    // 检查是否为中文字符
    private bool IsChineseCharacter(char c)
    {
        // Covers the CJK Unified Ideographs block; other CJK blocks and punctuation do not count.
        return c >= 0x4E00 && c <= 0x9FFF;
    }
}

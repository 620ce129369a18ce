/*
 * A saved instruction: its name and its text, one list entry.
 */
namespace MultiDocWebView.UI.InstructionForms
{
    public class InstructionModel
    {
        public string Name { get; set; }
        public string Instruction { get; set; }
    }
}

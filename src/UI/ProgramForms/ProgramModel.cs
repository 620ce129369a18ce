/*
 * Holds four settable string properties with no logic, defaults or validation; each starts as
 * null.
 */
namespace MultiDocWebView.UI.ProgramForms
{
    public class ProgramModel
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Library { get; set; }
        public string TagName { get; set; }
    }
}

/*
 * Holds a named prompt text and a tag name as three plain string properties, all null until set.
 */
using Newtonsoft.Json;

namespace ApplicationClasses {
    public class ChatPromptModel {
        public string Name {
            get;
            set;
        }
        public string Prompt {
            get;
            set;
        }

        public string TagName {
            get;
            set;
        }
    }
}

/*
 * Serializable models for profiles and for named send actions, each send holding a list of events.
 * Colors go to JSON as HTML color strings through ColorString, which converts to and from the
 * ignored Color property. Each new object gets a fresh GUID Id, which deserialization can
 * overwrite.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace ApplicationClasses {

    public class ProfileModel {
        public string Id {
            get;
            set;
        } = Guid.NewGuid().ToString();
        public string Name {
            get;
            set;
        } = "";
        [JsonProperty("Color")]
        public string ColorString {
            // Serialized under the key Color; ColorTranslator.ToHtml turns Color.White into
            // "White" and an unnamed color into "#RRGGBB".
            get => ColorTranslator.ToHtml(Color);
            set => Color = ColorTranslator.FromHtml(value);
        }

        [JsonIgnore]
        public Color Color {
            get;
            set;
        } = Color.White;
    }

    public class SendModel {
        public string Id {
            get;
            set;
        } = Guid.NewGuid().ToString();
        public string Name {
            get;
            set;
        } = "";
        public string Description {
            get;
            set;
        } = "";
        [JsonProperty("Color")]
        public string ColorString {
            get => ColorTranslator.ToHtml(Color);
            set => Color = ColorTranslator.FromHtml(value);
        }
        [JsonIgnore]
        public Color Color {
            get;
            set;
        } = Color.Black;
        /// <summary>
        /// Events for this send, kept in list order. The list starts empty rather than null.
        /// </summary>
        public List<SendEvent> TriggerEvent {
            get;
            set;
        } = new List<SendEvent>();
    }

    public class SendEvent {
        public int Delay {
            get;
            set;
        }
        public string FilePath {
            get;
            set;
        } = "";
        public string EventName {
            get;
            set;
        } = "";

    }
}

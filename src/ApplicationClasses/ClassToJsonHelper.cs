/*
 * Reads and writes objects as indented JSON files through one shared settings object. A missing
 * file yields a new default instance, and any failure in either direction is rethrown with the
 * original exception as inner.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace ApplicationClasses {

    public static class ClassToJsonHelper {
        /// <summary>
        /// Replace makes loaded values overwrite collections a constructor already filled instead
        /// of appending to them; Ignore skips JSON properties with no matching member.
        /// </summary>
        private static JsonSerializerSettings settings = new JsonSerializerSettings() {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Formatting = Formatting.Indented,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T LoadFromFile<T>(string filePath) where T : new() {
            try {
                // An absent file is not an error here.
                if(!File.Exists(filePath)) {
                    return new T();
                }
                string json = File.ReadAllText(filePath);
                return JsonConvert.DeserializeObject<T>(json, settings);
            } catch(Exception ex) {
                throw new Exception("Could not load from file.", ex);
            }
        }

        public static void SaveToFile<T>(string filePath, T obj) {
            try {
                string JsonData = JsonConvert.SerializeObject(obj, settings);
                File.WriteAllText(filePath, JsonData);
            } catch(Exception ex) {
                throw new Exception("Could not save to file.", ex);
            }
        }
    }
}

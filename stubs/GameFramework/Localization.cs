// Stand-in for the game framework's localization component (written from its callers in src/).
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// ParseData reads &lt;Dictionaries&gt;&lt;Dictionary Language=".."&gt;&lt;String Key=".." Value=".."/&gt;..
    /// and keeps the strings of Language (the first dictionary's language when Language is unset);
    /// malformed text gives false and keeps nothing of it.
    /// </summary>
    public sealed class LocalizationComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, string> mStrings = new Dictionary<string, string>();

        /// <summary>
        /// Language is a plain string field in this stub, unlike the framework's localization
        /// component, whose Language property takes the framework's Language enum.
        /// </summary>
        public string Language = null;

        public bool ParseData(string dictionaryString)
        {
            if (string.IsNullOrEmpty(dictionaryString))
            {
                return false;
            }

            XElement root;
            try
            {
                root = XDocument.Parse(dictionaryString).Root;
            }
            catch (XmlException exception)
            {
                Log.Warning("Dictionary is not valid XML: {0}", exception.Message);
                return false;
            }

            if (root == null || root.Name.LocalName != "Dictionaries")
            {
                return false;
            }

            string language = Language;
            Dictionary<string, string> parsed = new Dictionary<string, string>();
            foreach (XElement dictionary in root.Elements("Dictionary"))
            {
                string dictionaryLanguage = (string)dictionary.Attribute("Language");
                if (string.IsNullOrEmpty(dictionaryLanguage))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(language))
                {
                    language = dictionaryLanguage;
                }

                foreach (XElement item in dictionary.Elements("String"))
                {
                    string key = (string)item.Attribute("Key");
                    string value = (string)item.Attribute("Value");
                    if (string.IsNullOrEmpty(key) || value == null)
                    {
                        return false;
                    }

                    if (dictionaryLanguage == language)
                    {
                        parsed[key] = value;
                    }
                }
            }

            Language = language;
            foreach (KeyValuePair<string, string> pair in parsed)
            {
                mStrings[pair.Key] = pair.Value;
            }

            return true;
        }

        /// <summary>
        /// A missing key gives "&lt;NoKey&gt;key".
        /// </summary>
        public string GetString(string key, params object[] args)
        {
            string value;
            if (key == null || !mStrings.TryGetValue(key, out value))
            {
                return "<NoKey>" + key;
            }

            return args == null || args.Length == 0 ? value : string.Format(value, args);
        }
    }
}

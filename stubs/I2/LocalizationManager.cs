// Stand-in for I2 Localization's runtime (namespace I2.Loc): LocalizationManager, LanguageSource,
// LocalizedString, Localize, RegisterGlobalParameters, ResourceManager, IResourceManager_Bundles,
// TermsPopup. The language source is the JSON text asset "I2Languages" under Resources:
//   { "languages": [ { "name": "English", "code": "en" }, ... ],
//     "terms": { "term.key": [ "English text", "text of the 2nd language", ... ], ... } }
// A term's texts follow the order of "languages"; a missing or empty text counts as untranslated.
// More sources in the folder "I2Languages/" (same format, "languages" may be left out) add their terms.
// The chosen language is kept in PlayerPrefs under "I2 Language"; without one the system language
// is taken if the source has it, else the first language, as I2 does.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private class SourceData
        {
            public List<LanguageData> languages = new List<LanguageData>();
            public Dictionary<string, List<string>> terms = new Dictionary<string, List<string>>();
        }

        private class LanguageData
        {
            public string name;
            public string code;
        }

        private static SourceData mSource;
        private static int mCurrent = -1;

        internal static readonly List<RegisterGlobalParameters> ParamManagers = new List<RegisterGlobalParameters>();

        private static SourceData Source
        {
            get
            {
                if (mSource == null)
                {
                    var asset = Resources.Load<TextAsset>("I2Languages");
                    mSource = asset != null ? JsonConvert.DeserializeObject<SourceData>(asset.text) : new SourceData();
                    if (asset == null) Debug.LogWarning("I2 Localization: no language source 'I2Languages' in Resources");
                    foreach (var extra in Resources.LoadAll<TextAsset>("I2Languages"))
                    {
                        foreach (var term in JsonConvert.DeserializeObject<SourceData>(extra.text).terms)
                            mSource.terms[term.Key] = term.Value;
                    }
                }
                return mSource;
            }
        }

        private static int Current
        {
            get
            {
                if (mCurrent < 0 && Source.languages.Count > 0)
                {
                    int saved = IndexOf(PlayerPrefs.GetString("I2 Language", ""), true);
                    int system = IndexOf(Application.systemLanguageName, true);
                    mCurrent = saved >= 0 ? saved : system >= 0 ? system : 0;
                }
                return mCurrent;
            }
        }

        public static string CurrentLanguage
        {
            get { return Current < 0 ? "" : Source.languages[Current].name; }
            set
            {
                int index = IndexOf(value, true);
                if (index < 0 || index == Current) return;
                mCurrent = index;
                PlayerPrefs.SetString("I2 Language", Source.languages[index].name);
                Localize.LocalizeAll();
            }
        }

        public static string CurrentLanguageCode
        {
            get { return Current < 0 ? "" : Source.languages[Current].code; }
        }

        private static int IndexOf(string name, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int index = Source.languages.FindIndex(l => l.name == name);
            if (index < 0 && allowDiscardingRegion)
            {
                int paren = name.IndexOf('(');
                var plain = (paren > 0 ? name.Substring(0, paren) : name).Trim();
                index = Source.languages.FindIndex(l => l.name == plain);
            }
            return index;
        }

        /// <summary>
        /// Initialize and SkipDisabled are ignored here, so a language that I2 would treat as
        /// disabled still counts as present; only the region-discarding flag changes the lookup.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            return IndexOf(Language, AllowDiscartingRegion) >= 0;
        }

        /// <summary>
        /// SkipDisabled is ignored, so every language in the source is listed, whereas I2 leaves
        /// out disabled languages when it is true.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            return Source.languages.ConvertAll(l => l.name);
        }

        public static bool TryGetTranslation(string Term, out string Translation)
        {
            Translation = null;
            List<string> texts;
            if (Term == null || Current < 0 || !Source.terms.TryGetValue(Term, out texts)) return false;
            if (Current >= texts.Count || string.IsNullOrEmpty(texts[Current])) return false;
            Translation = texts[Current];
            return true;
        }

        /// <summary>
        /// Only Term and applyParameters are used. overrideLanguage is ignored, so the text is
        /// always in the current language, while I2 translates into the given language. The RTL
        /// arguments and localParametersRoot have no effect either.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string translation;
            if (!TryGetTranslation(Term, out translation)) return null;
            return applyParameters ? ApplyLocalizationParams(translation) : translation;
        }

        public static string ApplyLocalizationParams(string translation)
        {
            foreach (var manager in ParamManagers)
            {
                int start;
                while ((start = translation.IndexOf("{[")) >= 0)
                {
                    int end = translation.IndexOf("]}", start);
                    if (end < 0) break;
                    var value = manager.GetParameterValue(translation.Substring(start + 2, end - start - 2));
                    if (value == null) break;
                    translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                }
            }
            return translation;
        }
    }

    public class LanguageSource : MonoBehaviour
    {
        public List<string> GetLanguages(bool skipDisabled = true)
        {
            return LocalizationManager.GetAllLanguages(skipDisabled);
        }
    }

    public class Localize : MonoBehaviour
    {
        public static string MainTranslation;

        private static readonly List<Localize> mActive = new List<Localize>();

        public string Term;

        private void OnEnable()
        {
            mActive.Add(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            mActive.Remove(this);
        }

        internal static void LocalizeAll()
        {
            foreach (var localize in mActive.ToArray()) localize.OnLocalize();
        }

        /// <summary>
        /// Only a UILabel on the same object is given the text, whereas I2 also updates the other
        /// targets it supports.
        /// </summary>
        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(Term)) return;
            MainTranslation = LocalizationManager.GetTermTranslation(Term, applyParameters: true);
            SendMessage("OnModifyLocalization", SendMessageOptions.DontRequireReceiver);
            var label = GetComponent<UILabel>();
            if (label != null && MainTranslation != null) label.text = MainTranslation;
        }
    }

    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s)
        {
            return LocalizationManager.GetTermTranslation(s.mTerm);
        }

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { mTerm = term };
        }

        public override string ToString()
        {
            return LocalizationManager.GetTermTranslation(mTerm);
        }
    }

    public abstract class RegisterGlobalParameters : MonoBehaviour
    {
        public virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains(this)) LocalizationManager.ParamManagers.Add(this);
        }

        public virtual void OnDisable()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        public virtual string GetParameterValue(string ParamName)
        {
            return null;
        }
    }

    public interface IResourceManager_Bundles
    {
        T LoadFromBundle<T>(string path) where T : Object;
    }

    public class ResourceManager
    {
        private static ResourceManager mInstance;

        public static ResourceManager pInstance
        {
            get { return mInstance ?? (mInstance = new ResourceManager()); }
        }

        public List<IResourceManager_Bundles> mBundleManagers = new List<IResourceManager_Bundles>();
    }

    public class TermsPopup : PropertyAttribute
    {
        public string Filter;

        public TermsPopup(string filter = null)
        {
            Filter = filter;
        }
    }
}

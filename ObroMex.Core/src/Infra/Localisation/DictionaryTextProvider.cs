/*
 * Loads translations from embedded JSON resources into the MvvmCross dictionary text provider and
 * reads them back with a fallback. Every entry is stored under namespace ObroMex and type key
 * en-us whatever language was loaded, so lookups always read there.
 */
using MvvmCross;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using MvvmCross.Plugin.JsonLocalization;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Infra.Localisation
{
    public class DictionaryTextProvider : MvxDictionaryTextProvider
    {
        private readonly string _languageName = "en-us";
        private readonly string _textNamespace = "ObroMex";

        /// <summary>
        /// The base receives the negation of dev mode, so base lookup behaves differently in dev
        /// builds.
        /// </summary>
        public DictionaryTextProvider()
            : base(!AppConsts.IsDevMode())
        {

        }

        public void LoadLanguage(string lang, FarmMode farmMode)
        {
            if (string.IsNullOrEmpty(lang))
                lang = "en-us";

            // Resource name is Text.{farmMode}.{lang}.json; a missing resource returns early and
            // leaves earlier entries untouched.
            var content = JsonHelper.ResourceJson<Dictionary<string, string>>(string.Format("Text.{0}.{1}.json", farmMode, lang));

            if (content == null)
            {
                return;
            }

            // AddOrReplace lets a later load overwrite matching keys while keeping keys it does
            // not redefine.
            foreach (var translationPair in content)
                AddOrReplace(_textNamespace, _languageName, translationPair.Key, translationPair.Value);
        }

        public string GetText(string name) => GetText(_textNamespace, _languageName, name);

        public bool TryGetText(string key, out string textValue) => TryGetText(out textValue, _textNamespace, _languageName, key);

        public override string GetText(string namespaceKey, string typeKey, string name)
        {
            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    return string.Empty;
                }

                return base.GetText(namespaceKey, typeKey, name);
            }
            catch (KeyNotFoundException e)
            {
                Mvx.IoCProvider.Resolve<ILogService>().Warn("ALERT", e.ToString());
            }

            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
            }

            // Reached only after a caught exception: a missing key "Save" logs a warning and
            // returns "#Save".
            return "#" + name;
        }
    }
}

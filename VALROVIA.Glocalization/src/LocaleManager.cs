/*
 * Glocale wraps a CultureInfo built from a culture name. LocaleManager copies the handlers given
 * at construction, and SetLocale passes both the content locale and the UI locale to each handler
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace VALROVIA.Glocalization
{
    public class Glocale
    {
        public CultureInfo CultureInfo { get; }

        public Glocale(string cultureName)
        {
            // Throws CultureNotFoundException for a name the platform does not know.
            CultureInfo = new CultureInfo(cultureName);
        }
    }

    public interface ILocaleHandler
    {
        void OnLocaleSet(Glocale locale, Glocale localeUI);
    }

    /// <summary>
    /// Tells every locale handler when the content locale and the UI locale are set.
    /// </summary>
    public class LocaleManager
    {
        [Serializable]
        public class Settings
        {
            public string defaultLocaleUI = "en";
        }

        private readonly List<ILocaleHandler> handlers;
        private readonly Settings settings;

        public LocaleManager(IEnumerable<ILocaleHandler> handlers, Settings settings = null)
        {
            // Copying the sequence enumerates it once, so later changes to the caller's collection
            // have no effect.
            this.handlers = new List<ILocaleHandler>(handlers);
            this.settings = settings ?? new Settings();
        }

        /// <summary>
        /// Builds a new CultureInfo on every read, defaulting to "en" when no settings were given.
        /// </summary>
        public CultureInfo DefaultLocaleUI => new CultureInfo(settings.defaultLocaleUI);

        public void SetLocale(Glocale locale, Glocale localeUI)
        {
            foreach (var handler in handlers)
            {
                handler.OnLocaleSet(locale, localeUI);
            }
        }
    }
}

// Stand-in for Prism.Forms (Prism.Navigation.PageNavigationRegistry): page names registered for navigation.
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    public static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        public static void Register(string name, Type pageType)
        {
            lock (_pages)
                _pages[name] = pageType;
        }

        public static Type GetPageType(string name)
        {
            lock (_pages)
                return _pages.TryGetValue(name, out var type) ? type : null;
        }
    }
}

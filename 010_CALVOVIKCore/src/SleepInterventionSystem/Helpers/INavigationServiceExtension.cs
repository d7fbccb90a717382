/*
 * Adds Prism navigation helpers that navigate first and then trim the Xamarin.Forms navigation
 * stack of the application's MainPage directly. The trimming happens whatever the navigation
 * result is, and that result is passed back unchanged.
 */
using Prism.Navigation;
using System.Threading.Tasks;
using Prism;
using Xamarin.Forms;

namespace SleepInterventionSystem.Helpers
{
    public static class INavigationServiceExtension
    {
        /// <summary>
        /// 导航并可移除上一个页面
        /// </summary>
        public static async Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string pageName, bool removeOldPage)
        {
            var result = await navigationService.NavigateAsync(pageName);

            if (removeOldPage)
            {
                var navigation = ((Application)PrismApplicationBase.Current).MainPage.Navigation;

                // Removes the page just below the new top page, so a stack of A, B, C becomes A,
                // C. A stack of one page is left alone.
                if (navigation.NavigationStack.Count >= 2)
                {
                    navigation.RemovePage(navigation.NavigationStack[navigation.NavigationStack.Count - 2]);
                }
            }

            return result;
        }

        /// <summary>
        /// 导航并移除所有页面
        /// </summary>
        public static async Task<INavigationResult> NavigateAndPopupAllAsync(this INavigationService navigationService, string pageName)
        {
            var result = await navigationService.NavigateAsync(pageName);            
            var navigation = ((Application)PrismApplicationBase.Current).MainPage.Navigation;

            // Removes pages from the bottom until only the top page is left, so A, B, C becomes C.
            while (navigation.NavigationStack.Count > 1)
            {
                navigation.RemovePage(navigation.NavigationStack[0]);
            }

            return result;
        }
    }
}

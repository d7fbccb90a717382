/*
 * Base view model for pages, hooked into Prism's navigation lifecycle with empty virtual hooks for
 * subclasses. It keeps the shared Title, IsBusy and CanNavigate state. RunTask awaits a task while
 * marking the page busy and, by default, turning CanNavigate off, so any RunTask or NavigateAsync
 * started meanwhile returns at once. ShouldAllowNavigation is the gate that RunTask reads, and the
 * AllowNavigation delegates expose it. A separate counter lets overlapping operations keep IsBusy
 * true until the last one ends.
 */
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 页面 ViewModel 基类。
    /// </summary>
    public class ViewModelBase : BindableBase, INavigationAware, INavigatedAware, IDestructible
    {
        /// <summary>
        /// 导航服务。
        /// </summary>
        public INavigationService NavigationService { get; private set; }

        private string _title;
        /// <summary>
        /// Title。
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private bool isBusy;
        /// <summary>
        /// 是否繁忙中。
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        /// <summary>
        /// Starts true. RunTask clears it while a locking task runs and sets it back once that task
        /// finishes or fails in a handled way.
        /// </summary>
        private bool canNavigate = true;
        /// <summary>
        /// 是否可以导航。
        /// </summary>
        public bool CanNavigate
        {
            get { return canNavigate; }
            set { SetProperty(ref canNavigate, value); }
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="navigationService">导航服务。</param>
        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        /// <summary>
        /// 判断是否允许导航。
        /// </summary>
        public Func<bool> AllowNavigation => ShouldAllowNavigation;

        /// <summary>
        /// 判断是否允许带参数的导航。
        /// </summary>
        public Func<object, bool> AllowNavigationWithArg => ShouldAllowNavigation;

        /// <summary>
        /// 判断是否允许导航。
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldAllowNavigation()
        {
            // Subclasses override this to add conditions. RunTask and both delegates go through
            // it, so an override affects all of them.
            return CanNavigate;
        }

        /// <summary>
        /// 判断是否允许导航。
        /// </summary>
        /// <param name="arg">附加参数。</param>
        /// <returns></returns>
        protected virtual bool ShouldAllowNavigation(object arg)
        {
            // The argument is ignored; the call defers to the parameterless overload, so overrides
            // of that one apply here too.
            return ShouldAllowNavigation();
        }

        /// <summary>
        /// 异步导航方法。
        /// </summary>
        /// <param name="name">页面名称。</param>
        /// <returns></returns>
        protected async Task NavigateAsync(string name)
        {
            // NavigationService.NavigateAsync is called before RunTask makes its checks. An early
            // return there therefore skips only the await and the busy and lock bookkeeping.
            await RunTask(NavigationService.NavigateAsync(name));
        }

        /// <summary>
        /// 处理异步任务。
        /// </summary>
        /// <param name="task">任务。</param>
        /// <param name="handleException">是否处理异常。</param>
        /// <param name="lockNavigation">执行期间是否锁定导航。</param>
        /// <param name="token">取消操作 token。</param>
        /// <param name="caller">调用此方法的方法。</param>
        /// <returns></returns>
        protected async Task RunTask(Task task, bool handleException = true,
            bool lockNavigation = true, CancellationTokenSource token = null, [CallerMemberName] string caller = "")
        {
            // A cancelled token or a closed gate returns immediately without awaiting the task and
            // without touching IsBusy.
            if (token != null && token.IsCancellationRequested)
                return;
            if (!ShouldAllowNavigation())
                return;
            Exception exception = null;
            try
            {
                // With lockNavigation true, CanNavigate becomes false for the duration, so nested
                // RunTask calls hit the gate above and return.
                UpdateIsBusy(true, lockNavigation);
                await task;
                // Success clears busy and re-enables navigation regardless of lockNavigation.
                UpdateIsBusy(false, false);
            }
            catch (TaskCanceledException)
            {
                // 不处理 Task 已取消异常，只恢复繁忙状态和导航。
                UpdateIsBusy(false, false);
            }
            catch (AggregateException aex)
            {
                // Walks to the innermost exception. For example, an AggregateException wrapping A,
                // which wraps B, yields B, so a caller that asked for a rethrow gets B.
                var ex = aex.InnerException;
                while (ex.InnerException != null)
                    ex = ex.InnerException;
                exception = ex;
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            if (exception != null)
            {
                // An unhandled exception is rethrown before the reset below runs, which leaves
                // IsBusy true and CanNavigate as it was set before the await.
                if (!handleException)
                    throw exception;
                UpdateIsBusy(false, false);
            }
        }

        /// <summary>
        /// Count of operations begun through IncrementBusiness and not yet ended. RunTask writes
        /// IsBusy directly and does not consult this count.
        /// </summary>
        private int _business;

        /// <summary>
        /// 开始一项繁忙的操作。
        /// </summary>
        protected void IncrementBusiness()
        {
            // Interlocked keeps the count exact across threads. For example, two starts give 2 and
            // one end gives 1, so IsBusy stays true until the second end brings the count to 0.
            IsBusy = Interlocked.Increment(ref _business) > 0;
        }

        /// <summary>
        /// 结束一项繁忙的操作。
        /// </summary>
        protected void DecrementBusiness()
        {
            IsBusy = Interlocked.Decrement(ref _business) > 0;
        }

        /// <summary>
        /// Every finishing call passes lockNavigation false, so CanNavigate is true after each
        /// success, cancellation or handled failure.
        /// </summary>
        private void UpdateIsBusy(bool isBusy, bool lockNavigation = true)
        {
            IsBusy = isBusy;
            CanNavigate = !lockNavigation;
        }

        /// <summary>
        /// 离开当前ViewModel。
        /// </summary> 
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// 进入当前ViewModel。
        /// </summary>
        /// <param name="parameters">传递的参数。</param>
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// 导航响应。
        /// </summary>
        /// <param name="parameters">传递的参数。</param>
        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Destroy method
        /// </summary>
        public virtual void Destroy()
        {

        }
    }
}

using System;
using Prism;
using Prism.Navigation;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 知道自己所在的页面（如 Tab 页）是否处于活动状态的 ViewModel 基类。
    /// </summary>
    public class ActiveAwareViewModelBase : ViewModelBase, IActiveAware
    {
        private bool _isActive;
        /// <summary>
        /// 是否处于活动状态。
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (SetProperty(ref _isActive, value))
                    RaiseIsActiveChanged();
            }
        }

        public event EventHandler IsActiveChanged;

        public ActiveAwareViewModelBase(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// 活动状态改变。
        /// </summary>
        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

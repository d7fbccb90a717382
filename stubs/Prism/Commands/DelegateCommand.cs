// Stand-in for Prism (Prism.Core) Prism.Commands.DelegateCommand: no registry here serves it. Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly List<PropertyObserver> _observers = new List<PropertyObserver>();

        public event EventHandler CanExecuteChanged;

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);

        // Raised on the synchronization context the command was made on (the UI thread).
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
                return;
            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(_ => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }

        protected void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            _observers.Add(new PropertyObserver(propertyExpression.Body, RaiseCanExecuteChanged));
        }

        // Watches a member chain such as () => A or () => A.B; re-hooks inner owners when outer ones change.
        private sealed class PropertyObserver
        {
            private readonly List<MemberInfo> _members = new List<MemberInfo>();
            private readonly object _root;
            private readonly Action _changed;
            private readonly List<(INotifyPropertyChanged Owner, PropertyChangedEventHandler Handler)> _hooks
                = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

            public PropertyObserver(Expression body, Action changed)
            {
                _changed = changed;
                var expression = body;
                while (expression is MemberExpression member)
                {
                    _members.Insert(0, member.Member);
                    expression = member.Expression;
                }
                if (_members.Count == 0 || !(expression is ConstantExpression constant))
                    throw new NotSupportedException("ObservesProperty needs a property expression such as () => Property.");
                _root = constant.Value;
                Hook();
            }

            private void Hook()
            {
                foreach (var (owner, handler) in _hooks)
                    owner.PropertyChanged -= handler;
                _hooks.Clear();
                object current = _root;
                for (int i = 0; i < _members.Count && current != null; i++)
                {
                    var member = _members[i];
                    if (i > 0 || !(member is FieldInfo))
                    {
                        if (current is INotifyPropertyChanged owner)
                        {
                            bool last = i == _members.Count - 1;
                            PropertyChangedEventHandler handler = (s, e) =>
                            {
                                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member.Name)
                                {
                                    if (!last)
                                        Hook();
                                    _changed();
                                }
                            };
                            owner.PropertyChanged += handler;
                            _hooks.Add((owner, handler));
                        }
                    }
                    current = member is PropertyInfo p ? p.GetValue(current) : ((FieldInfo)member).GetValue(current);
                }
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => _execute();

        public bool CanExecute() => _canExecute();

        protected override void Execute(object parameter) => Execute();

        protected override bool CanExecute(object parameter) => CanExecute();

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }
    }
}

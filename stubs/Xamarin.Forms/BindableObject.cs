// Stand-in for Xamarin.Forms (not served by any registry here): called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    // Holds values of bindable properties in two layers (local over style over default),
    // plus the bindings and dynamic resources that feed each layer.
    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

        internal sealed class Slot
        {
            public object Value;
            public bool HasLocal;
            public object Local;
            public bool HasStyle;
            public object StyleValue;
            public BindingExpression LocalBinding;
            public BindingExpression StyleBinding;
            public string LocalDynamic;
            public string StyleDynamic;
        }

        private readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        private object _inheritedContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return GetValue(BindingContextProperty); }
            set { SetValue(BindingContextProperty, value); }
        }

        internal object InheritedBindingContext => _inheritedContext;

        public object GetValue(BindableProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (_slots.TryGetValue(property, out var slot))
            {
                return slot.Value;
            }
            if (property == BindingContextProperty)
            {
                return _inheritedContext;
            }
            if (property.DefaultValueCreator != null)
            {
                return GetSlot(property).Value;
            }
            return property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (property.IsReadOnly)
            {
                throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            }
            SetValueCore(property, value, false, true);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            if (propertyKey == null)
            {
                throw new ArgumentNullException(nameof(propertyKey));
            }
            SetValueCore(propertyKey.BindableProperty, value, false, true);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
            {
                throw new ArgumentNullException(nameof(targetProperty));
            }
            if (binding == null)
            {
                throw new ArgumentNullException(nameof(binding));
            }
            SetBindingCore(targetProperty, binding, false);
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null || ReferenceEquals(bindable._inheritedContext, value))
            {
                return;
            }
            var slot = bindable.GetSlot(BindingContextProperty);
            bindable._inheritedContext = value;
            // A binding on BindingContext reads from the inherited context.
            slot.LocalBinding?.Apply();
            slot.StyleBinding?.Apply();
            bindable.Recompute(BindingContextProperty, slot, null);
        }

        protected virtual void OnBindingContextChanged()
        {
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ApplyBindings()
        {
            foreach (var pair in _slots.ToList())
            {
                if (pair.Key != BindingContextProperty)
                {
                    pair.Value.LocalBinding?.Apply();
                    pair.Value.StyleBinding?.Apply();
                }
            }
        }

        // ---- internals used by bindings, styles, dynamic resources and the XAML loader ----

        internal IEnumerable<BindableProperty> SetProperties => _slots.Keys;

        internal Slot GetSlot(BindableProperty property)
        {
            if (!_slots.TryGetValue(property, out var slot))
            {
                slot = new Slot();
                slot.Value = property == BindingContextProperty ? _inheritedContext
                    : property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;
                _slots[property] = slot;
            }
            return slot;
        }

        internal bool TryGetSlot(BindableProperty property, out Slot slot)
        {
            return _slots.TryGetValue(property, out slot);
        }

        // Sets a value in the local or style layer. A plain local set drops one-way bindings and dynamic resources, as in Forms.
        internal void SetValueCore(BindableProperty property, object value, bool styleLevel, bool clearOneWay, BindingExpression from = null)
        {
            if (!ValueConverter.TryConvert(value, property.ReturnType, out var converted))
            {
                throw new ArgumentException($"Value {value} is an invalid value for {property.PropertyName} ({property.ReturnType.Name}).", nameof(value));
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, converted))
            {
                throw new ArgumentException($"Value {value} is an invalid value for {property.PropertyName}.", nameof(value));
            }
            var slot = GetSlot(property);
            if (styleLevel)
            {
                slot.HasStyle = true;
                slot.StyleValue = converted;
            }
            else
            {
                if (clearOneWay)
                {
                    if (slot.LocalBinding != null && from == null)
                    {
                        var mode = slot.LocalBinding.Mode;
                        if (mode == BindingMode.OneWay || mode == BindingMode.OneTime)
                        {
                            slot.LocalBinding.Unapply();
                            slot.LocalBinding = null;
                        }
                    }
                    if (from == null)
                    {
                        slot.LocalDynamic = null;
                    }
                }
                slot.HasLocal = true;
                slot.Local = converted;
            }
            Recompute(property, slot, from);
        }

        internal void ClearStyleLayer(BindableProperty property)
        {
            if (_slots.TryGetValue(property, out var slot))
            {
                slot.StyleBinding?.Unapply();
                slot.StyleBinding = null;
                slot.StyleDynamic = null;
                if (slot.HasStyle)
                {
                    slot.HasStyle = false;
                    slot.StyleValue = null;
                    Recompute(property, slot, null);
                }
            }
        }

        internal void SetBindingCore(BindableProperty property, BindingBase binding, bool styleLevel)
        {
            var slot = GetSlot(property);
            var expression = new BindingExpression(this, property, binding, styleLevel);
            if (styleLevel)
            {
                slot.StyleBinding?.Unapply();
                slot.StyleDynamic = null;
                slot.StyleBinding = expression;
            }
            else
            {
                slot.LocalBinding?.Unapply();
                slot.LocalDynamic = null;
                slot.LocalBinding = expression;
            }
            expression.Apply();
        }

        private void Recompute(BindableProperty property, Slot slot, BindingExpression from)
        {
            var oldValue = slot.Value;
            var newValue = slot.HasLocal ? slot.Local
                : slot.HasStyle ? slot.StyleValue
                : property == BindingContextProperty ? _inheritedContext
                : property.DefaultValueCreator != null ? oldValue : property.DefaultValue;
            if (property.CoerceValue != null)
            {
                newValue = property.CoerceValue(this, newValue);
            }
            bool same = property == BindingContextProperty ? ReferenceEquals(oldValue, newValue) : Equals(oldValue, newValue);
            if (same)
            {
                return;
            }
            property.PropertyChanging?.Invoke(this, oldValue, newValue);
            slot.Value = newValue;
            if (property == BindingContextProperty)
            {
                OnBindingContextChangedCore();
            }
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, oldValue, newValue);

            // Two-way and one-way-to-source bindings push the new value back to their source.
            var active = slot.HasLocal || slot.LocalBinding != null ? slot.LocalBinding : slot.StyleBinding;
            if (active != null && active != from)
            {
                active.PushToSource(newValue);
            }
        }

        private void OnBindingContextChangedCore()
        {
            ApplyBindings();
            OnBindingContextChanged();
        }
    }
}

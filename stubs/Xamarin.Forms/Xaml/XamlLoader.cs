// Stand-in for Xamarin.Forms (not served by any registry here): the runtime XAML loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    // Builds the element tree of an embedded .xaml into an existing root object: types through the xmlns mappings,
    // attributes and property elements (resources first), content properties, markup extensions, type converters,
    // x:Name registration (all names first, so that x:Reference may point forward), event handlers of the code-behind.
    internal static class XamlLoader
    {
        private const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        private const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        private const string XNs2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string McNs = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        private sealed class Context
        {
            public object Root;
            public Assembly Assembly;
            public string ResourcePath;
            public NameScope NameScope;
            public HashSet<string> Ignorable = new HashSet<string>();
            public Dictionary<XElement, object> Precreated = new Dictionary<XElement, object>();
        }

        // Innermost-first chain of objects whose resources StaticResource may use.
        private sealed class Scope
        {
            public Scope(object owner, Scope outer)
            {
                Owner = owner;
                Outer = outer;
            }

            public object Owner { get; }

            public Scope Outer { get; }
        }

        private sealed class Markup
        {
            public string Name;
            public XElement Context;
            public List<object> Positional = new List<object>();
            public Dictionary<string, object> Named = new Dictionary<string, object>(StringComparer.Ordinal);

            public object Get(string key, int position = -1)
            {
                if (Named.TryGetValue(key, out var value))
                {
                    return value;
                }
                return position >= 0 && position < Positional.Count ? Positional[position] : null;
            }
        }

        private static readonly Dictionary<Type, ResourceDictionary> _sourceInstances = new Dictionary<Type, ResourceDictionary>();
        private static readonly Dictionary<(string, string), Type> _typeCache = new Dictionary<(string, string), Type>();
        private static readonly HashSet<string> _warned = new HashSet<string>();
        private static bool _allLoaded;

        public static void Load(object view, Type callingType)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            var assembly = callingType.Assembly;
            var (resource, text) = FindXaml(callingType);
            if (text == null)
            {
                throw new XamlParseException($"No embedded XAML found for {callingType.FullName}");
            }
            LoadText(view, text, assembly, resource);
        }

        private static void LoadText(object view, string text, Assembly assembly, string resourcePath)
        {
            var doc = XDocument.Parse(text, LoadOptions.SetLineInfo);
            var context = new Context
            {
                Root = view,
                Assembly = assembly,
                ResourcePath = resourcePath,
                NameScope = new NameScope(),
            };
            var ignorable = (string)doc.Root.Attribute(XName.Get("Ignorable", McNs));
            if (ignorable != null)
            {
                foreach (var prefix in ignorable.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var ns = doc.Root.GetNamespaceOfPrefix(prefix);
                    if (ns != null)
                    {
                        context.Ignorable.Add(ns.NamespaceName);
                    }
                }
            }
            if (view is Element element)
            {
                element.NameScope = context.NameScope;
            }
            RegisterNames(doc.Root, context, true);
            Populate(view, doc.Root, new Scope(view, null), context);
        }

        // ---- finding the XAML ----

        private static (string, string) FindXaml(Type type)
        {
            var assembly = type.Assembly;
            foreach (var attribute in assembly.GetCustomAttributes<XamlResourceIdAttribute>())
            {
                if (attribute.Type == type)
                {
                    var text = ReadResource(assembly, attribute.ResourceId) ?? ReadResource(assembly, attribute.Path);
                    if (text != null)
                    {
                        return (attribute.Path, text);
                    }
                }
            }
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
            {
                var text = ReadResource(assembly, name);
                try
                {
                    var root = XDocument.Parse(text).Root;
                    if ((string)root.Attribute(XName.Get("Class", XNs)) == type.FullName)
                    {
                        return (name, text);
                    }
                }
                catch (XmlException)
                {
                }
            }
            return (null, null);
        }

        private static string ReadResource(Assembly assembly, string name)
        {
            if (name == null)
            {
                return null;
            }
            var actual = assembly.GetManifestResourceNames().FirstOrDefault(n => Normalize(n) == Normalize(name));
            if (actual == null)
            {
                return null;
            }
            using (var stream = assembly.GetManifestResourceStream(actual))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Normalize(string path)
        {
            var parts = new List<string>();
            foreach (var part in path.Replace('\\', '/').Split('/'))
            {
                if (part == "..")
                {
                    if (parts.Count > 0)
                    {
                        parts.RemoveAt(parts.Count - 1);
                    }
                }
                else if (part != "." && part.Length > 0)
                {
                    parts.Add(part);
                }
            }
            return string.Join("/", parts);
        }

        // ---- names ----

        private static void RegisterNames(XElement node, Context context, bool isRoot)
        {
            var name = (string)node.Attribute(XName.Get("Name", XNs)) ?? (string)node.Attribute(XName.Get("Name", XNs2006));
            if (name != null && !IsPropertyElement(node))
            {
                object instance = context.Root;
                if (!isRoot)
                {
                    var type = ResolveType(node, context);
                    if (type == null || !CanPrecreate(type, node))
                    {
                        instance = null;
                    }
                    else
                    {
                        instance = Create(type, node, context);
                        context.Precreated[node] = instance;
                    }
                }
                if (instance != null && context.NameScope.FindByName(name) == null)
                {
                    context.NameScope.RegisterName(name, instance);
                }
            }
            if (!isRoot && !IsPropertyElement(node) && IsTemplate(node))
            {
                return;
            }
            foreach (var child in node.Elements())
            {
                RegisterNames(child, context, false);
            }
        }

        private static bool CanPrecreate(Type type, XElement node)
        {
            return !type.IsValueType && type != typeof(string) && type != typeof(Style) && !typeof(DataTemplate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null && !node.Nodes().OfType<XText>().Any(t => !string.IsNullOrWhiteSpace(t.Value));
        }

        private static bool IsPropertyElement(XElement node)
        {
            return node.Name.LocalName.Contains('.');
        }

        private static bool IsTemplate(XElement node)
        {
            return node.Name.LocalName == "DataTemplate" || node.Name.LocalName == "ControlTemplate";
        }

        // ---- building objects ----

        private static object Build(XElement node, Scope scope, Context context)
        {
            try
            {
                if (context.Precreated.TryGetValue(node, out var precreated))
                {
                    Populate(precreated, node, new Scope(precreated, scope), context);
                    return precreated;
                }
                var type = ResolveType(node, context) ?? throw new XamlParseException($"Type {node.Name.LocalName} not found in xmlns {node.Name.NamespaceName}", node);
                var text = string.Concat(node.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
                if (type.IsValueType || type == typeof(string) || type == typeof(Uri))
                {
                    return ValueConverter.Convert(text, type);
                }
                if (type == typeof(Style))
                {
                    var targetType = ResolveTypeName((string)node.Attribute("TargetType"), node, context)
                        ?? throw new XamlParseException("Style needs a TargetType", node);
                    var style = new Style(targetType);
                    Populate(style, node, new Scope(style, scope), context);
                    return style;
                }
                if (type == typeof(Setter))
                {
                    return BuildSetter(node, scope, context);
                }
                if (type == typeof(DataTemplate))
                {
                    return BuildTemplate(node, scope, context);
                }
                var instance = Create(type, node, context);
                Populate(instance, node, new Scope(instance, scope), context);
                return instance;
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new XamlParseException($"{context.ResourcePath}: {Inner(ex).Message}", node, Inner(ex));
            }
        }

        private static Exception Inner(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            return ex;
        }

        private static object Create(Type type, XElement node, Context context)
        {
            if (type.IsAbstract)
            {
                throw new XamlParseException($"Cannot create an instance of abstract {type.FullName}", node);
            }
            return Activator.CreateInstance(type, true);
        }

        private static DataTemplate BuildTemplate(XElement node, Scope scope, Context context)
        {
            var content = node.Elements().FirstOrDefault(e => !IsPropertyElement(e));
            var template = new DataTemplate();
            if (content != null)
            {
                // Content created on demand, each time in its own name scope.
                template.LoadTemplate = () =>
                {
                    var inner = new Context
                    {
                        Root = context.Root,
                        Assembly = context.Assembly,
                        ResourcePath = context.ResourcePath,
                        NameScope = new NameScope(),
                        Ignorable = context.Ignorable,
                    };
                    foreach (var child in content.DescendantsAndSelf())
                    {
                        var name = (string)child.Attribute(XName.Get("Name", XNs));
                        if (name != null && !IsPropertyElement(child))
                        {
                            var type = ResolveType(child, inner);
                            if (type != null && CanPrecreate(type, child))
                            {
                                var instance = Create(type, child, inner);
                                inner.Precreated[child] = instance;
                                inner.NameScope.RegisterName(name, instance);
                            }
                        }
                    }
                    var result = Build(content, scope, inner);
                    if (result is Element element && element.NameScope == null)
                    {
                        element.NameScope = inner.NameScope;
                    }
                    return result;
                };
            }
            return template;
        }

        private static Setter BuildSetter(XElement node, Scope scope, Context context)
        {
            var setter = new Setter();
            var style = FindInScope<Style>(scope);
            var targetType = style?.TargetType ?? typeof(BindableObject);
            var propertyName = (string)node.Attribute("Property") ?? throw new XamlParseException("Setter needs a Property", node);
            PropertyInfo clr = null;
            if (propertyName.Contains('.'))
            {
                var dot = propertyName.LastIndexOf('.');
                var owner = ResolveTypeName(propertyName.Substring(0, dot), node, context);
                setter.Property = owner == null ? null : FindBindableProperty(owner, propertyName.Substring(dot + 1));
            }
            else
            {
                setter.Property = FindBindableProperty(targetType, propertyName) ?? BindableProperty.GetDynamic(targetType, propertyName);
                clr = BindingExpression.FindProperty(targetType, propertyName);
            }
            var valueType = setter.Property?.ReturnType ?? typeof(object);
            var valueAttribute = node.Attribute("Value");
            object value;
            if (valueAttribute != null)
            {
                value = EvaluateAttribute(valueAttribute.Value, node, scope, context, null);
            }
            else
            {
                var valueElement = node.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter.Value")?.Elements().FirstOrDefault()
                    ?? node.Elements().FirstOrDefault(e => !IsPropertyElement(e));
                value = valueElement != null ? Build(valueElement, scope, context) : node.Value.Trim();
            }
            if (value is string s && valueType != typeof(object))
            {
                value = ValueConverter.Convert(s, valueType, clr);
            }
            setter.Value = value;
            return setter;
        }

        // ---- applying attributes and children ----

        private static void Populate(object target, XElement node, Scope scope, Context context)
        {
            var type = target.GetType();
            var name = (string)node.Attribute(XName.Get("Name", XNs)) ?? (string)node.Attribute(XName.Get("Name", XNs2006));
            if (name != null)
            {
                if (context.NameScope.FindByName(name) == null)
                {
                    context.NameScope.RegisterName(name, target);
                }
                if (target is Element element && element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            // Resources first, so that StaticResource finds them.
            foreach (var child in node.Elements().Where(e => IsPropertyElement(e) && PropertyName(e) == "Resources"))
            {
                ApplyPropertyElement(target, child, scope, context);
            }

            foreach (var attribute in node.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    continue;
                }
                var ns = attribute.Name.NamespaceName;
                if (ns == XNs || ns == XNs2006 || ns == McNs || context.Ignorable.Contains(ns))
                {
                    continue;
                }
                if (target is Style && attribute.Name.LocalName == "TargetType")
                {
                    continue;
                }
                try
                {
                    ApplyAttribute(target, attribute, node, scope, context);
                }
                catch (XamlParseException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new XamlParseException($"{context.ResourcePath}: {attribute.Name.LocalName}=\"{attribute.Value}\": {Inner(ex).Message}", (IXmlLineInfo)attribute, Inner(ex));
                }
            }

            var content = new List<object>();
            foreach (var child in node.Nodes())
            {
                if (child is XElement element)
                {
                    if (context.Ignorable.Contains(element.Name.NamespaceName))
                    {
                        continue;
                    }
                    if (IsPropertyElement(element))
                    {
                        if (PropertyName(element) != "Resources")
                        {
                            ApplyPropertyElement(target, element, scope, context);
                        }
                        continue;
                    }
                    content.Add(element);
                }
                else if (child is XText text && !string.IsNullOrWhiteSpace(text.Value))
                {
                    content.Add(text.Value.Trim());
                }
            }
            if (content.Count > 0)
            {
                ApplyContent(target, content, node, scope, context);
            }
        }

        private static string PropertyName(XElement propertyElement)
        {
            var local = propertyElement.Name.LocalName;
            return local.Substring(local.LastIndexOf('.') + 1);
        }

        private static void ApplyAttribute(object target, XAttribute attribute, XElement node, Scope scope, Context context)
        {
            var local = attribute.Name.LocalName;
            if (local.Contains('.'))
            {
                // Attached property: Owner.Property (owner in the attribute's xmlns, else the default one).
                var dot = local.LastIndexOf('.');
                var ownerNs = attribute.Name.NamespaceName.Length > 0 ? attribute.Name.NamespaceName : node.GetDefaultNamespace().NamespaceName;
                var owner = ResolveType(ownerNs, local.Substring(0, dot), node, context);
                var property = owner == null ? null : FindBindableProperty(owner, local.Substring(dot + 1));
                if (property == null)
                {
                    Warn($"{context.ResourcePath}: attached property {local} not found; ignored");
                    return;
                }
                if (target is BindableObject bindable)
                {
                    var getter = owner.GetMethod("Get" + local.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
                    SetBindable(bindable, property, attribute.Value, getter, node, scope, context);
                }
                return;
            }
            SetMember(target, local, attribute.Value, node, scope, context);
        }

        private static void SetMember(object target, string name, string raw, XElement node, Scope scope, Context context)
        {
            var type = target.GetType();
            var eventInfo = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (eventInfo != null)
            {
                WireEvent(target, eventInfo, raw, node, context);
                return;
            }
            if (target is ResourceDictionary dictionary && name == "Source")
            {
                LoadSource(dictionary, raw, node, context);
                return;
            }
            var clr = BindingExpression.FindProperty(type, name);
            var property = target is BindableObject ? FindBindableProperty(type, name) : null;
            if (property != null)
            {
                SetBindable((BindableObject)target, property, raw, clr, node, scope, context);
                return;
            }
            if (target is BindableObject bindable)
            {
                // Not bindable on this type: a dynamic property in the local layer (so a style does not override it),
                // copied into the plain CLR property when there is one.
                SetBindable(bindable, BindableProperty.GetDynamic(type, name), raw, clr, node, scope, context);
                return;
            }
            if (clr != null && clr.CanWrite)
            {
                var value = EvaluateAttribute(raw, node, scope, context, target);
                if (value is DynamicResource dynamic)
                {
                    value = LookupResource(dynamic.Key, scope);
                }
                clr.SetValue(target, ValueConverter.Convert(value, clr.PropertyType, clr));
                return;
            }
            throw new XamlParseException($"No property, bindable property, or event found for '{name}' on {type.FullName}", node);
        }

        private static void SetBindable(BindableObject target, BindableProperty property, string raw, MemberInfo member, XElement node, Scope scope, Context context)
        {
            var value = EvaluateAttribute(raw, node, scope, context, target);
            if (value is BindingBase binding)
            {
                target.SetBinding(property, binding);
            }
            else if (value is DynamicResource dynamic)
            {
                if (target is Element element)
                {
                    element.SetDynamicResource(property, dynamic.Key);
                }
                else
                {
                    target.SetValue(property, LookupResource(dynamic.Key, scope));
                }
            }
            else
            {
                target.SetValueCore(property, ValueConverter.Convert(value, property.ReturnType, member), false, true);
            }
        }

        private static void WireEvent(object target, EventInfo eventInfo, string methodName, XElement node, Context context)
        {
            var root = context.Root;
            MethodInfo method = null;
            for (var t = root.GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName);
            }
            if (method == null)
            {
                throw new XamlParseException($"No method {methodName} on {root.GetType().FullName} for event {eventInfo.Name}", node);
            }
            var handler = method.IsStatic
                ? Delegate.CreateDelegate(eventInfo.EventHandlerType, method, false)
                : Delegate.CreateDelegate(eventInfo.EventHandlerType, root, method, false);
            if (handler == null)
            {
                throw new XamlParseException($"Method {methodName} does not fit event {eventInfo.Name} ({eventInfo.EventHandlerType.Name})", node);
            }
            eventInfo.AddEventHandler(target, handler);
        }

        private static void ApplyPropertyElement(object target, XElement element, Scope scope, Context context)
        {
            var name = PropertyName(element);
            var type = target.GetType();
            var children = element.Elements().Where(e => !context.Ignorable.Contains(e.Name.NamespaceName)).ToList();
            var clr = BindingExpression.FindProperty(type, name);
            var property = target is BindableObject ? FindBindableProperty(type, name) : null;
            if (property == null && clr == null)
            {
                // Attached property element, e.g. <Grid.Row>: owner from the tag.
                var ownerName = element.Name.LocalName.Substring(0, element.Name.LocalName.LastIndexOf('.'));
                var owner = ResolveType(element.Name.NamespaceName, ownerName, element, context);
                property = owner == null ? null : FindBindableProperty(owner, name);
                if (property == null && target is BindableObject)
                {
                    property = BindableProperty.GetDynamic(type, name);
                }
            }
            if (property == null && clr == null)
            {
                throw new XamlParseException($"No property {name} on {type.FullName}", element);
            }
            var propertyType = property?.ReturnType ?? clr.PropertyType;
            object current = property != null ? ((BindableObject)target).GetValue(property) : clr.CanRead ? clr.GetValue(target) : null;
            bool isCollection = current is IList || current is ResourceDictionary || (current != null && FindAdd(current.GetType()) != null && !(current is string));

            if (children.Count == 1 && !(isCollection && IsCollectionItem(children[0], current, context)))
            {
                var value = Build(children[0], scope, context);
                if (propertyType.IsInstanceOfType(value) || !isCollection)
                {
                    SetValue(target, property, clr, value);
                    return;
                }
                AddToCollection(current, value, children[0], context);
                return;
            }
            if (children.Count == 0)
            {
                var text = element.Value.Trim();
                if (text.Length > 0)
                {
                    SetValue(target, property, clr, ValueConverter.Convert(text, propertyType, clr));
                }
                return;
            }
            if (current == null)
            {
                current = CreateCollection(propertyType);
                SetValue(target, property, clr, current);
            }
            var itemScope = current is ResourceDictionary ? new Scope(current, scope) : scope;
            foreach (var child in children)
            {
                AddToCollection(current, Build(child, itemScope, context), child, context);
            }
        }

        // A single child goes into a collection unless it is itself the whole collection value.
        private static bool IsCollectionItem(XElement child, object collection, Context context)
        {
            var childType = ResolveType(child, context);
            return childType == null || collection == null || !collection.GetType().IsAssignableFrom(childType);
        }

        private static void ApplyContent(object target, List<object> content, XElement node, Scope scope, Context context)
        {
            var type = target.GetType();
            if (target is ResourceDictionary dictionary)
            {
                var itemScope = new Scope(dictionary, scope);
                foreach (var item in content.OfType<XElement>())
                {
                    AddToCollection(dictionary, Build(item, itemScope, context), item, context);
                }
                return;
            }
            var contentName = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).OfType<ContentPropertyAttribute>().FirstOrDefault()?.Name;
            if (contentName == null)
            {
                if (target is IList || FindAdd(type) != null)
                {
                    foreach (var item in content)
                    {
                        AddToCollection(target, item is XElement e ? Build(e, scope, context) : item, node, context);
                    }
                    return;
                }
                contentName = BindingExpression.FindProperty(type, "Content") != null ? "Content"
                    : BindingExpression.FindProperty(type, "Children") != null ? "Children" : null;
            }
            if (contentName == null)
            {
                throw new XamlParseException($"{type.FullName} has no content property", node);
            }
            var clr = BindingExpression.FindProperty(type, contentName);
            var property = target is BindableObject ? FindBindableProperty(type, contentName) : null;
            var propertyType = property?.ReturnType ?? clr?.PropertyType ?? typeof(object);
            object current = property != null ? ((BindableObject)target).GetValue(property) : clr != null && clr.CanRead ? clr.GetValue(target) : null;
            bool isCollection = current != null && !(current is string) && (current is IList || FindAdd(current.GetType()) != null);
            if (isCollection)
            {
                foreach (var item in content)
                {
                    var value = item is XElement e ? Build(e, scope, context) : item;
                    AddToCollection(current, value, node, context);
                }
                return;
            }
            if (content.Count > 1)
            {
                throw new XamlParseException($"{contentName} of {type.Name} takes one child", node);
            }
            var single = content[0] is XElement element ? Build(element, scope, context) : ValueConverter.Convert(content[0], propertyType, clr);
            SetValue(target, property, clr, single);
        }

        private static void SetValue(object target, BindableProperty property, PropertyInfo clr, object value)
        {
            if (property != null)
            {
                var bindable = (BindableObject)target;
                if (value is BindingBase binding)
                {
                    bindable.SetBinding(property, binding);
                }
                else
                {
                    bindable.SetValueCore(property, ValueConverter.Convert(value, property.ReturnType, clr), false, true);
                }
                return;
            }
            if (clr == null || !clr.CanWrite)
            {
                throw new XamlParseException($"Property {clr?.Name} is read-only");
            }
            clr.SetValue(target, ValueConverter.Convert(value, clr.PropertyType, clr));
        }

        private static void AddToCollection(object collection, object value, XElement node, Context context)
        {
            if (collection is ResourceDictionary dictionary)
            {
                var key = (string)node.Attribute(XName.Get("Key", XNs)) ?? (string)node.Attribute(XName.Get("Key", XNs2006));
                if (key != null)
                {
                    dictionary[key] = value;
                }
                else if (value is Style style)
                {
                    dictionary.Add(style);
                }
                else if (value is ResourceDictionary merged)
                {
                    dictionary.MergedDictionaries.Add(merged);
                }
                else
                {
                    throw new XamlParseException("Resources in a ResourceDictionary need an x:Key", node);
                }
                return;
            }
            if (collection is IList list)
            {
                list.Add(value);
                return;
            }
            var add = FindAdd(collection.GetType()) ?? throw new XamlParseException($"Cannot add to {collection.GetType().Name}", node);
            add.Invoke(collection, new[] { ValueConverter.Convert(value, add.GetParameters()[0].ParameterType) });
        }

        private static MethodInfo FindAdd(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
        }

        private static object CreateCollection(Type type)
        {
            if (!type.IsInterface && !type.IsAbstract)
            {
                return Activator.CreateInstance(type);
            }
            var item = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            return Activator.CreateInstance(typeof(System.Collections.ObjectModel.ObservableCollection<>).MakeGenericType(item));
        }

        // ResourceDictionary Source="Other.xaml": relative to this file ("/" = project root); ";assembly=Name" picks another assembly.
        private static void LoadSource(ResourceDictionary dictionary, string raw, XElement node, Context context)
        {
            var assembly = context.Assembly;
            var path = raw;
            var semi = raw.IndexOf(";assembly=", StringComparison.Ordinal);
            if (semi >= 0)
            {
                assembly = Assembly.Load(raw.Substring(semi + 10));
                path = raw.Substring(0, semi);
            }
            string resourcePath;
            if (path.StartsWith("/", StringComparison.Ordinal))
            {
                resourcePath = Normalize(path);
            }
            else
            {
                var dir = context.ResourcePath == null ? "" : Normalize(context.ResourcePath);
                var slash = dir.LastIndexOf('/');
                dir = slash >= 0 ? dir.Substring(0, slash + 1) : "";
                resourcePath = Normalize(dir + path);
            }
            var attribute = assembly.GetCustomAttributes<XamlResourceIdAttribute>().FirstOrDefault(a => Normalize(a.Path) == resourcePath);
            ResourceDictionary loaded;
            if (attribute?.Type != null && typeof(ResourceDictionary).IsAssignableFrom(attribute.Type))
            {
                lock (_sourceInstances)
                {
                    if (!_sourceInstances.TryGetValue(attribute.Type, out loaded))
                    {
                        loaded = (ResourceDictionary)Activator.CreateInstance(attribute.Type, true);
                        _sourceInstances[attribute.Type] = loaded;
                    }
                }
            }
            else
            {
                var text = ReadResource(assembly, resourcePath) ?? throw new XamlParseException($"ResourceDictionary Source {raw} ({resourcePath}) not found", node);
                loaded = new ResourceDictionary();
                LoadText(loaded, text, assembly, resourcePath);
            }
            dictionary.SetAndLoadSource(new Uri(path, UriKind.RelativeOrAbsolute), loaded);
        }

        // ---- markup extensions ----

        private static object EvaluateAttribute(string raw, XElement node, Scope scope, Context context, object target)
        {
            if (raw.StartsWith("{}", StringComparison.Ordinal))
            {
                return raw.Substring(2);
            }
            if (raw.StartsWith("{", StringComparison.Ordinal))
            {
                int position = 0;
                var markup = ParseMarkup(raw, ref position, node);
                return Evaluate(markup, scope, context);
            }
            return raw;
        }

        private static Markup ParseMarkup(string s, ref int i, XElement node)
        {
            // at '{'
            i++;
            SkipSpaces(s, ref i);
            int start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '}' && s[i] != ',')
            {
                i++;
            }
            var markup = new Markup { Name = s.Substring(start, i - start), Context = node };
            SkipSpaces(s, ref i);
            while (i < s.Length && s[i] != '}')
            {
                object value;
                string key = null;
                SkipSpaces(s, ref i);
                if (s[i] == '{')
                {
                    value = ParseMarkup(s, ref i, node);
                }
                else
                {
                    var token = ReadToken(s, ref i);
                    SkipSpaces(s, ref i);
                    if (i < s.Length && s[i] == '=')
                    {
                        key = token.Trim();
                        i++;
                        SkipSpaces(s, ref i);
                        value = i < s.Length && s[i] == '{' ? ParseMarkup(s, ref i, node) : (object)ReadToken(s, ref i);
                    }
                    else
                    {
                        value = token;
                    }
                }
                if (key != null)
                {
                    markup.Named[key] = value;
                }
                else
                {
                    markup.Positional.Add(value);
                }
                SkipSpaces(s, ref i);
                if (i < s.Length && s[i] == ',')
                {
                    i++;
                }
            }
            if (i >= s.Length)
            {
                throw new XamlParseException($"Markup extension not closed: {s}", node);
            }
            i++;
            return markup;
        }

        // A value up to ',', '=' or '}' at depth 0; quotes (' or ") keep everything; brackets nest.
        private static string ReadToken(string s, ref int i)
        {
            SkipSpaces(s, ref i);
            if (i < s.Length && (s[i] == '\'' || s[i] == '"'))
            {
                var quote = s[i++];
                int start = i;
                while (i < s.Length && s[i] != quote)
                {
                    i++;
                }
                var quoted = s.Substring(start, i - start);
                i++;
                return quoted;
            }
            var sb = new System.Text.StringBuilder();
            int depth = 0;
            while (i < s.Length)
            {
                var c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    sb.Append(s[i + 1]);
                    i += 2;
                    continue;
                }
                if (c == '[')
                {
                    depth++;
                }
                else if (c == ']')
                {
                    depth--;
                }
                else if (depth == 0 && (c == ',' || c == '}' || c == '='))
                {
                    break;
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString().Trim();
        }

        private static void SkipSpaces(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }
        }

        private static object Evaluate(Markup markup, Scope scope, Context context)
        {
            object Value(object v) => v is Markup inner ? Evaluate(inner, scope, context) : v;
            string Text(object v) => Value(v)?.ToString();
            var name = markup.Name;
            var colon = name.IndexOf(':');
            var prefix = colon >= 0 ? name.Substring(0, colon) : "";
            var local = colon >= 0 ? name.Substring(colon + 1) : name;
            if (local.EndsWith("Extension", StringComparison.Ordinal))
            {
                local = local.Substring(0, local.Length - 9);
            }
            var ns = markup.Context.GetNamespaceOfPrefix(prefix.Length == 0 ? "xmlns" : prefix)?.NamespaceName
                ?? (prefix.Length == 0 ? markup.Context.GetDefaultNamespace().NamespaceName : null);
            bool isX = ns == XNs || ns == XNs2006;
            switch (isX ? "x:" + local : local)
            {
                case "Binding":
                {
                    var binding = new Binding(Text(markup.Get("Path", 0)) ?? ".");
                    if (markup.Named.TryGetValue("Mode", out var mode))
                    {
                        binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), Text(mode), true);
                    }
                    if (markup.Named.TryGetValue("Converter", out var converter))
                    {
                        binding.Converter = (IValueConverter)Value(converter);
                    }
                    if (markup.Named.TryGetValue("ConverterParameter", out var parameter))
                    {
                        binding.ConverterParameter = Value(parameter);
                    }
                    if (markup.Named.TryGetValue("StringFormat", out var format))
                    {
                        binding.StringFormat = Text(format);
                    }
                    if (markup.Named.TryGetValue("Source", out var source))
                    {
                        binding.Source = Value(source);
                    }
                    return binding;
                }
                case "StaticResource":
                {
                    var key = Text(markup.Get("Key", 0));
                    if (!TryLookupResource(key, scope, out var value))
                    {
                        throw new XamlParseException($"{context.ResourcePath}: StaticResource not found for key {key}", markup.Context);
                    }
                    return value;
                }
                case "DynamicResource":
                    return new DynamicResource(Text(markup.Get("Key", 0)));
                case "x:Reference":
                {
                    var refName = Text(markup.Get("Name", 0));
                    return context.NameScope.FindByName(refName)
                        ?? throw new XamlParseException($"{context.ResourcePath}: Can not find the object referenced by {refName}", markup.Context);
                }
                case "x:Static":
                {
                    var member = Text(markup.Get("Member", 0));
                    var dot = member.LastIndexOf('.');
                    var owner = ResolveTypeName(member.Substring(0, dot), markup.Context, context)
                        ?? throw new XamlParseException($"x:Static: type of {member} not found", markup.Context);
                    var memberName = member.Substring(dot + 1);
                    var field = owner.GetField(memberName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    if (field != null)
                    {
                        return field.GetValue(null);
                    }
                    var property = owner.GetProperty(memberName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    return property != null ? property.GetValue(null) : throw new XamlParseException($"x:Static: {member} not found", markup.Context);
                }
                case "x:Null":
                    return null;
                case "x:Type":
                    return ResolveTypeName(Text(markup.Get("TypeName", 0)), markup.Context, context);
                default:
                    throw new XamlParseException($"{context.ResourcePath}: markup extension {{{markup.Name}}} is not supported", markup.Context);
            }
        }

        private static object LookupResource(string key, Scope scope)
        {
            TryLookupResource(key, scope, out var value);
            return value;
        }

        private static bool TryLookupResource(string key, Scope scope, out object value)
        {
            for (var s = scope; s != null; s = s.Outer)
            {
                ResourceDictionary resources = s.Owner as ResourceDictionary ?? (s.Owner as Element)?.ResourcesOrNull;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return true;
                }
                if (s.Owner is Element element && s.Outer == null && element.Parent != null && element.TryFindResource(key, out value))
                {
                    return true;
                }
            }
            if (Application.Current?.ResourcesOrNull is ResourceDictionary app && app.TryGetValue(key, out value))
            {
                return true;
            }
            value = null;
            return false;
        }

        private static T FindInScope<T>(Scope scope) where T : class
        {
            for (var s = scope; s != null; s = s.Outer)
            {
                if (s.Owner is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // ---- properties and types ----

        internal static BindableProperty FindBindableProperty(Type type, string name)
        {
            var field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (field != null && field.GetValue(null) is BindableProperty property)
            {
                return property;
            }
            var key = type.GetField(name + "PropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return key != null && key.GetValue(null) is BindablePropertyKey k ? k.BindableProperty : null;
        }

        private static Type ResolveType(XElement node, Context context)
        {
            var type = ResolveType(node.Name.NamespaceName, node.Name.LocalName, node, context);
            if (type != null && type.IsGenericTypeDefinition)
            {
                var arguments = ((string)node.Attribute(XName.Get("TypeArguments", XNs)) ?? "")
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(a => ResolveTypeName(a.Trim(), node, context) ?? throw new XamlParseException($"x:TypeArguments: {a} not found", node))
                    .ToArray();
                type = type.MakeGenericType(arguments);
            }
            return type;
        }

        // "prefix:Name" or "Name" (default xmlns) as used in attribute values (TargetType, x:TypeArguments, x:Static).
        private static Type ResolveTypeName(string qualified, XElement node, Context context)
        {
            if (string.IsNullOrEmpty(qualified))
            {
                return null;
            }
            var colon = qualified.IndexOf(':');
            var ns = colon >= 0 ? node.GetNamespaceOfPrefix(qualified.Substring(0, colon))?.NamespaceName : node.GetDefaultNamespace().NamespaceName;
            return ResolveType(ns ?? "", colon >= 0 ? qualified.Substring(colon + 1) : qualified, node, context);
        }

        private static readonly Dictionary<string, Type> XPrimitives = new Dictionary<string, Type>
        {
            { "String", typeof(string) }, { "Object", typeof(object) }, { "Boolean", typeof(bool) }, { "Char", typeof(char) },
            { "Decimal", typeof(decimal) }, { "Single", typeof(float) }, { "Double", typeof(double) }, { "Byte", typeof(byte) },
            { "Int16", typeof(short) }, { "Int32", typeof(int) }, { "Int64", typeof(long) }, { "TimeSpan", typeof(TimeSpan) },
            { "Uri", typeof(Uri) }, { "DateTime", typeof(DateTime) },
        };

        private static Type ResolveType(string xmlns, string name, XElement node, Context context)
        {
            lock (_typeCache)
            {
                if (_typeCache.TryGetValue((xmlns, name), out var cached))
                {
                    return cached;
                }
                var type = ResolveTypeCore(xmlns, name, node, context);
                if (type != null)
                {
                    _typeCache[(xmlns, name)] = type;
                }
                return type;
            }
        }

        private static Type ResolveTypeCore(string xmlns, string name, XElement node, Context context)
        {
            if (xmlns == XNs || xmlns == XNs2006)
            {
                return XPrimitives.TryGetValue(name, out var primitive) ? primitive : null;
            }
            var namespaces = new List<string>();
            if (xmlns == FormsNs)
            {
                namespaces.Add("Xamarin.Forms");
                namespaces.Add("Xamarin.Forms.Xaml");
            }
            else if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal) || xmlns.StartsWith("using:", StringComparison.Ordinal))
            {
                var clr = xmlns.Substring(xmlns.IndexOf(':') + 1);
                var semi = clr.IndexOf(';');
                namespaces.Add(semi >= 0 ? clr.Substring(0, semi) : clr);
            }
            for (int pass = 0; pass < 2; pass++)
            {
                var search = namespaces.Concat(XmlnsDefinitions(xmlns)).Distinct().ToList();
                foreach (var ns in search)
                {
                    foreach (var candidate in new[] { name, name + "Extension" })
                    {
                        var type = FindType(ns + "." + candidate, context.Assembly);
                        if (type != null)
                        {
                            return type;
                        }
                        var generic = FindGeneric(ns + "." + candidate, context.Assembly);
                        if (generic != null)
                        {
                            return generic;
                        }
                    }
                }
                if (_allLoaded)
                {
                    break;
                }
                LoadAllAssemblies(context.Assembly);
            }
            return null;
        }

        private static IEnumerable<string> XmlnsDefinitions(string xmlns)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                IEnumerable<XmlnsDefinitionAttribute> attributes;
                try
                {
                    attributes = assembly.GetCustomAttributes<XmlnsDefinitionAttribute>().ToList();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (var attribute in attributes)
                {
                    if (attribute.XmlNamespace == xmlns)
                    {
                        yield return attribute.ClrNamespace;
                    }
                }
            }
        }

        private static Type FindType(string fullName, Assembly preferred)
        {
            var type = preferred.GetType(fullName);
            if (type != null)
            {
                return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.IsDynamic && (type = assembly.GetType(fullName)) != null && type.IsPublic)
                {
                    return type;
                }
            }
            return null;
        }

        private static Type FindGeneric(string fullName, Assembly preferred)
        {
            foreach (var assembly in new[] { preferred }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                for (int n = 1; n <= 3; n++)
                {
                    var type = assembly.GetType(fullName + "`" + n);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        // Assemblies named in the XAML may differ from ours: load what the app references and what lies beside it.
        private static void LoadAllAssemblies(Assembly start)
        {
            _allLoaded = true;
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            queue.Enqueue(start);
            var seen = new HashSet<string>();
            while (queue.Count > 0)
            {
                var assembly = queue.Dequeue();
                if (!seen.Add(assembly.FullName))
                {
                    continue;
                }
                foreach (var reference in DependencyService.SafeReferences(assembly))
                {
                    try
                    {
                        queue.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            try
            {
                foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    if (DependencyService.IsFramework(fileName) || AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == fileName))
                    {
                        continue;
                    }
                    try
                    {
                        Assembly.Load(AssemblyName.GetAssemblyName(file));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        private static void Warn(string message)
        {
            lock (_warned)
            {
                if (_warned.Add(message))
                {
                    Console.Error.WriteLine("XAML: " + message);
                }
            }
        }
    }
}

// Stand-in for Xamarin.Forms: no registry here serves it. Called members only.
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor) { Implementor = implementor; }

        public Type Implementor { get; }
    }
}

// Stand-in for Prism (Prism.Core) IActiveAware: no registry here serves it. Called members only.
using System;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}

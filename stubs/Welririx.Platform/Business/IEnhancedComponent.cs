// Stand-in for the platform's agency extensions: an agency's extension component, held among a
// component's Children (the stand-in has no agency extensions, so no class implements it).
using Welririx.Core;

namespace Welririx.Core.Business
{
    /// <summary>
    /// An agency's extension of a component: the class it is created by (its moniker) and the
    /// properties that tie it to the component it extends.
    /// </summary>
    public interface IEnhancedComponent
    {
        string MonikerName { get; }
        string ParentProperty { get; set; }
        string ChildProperty { get; set; }
        Result CopyFrom(object other);
    }
}

// Stand-in for DevExpress.Mvvm.DataAnnotations.POCOViewModelAttribute: marks a class as a POCO view
// model; the files create such view models themselves, so the mark carries no behaviour.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class POCOViewModelAttribute : Attribute
    {
    }
}

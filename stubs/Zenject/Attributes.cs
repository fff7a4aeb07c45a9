// Stand-in for Zenject's injection attributes (Zenject): mark fields, methods and constructors the DiContainer fills.
using System;

namespace Zenject
{
    public class InjectAttribute : Attribute
    {
        public bool Optional { get; set; }
    }

    public class InjectOptionalAttribute : InjectAttribute
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }
}

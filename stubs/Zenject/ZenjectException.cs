// Stand-in for Zenject.ZenjectException (Zenject): thrown for missing bindings and undeclared signals.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}

/*
 * Class-only attribute that carries a settable Name string.
 */
using System;

namespace MethodicsLib
{
    [AttributeUsage(AttributeTargets.Class)]
   public class MethodicNameAttribute:Attribute
    {
        public string Name { get; set; }
    }
}

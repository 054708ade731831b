/*
 * Marks a property with a TranslationType, read back through Type; only properties may carry it.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TranslatableAttribute : Attribute
    {
        public TranslationType Type { get; }

        public TranslatableAttribute(TranslationType type)
        {
            Type = type;
        }
    }
}

/*
 * Marks members with a resource id and reads that id back by reflection. The member is found
 * either by property name on MemberCheckIn or from the member access in a lambda such as () =>
 * x.Name.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    [AttributeUsage(AttributeTargets.All)]
    public class ResourceAttribute : Attribute
    {
        public readonly string ResourceId;
        public ResourceAttribute(string resourceid) { this.ResourceId = resourceid; }
    }

    public static class ResourceExtractor
    {
        public static string GetResourceId(string propertyName)
        {
            // A name that is not a public property of MemberCheckIn throws NullReferenceException
            // on the next line. A property without the attribute throws the same way one line
            // later.
            PropertyInfo prop = typeof(MemberCheckIn).GetProperty(propertyName);
            ResourceAttribute attrib = (ResourceAttribute)prop.GetCustomAttribute(typeof(ResourceAttribute));
            return attrib.ResourceId;
        }

        public static string GetDescription<TValue>(Expression<Func<TValue>> exp)
        {
            // Only a plain member access body is accepted; a method call or a conversion throws.
            MemberExpression body = exp.Body as MemberExpression;
            if (body == null)
                throw new ArgumentException("exp");
            ResourceAttribute[] attributes = (ResourceAttribute[])
                body.Member.GetCustomAttributes(typeof(ResourceAttribute), true);
            // Null when the member has no ResourceAttribute, inherited ones included.
            if (attributes.Length == 0)
                return null;
            return attributes[0].ResourceId;
        }
    }


}
